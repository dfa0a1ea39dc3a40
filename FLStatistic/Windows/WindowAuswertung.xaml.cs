using System.Linq;
using System.Windows;

using Fragenlernsoftware.Common.Auswertung;
using Fragenlernsoftware.Common.Fragen;

namespace Fragenlernsoftware.Statistic.Windows
{
    /// <summary>
    /// The result of a run, and which questions to repeat and how.
    /// </summary>
    public partial class WindowAuswertung : Window
    {
        private WindowAuswertung(AuswertungsStand stand)
        {
            InitializeComponent();
            textErgebnis.Text = string.Format("{0} von {1} Fragen gewusst.", stand.Ergebnisse.Count(ergebnis => ergebnis.Gewusst), stand.Ergebnisse.Count);
        }

        /// <summary>
        /// Wiederholen with the chosen questions and mode, or BeendenDialog, also when the window
        /// is closed.
        /// </summary>
        public static eAuswertungDialogResult ShowDialog(Window owner, ref AuswertungsStand stand, out eKenntnisstandAuswahl kenntnisstand, out eFragenControlMode mode)
        {
            var window = new WindowAuswertung(stand) { Owner = owner };
            bool wiederholen = window.ShowDialog() == true;
            kenntnisstand = window.rbGewusst.IsChecked == true ? eKenntnisstandAuswahl.Gewusst
                : window.rbAlle.IsChecked == true ? eKenntnisstandAuswahl.Alle : eKenntnisstandAuswahl.NichtGewusst;
            mode = window.rbLernen.IsChecked == true ? eFragenControlMode.Lernen : eFragenControlMode.Abfragen;
            return wiederholen ? eAuswertungDialogResult.Wiederholen : eAuswertungDialogResult.BeendenDialog;
        }

        private void btnWiederholen_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
