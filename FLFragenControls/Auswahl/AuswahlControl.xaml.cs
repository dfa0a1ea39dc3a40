/*
 * Picks questions by theme and exam-sheet lists, a Von/Bis number range, or a free-text list of
 * numbers. SetData fills the lists and range boxes and keeps the lowest and highest numbers as
 * fallbacks. GetFragendefinition reads the current inputs into a Fragendefinition; there, any
 * typed number outranks everything else. SelectionChanged carries no detail about which input
 * changed.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using FlCommon.Generics;

using FragenLernsoftware.Auswahldefinition;

namespace Fragenlernsoftware.FragenControls.Auswahl
{
    /// <summary>
    /// Chooses questions by theme or exam sheet and number range, or by their numbers.
    /// </summary>
    public partial class AuswahlControl : UserControl
    {
        private bool _isVokabelnEnabled;
        /// <summary>
        /// Fallbacks for range boxes whose text is no number; both are 0 until SetData runs.
        /// </summary>
        private int _minNr;
        private int _maxNr;

        public AuswahlControl()
        {
            InitializeComponent();
        }

        public event EventHandler SelectionChanged;

        public bool IsVokabelnEnabled
        {
            get { return _isVokabelnEnabled; }
            set
            {
                _isVokabelnEnabled = value;
                // Changes only the label text; the selection logic is the same in both modes.
                textBereich.Text = value ? "Vokabeln von Nr." : "Fragen von Nr.";
            }
        }

        public void SetData(DataView themen, DataView pruefungen, int minNr, int maxNr)
        {
            _minNr = minNr;
            _maxNr = maxNr;
            listThemen.ItemsSource = themen;
            listPruefungen.ItemsSource = pruefungen;
            tbVon.Text = minNr.ToString();
            tbBis.Text = maxNr.ToString();
        }

        /// <summary>
        /// A range bound that is no number gives the lowest or highest question number.
        /// </summary>
        public Fragendefinition GetFragendefinition()
        {
            int nr;
            var definition = new Fragendefinition
            {
                VonNr = int.TryParse(tbVon.Text, out nr) ? nr : _minNr,
                BisNr = int.TryParse(tbBis.Text, out nr) ? nr : _maxNr
            };
            // Each chosen row contributes its Nr column; a Nr that is no number gives 0.
            definition.ThemenNr.AddRange(listThemen.SelectedItems.Cast<DataRowView>().Select(thema => thema.Row.GetDataAsInt("Nr")));
            definition.PruefungenNr.AddRange(listPruefungen.SelectedItems.Cast<DataRowView>().Select(pruefung => pruefung.Row.GetDataAsInt("Nr")));
            // Example: "3, 7;x 12 -4" splits into 3, 7, x, 12 and -4; x becomes 0, and only 3, 7
            // and 12 stay. Repeated numbers are kept.
            definition.Nummern.AddRange(tbNummern.Text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(text => int.TryParse(text, out nr) ? nr : 0)
                .Where(nummer => nummer > 0));
            return definition;
        }

        /// <summary>
        /// Chooses exactly the given numbers, such as "3, 7, 12".
        /// </summary>
        public void SetFragenSelectionByNumbers(string nummern)
        {
            // Changes only the numbers box; since typed numbers outrank themes, sheets and range,
            // the definition holds just these numbers.
            tbNummern.Text = nummern;
        }

        private void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
