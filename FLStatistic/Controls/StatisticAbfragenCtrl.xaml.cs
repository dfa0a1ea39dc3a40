/*
 * Lists the stored evaluation states, newest first, reloading them each time the control becomes
 * visible. It exposes the selected state and the radio-button choice of which questions to repeat,
 * and forwards every selection change through SelectionChanged so the host can react.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Fragenlernsoftware.Common.Auswertung;
using Fragenlernsoftware.Statistic.Manager;

namespace Fragenlernsoftware.Statistic.Controls
{
    /// <summary>
    /// The stored evaluations, newest first, and which of their questions to repeat.
    /// </summary>
    public partial class StatisticAbfragenCtrl : UserControl
    {
        public StatisticAbfragenCtrl()
        {
            InitializeComponent();
        }

        public event EventHandler SelectionChanged;

        public bool IsSelected
        {
            get { return listAuswertungen.SelectedItem != null; }
        }

        public AuswertungsStand SelectedAuswertungsStand
        {
            get { return (AuswertungsStand)listAuswertungen.SelectedItem; }
        }

        public eKenntnisstandAuswahl SelectedKenntnisstandAuswahl
        {
            get
            {
                // Gewusst takes precedence over Alle; when neither of them is checked,
                // NichtGewusst is returned, even if no button is checked at all.
                return rbGewusst.IsChecked == true ? eKenntnisstandAuswahl.Gewusst
                    : rbAlle.IsChecked == true ? eKenntnisstandAuswahl.Alle : eKenntnisstandAuswahl.NichtGewusst;
            }
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                // ToList takes a snapshot, so states added while the control is shown appear only
                // after it is hidden and shown again.
                listAuswertungen.ItemsSource = AuswertungsstandManager.Instance.AuswertungsStaende.OrderByDescending(stand => stand.Datum).ToList();
            }
        }

        private void listAuswertungen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null-conditional call skips raising the event when no handler is attached.
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
