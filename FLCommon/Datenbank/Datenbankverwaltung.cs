/*
 * Loads the question data from Daten\Fragen.xml under the application base folder into a DataSet,
 * once, through a singleton created under a lock. It exposes the tables Fragen, Gruppen, Themen,
 * Pruefungen and Einstellungen, plus lookups and a word search over them. Dispose frees the
 * DataSet and drops the instance, so the next GetInstance reads the file afresh.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;

using FlCommon.Generics;

using FragenLernsoftware.Auswahldefinition;

namespace FragenLernsoftware.Datenbank
{
    /// <summary>
    /// The question data of Daten/Fragen.xml in the application folder, read once. Every value is
    /// a string.
    /// </summary>
    public class Datenbankverwaltung : IDisposable
    {
        /// <summary>
        /// Guards both the lazy creation and the reset in Dispose.
        /// </summary>
        private static readonly object InstanceLock = new object();
        private static Datenbankverwaltung _instance;
        private readonly DataSet _daten = new DataSet();

        private Datenbankverwaltung()
        {
            // Read in the constructor, so a missing or malformed file makes GetInstance throw and
            // leaves _instance null.
            _daten.ReadXml(Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Daten", "Fragen.xml"));
        }

        public static Datenbankverwaltung GetInstance()
        {
            lock (InstanceLock)
            {
                return _instance ?? (_instance = new Datenbankverwaltung());
            }
        }

        public bool IsVokabelEnabled
        {
            get
            {
                DataRow row = GetEinstellungenRow();
                // Only a Vokabeln value of "true", in any case and with surrounding blanks,
                // counts; a missing Einstellungen table or row gives false.
                return row != null && string.Equals(row.GetDataAsString("Vokabeln").Trim(), "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        internal DataTable Fragen
        {
            get { return _daten.Tables["Fragen"]; }
        }

        internal DataTable Gruppen
        {
            get { return _daten.Tables["Gruppen"]; }
        }

        public DataRow GetEinstellungenRow()
        {
            DataTable table = _daten.Tables["Einstellungen"];
            // Only the first row of Einstellungen is used.
            return table != null && table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        public DataView GetThemen()
        {
            return new DataView(_daten.Tables["Themen"]);
        }

        public DataView GetPruefungen()
        {
            return new DataView(_daten.Tables["Pruefungen"]);
        }

        public int GetMinimaleFragenNr()
        {
            // Throws InvalidOperationException when Fragen has no rows; a Nummer that is no number
            // counts as 0, and so can become the minimum.
            return Fragen.Rows.Cast<DataRow>().Min(row => row.GetDataAsInt("Nummer"));
        }

        public int GetMaximaleFragenNr()
        {
            return Fragen.Rows.Cast<DataRow>().Max(row => row.GetDataAsInt("Nummer"));
        }

        /// <summary>
        /// The questions whose text and answer together hold every word of the search, in any
        /// case. An empty search gives null and the reason in error.
        /// </summary>
        public DataTable SearchFragen(Suchdefinition definition, out int count, out string error)
        {
            // A null separator array splits on whitespace: "  Motor  Öl " gives the two words
            // "Motor" and "Öl".
            string[] words = (definition.SearchString ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            count = 0;
            if (words.Length == 0)
            {
                error = "Bitte geben Sie mindestens einen Suchbegriff ein.";
                return null;
            }
            // Clone copies only the schema, so matching rows can be imported with the same
            // columns.
            DataTable result = Fragen.Clone();
            foreach (DataRow row in Fragen.Rows)
            {
                string text = row.GetDataAsString("Frage") + " " + row.GetDataAsString("Antwort");
                // Every word must occur as a substring, ignoring case, in the question or the
                // answer. For example, "öl mot" matches an answer containing "Motoröl".
                if (words.All(word => text.IndexOf(word, StringComparison.CurrentCultureIgnoreCase) >= 0))
                {
                    result.ImportRow(row);
                }
            }
            count = result.Rows.Count;
            error = null;
            return result;
        }

        /// <summary>
        /// Releases the data; the next GetInstance reads the file again.
        /// </summary>
        public void Dispose()
        {
            lock (InstanceLock)
            {
                _daten.Dispose();
                // Clears the singleton only if it is this object, so disposing an older instance
                // leaves a newer one in place.
                if (_instance == this)
                {
                    _instance = null;
                }
            }
        }
    }
}
