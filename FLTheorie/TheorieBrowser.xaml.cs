/*
 * Shows theory pages in a web browser control. The pages are chosen from a list read from
 * theorieliste.xml in the Theorie folder beside the program. IsLicenced must be set before
 * InitByLicencing is called, or the list stays empty. Choosing an entry opens the file named in
 * its Datei attribute.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Fragenlernsoftware.Theorie.Controls
{
    /// <summary>
    /// The theory pages listed in Theorie/theorieliste.xml; the chosen one is shown.
    /// </summary>
    public partial class TheorieBrowser : UserControl
    {
        private static readonly string TheorieVerzeichnis = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Theorie");

        public TheorieBrowser()
        {
            InitializeComponent();
        }

        public static bool IsLicenced { get; set; }

        /// <summary>
        /// Lists the pages and shows the first, when licensed.
        /// </summary>
        public void InitByLicencing()
        {
            if (IsLicenced)
            {
                listSeiten.ItemsSource = XElement.Load(Path.Combine(TheorieVerzeichnis, "theorieliste.xml")).Elements("Seite");
                // When the list has entries, setting the index raises SelectionChanged, which
                // shows the first page.
                listSeiten.SelectedIndex = 0;
            }
        }

        private void listSeiten_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var seite = listSeiten.SelectedItem as XElement;
            if (seite != null)
            {
                webBrowser.Navigate(new Uri(Path.Combine(TheorieVerzeichnis, (string)seite.Attribute("Datei"))));
            }
        }
    }
}
