/*
 * Stores the main window's size and window state per user; App_OnExit saves them when the
 * application exits.
 */
using System.Configuration;
using System.Drawing;

namespace Fragenlernsoftware.Properties
{
    /// <summary>
    /// The user's settings of the main window.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The type is System.Drawing.Size, and its default "600, 600" parses as width, height.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("600, 600")]
        public Size WinAuswahl_Size
        {
            get { return (Size)this["WinAuswahl_Size"]; }
            set { this["WinAuswahl_Size"] = value; }
        }

        /// <summary>
        /// Kept as text; the default "Normal" matches the name of a WindowState member.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public string WinAuswahl_WindowState
        {
            get { return (string)this["WinAuswahl_WindowState"]; }
            set { this["WinAuswahl_WindowState"] = value; }
        }
    }
}
