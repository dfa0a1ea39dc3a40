/*
 * A catalogue holds the questions of one run, with its title, subtitle and mode, and each question
 * keeps in Gewusst whether it was known. GetAuswertungsstand turns the catalogue into a result
 * snapshot: one result per question, stamped with the current time and the catalogue's title.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Fragenlernsoftware.Common.Auswertung;

namespace Fragenlernsoftware.Common.Fragen
{
    public enum eFragenControlMode
    {
        None,
        Lernen,
        Abfragen
    }

    public class Frage
    {
        public int Nummer { get; set; }

        public int ThemaNr { get; set; }

        public string Text { get; set; }

        public string Antwort { get; set; }

        /// <summary>
        /// Null until the question is answered in an Abfragen run.
        /// </summary>
        public bool? Gewusst { get; set; }
    }

    public class FragenKatalog
    {
        public string Titel { get; set; }

        public string UnterTitel { get; set; }

        public eFragenControlMode Mode { get; set; }

        public List<Frage> AlleFragen { get; } = new List<Frage>();

        public int AnzahlFragen
        {
            get { return AlleFragen.Count; }
        }

        /// <summary>
        /// The run's result now: a question not answered counts as not known.
        /// </summary>
        public AuswertungsStand GetAuswertungsstand()
        {
            var stand = new AuswertungsStand { Datum = DateTime.Now, Titel = Titel };
            // Comparing with true maps both null and false to false. For example, three questions
            // with Gewusst true, null and false give one known and two not known.
            stand.Ergebnisse.AddRange(AlleFragen.Select(frage => new AuswertungsErgebnis { Nummer = frage.Nummer, ThemaNr = frage.ThemaNr, Gewusst = frage.Gewusst == true }));
            return stand;
        }
    }
}
