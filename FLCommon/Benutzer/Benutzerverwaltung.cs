/*
 * Keeps per-user key/value settings in an XML file under the user's application-data folder. The
 * Benutzerverwaltung instance is created on first access, and its Benutzerdaten loads the file
 * once. After that, reads come from memory, and each SaveDaten writes the whole document back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FragenLernsoftware.Benutzer
{
    public class Benutzerverwaltung
    {
        /// <summary>
        /// %APPDATA%\Fragenlernsoftware: the user's settings and evaluations.
        /// </summary>
        internal static readonly string DatenVerzeichnis = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fragenlernsoftware");

        private static Benutzerverwaltung _instance;

        public static Benutzerverwaltung Instance
        {
            // Created on first access, without a lock.
            get { return _instance ?? (_instance = new Benutzerverwaltung()); }
        }

        public Benutzerdaten Benutzerdaten { get; } = new Benutzerdaten(Path.Combine(DatenVerzeichnis, "Benutzerdaten.xml"));
    }

    /// <summary>
    /// The user's values by key, written to their file at each save.
    /// </summary>
    public class Benutzerdaten
    {
        private readonly string _datei;
        private readonly XElement _daten;

        internal Benutzerdaten(string datei)
        {
            _datei = datei;
            // A missing file starts an empty root; a file that exists but is not valid XML makes
            // XElement.Load throw here.
            _daten = File.Exists(datei) ? XElement.Load(datei) : new XElement("Benutzerdaten");
        }

        /// <summary>
        /// The stored value, or defaultValue when the key is missing or its value is no T.
        /// </summary>
        public T GetDaten<T>(string key, T defaultValue)
        {
            XElement element = Find(key);
            try
            {
                // Parsed with the invariant culture, the same one SaveDaten writes with, so 1.5
                // stored as "1.5" reads back under any UI culture. Only FormatException falls
                // back: an OverflowException, such as "99999999999" read as int, still propagates.
                return element == null ? defaultValue : (T)Convert.ChangeType(element.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        public void SaveDaten<T>(string key, T value)
        {
            XElement element = Find(key);
            if (element == null)
            {
                element = new XElement("Daten", new XAttribute("Key", key));
                _daten.Add(element);
            }
            // Each value is kept as text, in the element's content under its Key attribute.
            element.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Creates the folder on the first save; each call rewrites the complete file.
            Directory.CreateDirectory(Path.GetDirectoryName(_datei));
            _daten.Save(_datei);
        }

        private XElement Find(string key)
        {
            // The first element with the key wins; any later duplicates are neither read nor
            // updated.
            return _daten.Elements("Daten").FirstOrDefault(element => (string)element.Attribute("Key") == key);
        }
    }
}
