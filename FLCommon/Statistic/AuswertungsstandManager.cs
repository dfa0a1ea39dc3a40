/*
 * Keeps the stored AuswertungsStand results in Auswertungen.xml, in the Benutzerverwaltung data
 * folder. The file is loaded once, when the singleton is first used. Add appends to the in-memory
 * list and rewrites the whole file with the same XmlSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using FragenLernsoftware.Benutzer;
using Fragenlernsoftware.Common.Auswertung;

namespace Fragenlernsoftware.Statistic.Manager
{
    /// <summary>
    /// The stored evaluations, kept in Auswertungen.xml beside the user's settings.
    /// </summary>
    public class AuswertungsstandManager
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<AuswertungsStand>));
        private static AuswertungsstandManager _instance;
        /// <summary>
        /// Evaluated before the constructor body, so the path is ready when the constructor checks
        /// for the file.
        /// </summary>
        private readonly string _datei = Path.Combine(Benutzerverwaltung.DatenVerzeichnis, "Auswertungen.xml");

        private AuswertungsstandManager()
        {
            if (File.Exists(_datei))
            {
                using (FileStream stream = File.OpenRead(_datei))
                {
                    // Replaces the empty list from the property initializer. Without a file the
                    // list stays empty; a malformed file makes Deserialize throw out of Instance.
                    AuswertungsStaende = (List<AuswertungsStand>)Serializer.Deserialize(stream);
                }
            }
        }

        public static AuswertungsstandManager Instance
        {
            get { return _instance ?? (_instance = new AuswertungsstandManager()); }
        }

        public List<AuswertungsStand> AuswertungsStaende { get; } = new List<AuswertungsStand>();

        public void Add(AuswertungsStand stand)
        {
            AuswertungsStaende.Add(stand);
            // Creates the folder on the first save, since the file may be the first thing written
            // there.
            Directory.CreateDirectory(Path.GetDirectoryName(_datei));
            // File.Create truncates, so the file always holds the full list, including the new
            // entry.
            using (FileStream stream = File.Create(_datei))
            {
                Serializer.Serialize(stream, AuswertungsStaende);
            }
        }
    }
}
