/*
 * Shows a welcome dialog only while a flag in the user's data is unset, then sets the flag.
 */
using System.Windows;

using FragenLernsoftware.Benutzer;

namespace Fragenlernsoftware.Windows
{
    public partial class WindowFirstWelcome : Window
    {
        private const string KeyShown = "FirstWelcomeShown";

        private WindowFirstWelcome()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the welcome at the first start only.
        /// </summary>
        public static void ShowFirstTime()
        {
            Benutzerdaten data = Benutzerverwaltung.Instance.Benutzerdaten;
            // A missing key reads as false, so the dialog appears at the first start.
            if (!data.GetDaten(KeyShown, false))
            {
                new WindowFirstWelcome().ShowDialog();
                // The flag is saved after the dialog closes, however it is closed.
                data.SaveDaten(KeyShown, true);
            }
        }
    }
}
