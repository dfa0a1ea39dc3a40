/*
 * Runs an exam: it builds a catalogue of an exam sheet's questions in Abfragen mode and shows it
 * modally in WindowAbfrage. Only when every question was answered does it store the evaluation and
 * judge pass or fail against the sheet's MaxFehler. When answers were wrong, the user may practise
 * them, and the caller receives that choice and the catalogue through out parameters.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using CommonLib.Generics;

using FlCommon.Generics;

using FragenLernsoftware.Auswahldefinition;
using FragenLernsoftware.Datenbank;
using Fragenlernsoftware.Common.Auswertung;
using Fragenlernsoftware.Common.Fragen;
using Fragenlernsoftware.FragenkatalogTools;
using Fragenlernsoftware.Statistic.Manager;
using Fragenlernsoftware.Windows;

namespace Fragenlernsoftware.Pruefung
{
    /// <summary>
    /// An exam: an exam sheet's questions in Abfragen mode, passed with at most MaxFehler wrong
    /// answers.
    /// </summary>
    public static class PruefungsRun
    {
        /// <summary>
        /// The number serves both as the exam filter and to look up the sheet's Bezeichnung as
        /// title; the tests show that number 2 gives "Prüfungsbogen 2" with questions 2, 4, 6 and
        /// 8.
        /// </summary>
        public static FragenKatalog CreatePruefungsFragenkatalog(int themaNr)
        {
            var definition = new Fragendefinition();
            definition.PruefungenNr.Add(themaNr);
            return FragenkatalogGenerator.CreateFragenkatalog(GetPruefung(themaNr).GetDataAsString("Bezeichnung"), definition, eFragenControlMode.Abfragen);
        }

        /// <summary>
        /// Runs the exam and stores its evaluation. When answers were wrong and the user wants to
        /// practise them, showAbfrage is true and catalog holds those questions.
        /// </summary>
        public static void Start(int themaNr, Window owner, out bool showAbfrage, out FragenKatalog catalog)
        {
            // The out values are set first, so every early return reports no practice run.
            showAbfrage = false;
            catalog = null;
            FragenKatalog pruefung = CreatePruefungsFragenkatalog(themaNr);
            var window = new WindowAbfrage(pruefung) { Owner = owner };
            window.ShowDialog();
            // Closing the window before the last answer leaves BeendetMitAuswertung false, and
            // then nothing is stored or judged.
            if (!window.BeendetMitAuswertung)
            {
                return;
            }
            AuswertungsStand stand = pruefung.GetAuswertungsstand();
            // The evaluation is stored whether the exam is passed or failed.
            AuswertungsstandManager.Instance.Add(stand);
            int fehler = stand.Ergebnisse.Count(ergebnis => !ergebnis.Gewusst);
            int maxFehler = GetPruefung(themaNr).GetDataAsInt("MaxFehler");
            // Equality passes: with MaxFehler 3, three errors pass and four fail.
            string ergebnisText = string.Format(fehler <= maxFehler ? "Bestanden! {0} Fehler, erlaubt sind {1}." : "Nicht bestanden: {0} Fehler, erlaubt sind {1}.", fehler, maxFehler);
            // With no errors there is nothing to practise, so only the result is shown.
            if (fehler == 0)
            {
                NewMessageBox.Show(ergebnisText, pruefung.Titel, MessageBoxIcon.Information);
                return;
            }
            // The Yes/No question carries a warning icon only when the exam is failed; the blank
            // line separates it from the result text.
            if (NewMessageBox.Show(ergebnisText + "\r\n\r\nMöchten Sie die falsch beantworteten Fragen jetzt üben?", pruefung.Titel,
                    MessageBoxButtons.YesNo, fehler <= maxFehler ? MessageBoxIcon.Information : MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                showAbfrage = true;
                // The practice catalogue holds only the questions not known and stays in Abfragen
                // mode.
                catalog = FragenkatalogGeneratorWiederholung.CreateFragenKatalog(stand, eKenntnisstandAuswahl.NichtGewusst, eFragenControlMode.Abfragen);
            }
        }

        private static DataRow GetPruefung(int nr)
        {
            // First throws InvalidOperationException when no exam has this number.
            return Datenbankverwaltung.GetInstance().GetPruefungen().Cast<DataRowView>().First(pruefung => pruefung.Row.GetDataAsInt("Nr") == nr).Row;
        }
    }
}
