/*
 * A search box whose button raises SearchRequest with a new Suchdefinition holding the typed text;
 * the vocabulary subclass only changes the label. The text is passed on unchecked, and
 * Datenbankverwaltung.SearchFragen rejects an empty one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using FragenLernsoftware.Auswahldefinition;

namespace Fragenlernsoftware.FragenControls.Auswahl
{
    public partial class AuswahlSuche : UserControl
    {
        public AuswahlSuche()
        {
            InitializeComponent();
        }

        public event EventHandler<SearchRequestEventArgs> SearchRequest;

        private void btnSuchen_Click(object sender, RoutedEventArgs e)
        {
            // Each click builds a fresh Suchdefinition, so listeners may keep it without later
            // edits changing it.
            SearchRequest?.Invoke(this, new SearchRequestEventArgs { SearchDefinition = new Suchdefinition { SearchString = tbSuche.Text } });
        }
    }

    /// <summary>
    /// The search in vocabulary mode.
    /// </summary>
    public class AuswahlSucheVokabeln : AuswahlSuche
    {
        public AuswahlSucheVokabeln()
        {
            // Runs after the base constructor's InitializeComponent, so textSuche already exists.
            textSuche.Text = "Vokabel oder Übersetzung:";
        }
    }

    public class SearchRequestEventArgs : EventArgs
    {
        public Suchdefinition SearchDefinition { get; set; }
    }
}
