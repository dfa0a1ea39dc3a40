/*
 * Data of a finished Abfragen run: a dated, titled AuswertungsStand holds one AuswertungsErgebnis
 * per question, with its number, its theme and whether it was known. eKenntnisstandAuswahl chooses
 * which of these results a repeat takes.
 */
using System;
using System.Collections.Generic;

namespace Fragenlernsoftware.Common.Auswertung
{
    public enum eKenntnisstandAuswahl
    {
        Alle,
        NichtGewusst,
        Gewusst
    }

    public enum eAuswertungDialogResult
    {
        Wiederholen,
        BeendenDialog
    }

    /// <summary>
    /// The result of one Abfragen run.
    /// </summary>
    public class AuswertungsStand
    {
        public DateTime Datum { get; set; }

        public string Titel { get; set; }

        public List<AuswertungsErgebnis> Ergebnisse { get; } = new List<AuswertungsErgebnis>();
    }

    public class AuswertungsErgebnis
    {
        public int Nummer { get; set; }

        public int ThemaNr { get; set; }

        /// <summary>
        /// The only field that eKenntnisstandAuswahl filters on when a repeat catalogue is built
        /// from this result.
        /// </summary>
        public bool Gewusst { get; set; }
    }
}
