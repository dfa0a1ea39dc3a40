/*
 * Lets the user pick a group from Gruppenverwaltung's list; OK writes the choice back, and closing
 * the window any other way leaves the group unchanged.
 */
using System.Windows;

using Fragenlernsoftware.Database.Gruppen;

namespace Fragenlernsoftware.Windows
{
    /// <summary>
    /// Chooses the group the user learns for.
    /// </summary>
    public partial class WindowSettings : Window
    {
        public WindowSettings()
        {
            InitializeComponent();
            cbGruppe.ItemsSource = Gruppenverwaltung.Instance.Gruppen;
            // The current number is compared as a string, so the combo box's selected values must
            // be strings, which OK parses back to int.
            cbGruppe.SelectedValue = Gruppenverwaltung.Instance.GruppeNr.ToString();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Gruppenverwaltung.Instance.GruppeNr = int.Parse((string)cbGruppe.SelectedValue);
            DialogResult = true;
        }
    }
}
