using System.Windows;

using Fragenlernsoftware.Properties;

namespace Fragenlernsoftware
{
    public partial class App : Application
    {
        /// <summary>
        /// The main window sets its size and state when closing; they are saved here.
        /// </summary>
        private void App_OnExit(object sender, ExitEventArgs e)
        {
            Settings.Default.Save();
        }
    }
}
