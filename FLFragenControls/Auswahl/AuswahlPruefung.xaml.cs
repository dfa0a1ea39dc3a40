/*
 * Lists exam sheets from a DataView and reports the row in its SelectedItem. Callers check
 * IsSelected before GetSelectedThemaNr, and SelectionChanged forwards the list's changes.
 */
using System;
using System.Data;
using System.Windows.Controls;

using FlCommon.Generics;

namespace Fragenlernsoftware.FragenControls.Auswahl
{
    public partial class AuswahlPruefung : UserControl
    {
        public AuswahlPruefung()
        {
            InitializeComponent();
        }

        public event EventHandler SelectionChanged;

        public bool IsSelected
        {
            get { return listPruefungen.SelectedItem != null; }
        }

        public void SetData(DataView pruefungen)
        {
            listPruefungen.ItemsSource = pruefungen;
        }

        /// <summary>
        /// The Nr of the chosen exam sheet.
        /// </summary>
        public int GetSelectedThemaNr()
        {
            // With nothing selected the cast gives null and .Row throws NullReferenceException, so
            // check IsSelected first. The value is the selected row's Nr.
            return ((DataRowView)listPruefungen.SelectedItem).Row.GetDataAsInt("Nr");
        }

        private void listPruefungen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
