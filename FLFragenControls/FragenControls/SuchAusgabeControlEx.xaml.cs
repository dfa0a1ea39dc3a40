/*
 * Shows a search result catalogue in a list and turns the selected questions into a
 * Fragendefinition of explicit numbers. Column widths are taken from the application settings in
 * the constructor and written back by SetSettingsToUserSettings. That method does not save the
 * settings.
 */
using System;
using System.Linq;
using System.Windows.Controls;

using FragenLernsoftware.Auswahldefinition;
using Fragenlernsoftware.Common.Fragen;
using Fragenlernsoftware.FragenControls.Properties;

namespace Fragenlernsoftware.FragenControls.FragenControls
{
    /// <summary>
    /// The questions found by a search; the chosen ones become the selection.
    /// </summary>
    public partial class SuchAusgabeControlEx : UserControl
    {
        public SuchAusgabeControlEx()
        {
            InitializeComponent();
            // After InitializeComponent, because the columns are created there.
            colNummer.Width = Settings.Default.SuchAusgabe_BreiteNummer;
            colFrage.Width = Settings.Default.SuchAusgabe_BreiteFrage;
            colAntwort.Width = Settings.Default.SuchAusgabe_BreiteAntwort;
        }

        public event EventHandler SelectionChanged;

        public bool IsSelected
        {
            get { return listFragen.SelectedItems.Count > 0; }
        }

        public Fragendefinition GetFragendefinition()
        {
            var definition = new Fragendefinition();
            // Only explicit numbers, so FragenkatalogGenerator takes exactly the chosen questions,
            // whatever themes or range are set elsewhere. With none chosen, the list is empty and
            // the catalogue selects nothing.
            definition.Nummern.AddRange(listFragen.SelectedItems.Cast<Frage>().Select(frage => frage.Nummer));
            return definition;
        }

        public void Clear()
        {
            textUnterTitel.Text = string.Empty;
            // Emptying ItemsSource also clears the selection, so IsSelected becomes false.
            listFragen.ItemsSource = null;
        }

        public void ShowSearchResult(FragenKatalog katalog)
        {
            textUnterTitel.Text = katalog.UnterTitel;
            // The list shows the catalogue's question objects themselves; GetFragendefinition
            // later reads their Nummer.
            listFragen.ItemsSource = katalog.AlleFragen;
        }

        /// <summary>
        /// Puts the column widths into the settings; the caller saves them.
        /// </summary>
        public void SetSettingsToUserSettings()
        {
            // Only the in-memory settings change; they persist only when Settings.Default.Save is
            // called elsewhere.
            Settings.Default.SuchAusgabe_BreiteNummer = colNummer.Width;
            Settings.Default.SuchAusgabe_BreiteFrage = colFrage.Width;
            Settings.Default.SuchAusgabe_BreiteAntwort = colAntwort.Width;
        }

        private void listFragen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
