/*
 * Declares three user-scoped double settings, saved per user through ApplicationSettingsBase and
 * read through the shared Default instance.
 */
using System.Configuration;

namespace Fragenlernsoftware.FragenControls.Properties
{
    /// <summary>
    /// The user's settings of the question controls.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance in a thread-safe wrapper, and callers read and
        /// write all values through it.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// When no saved value exists, the default string is parsed into a double; the indexer key
        /// must equal the property name, because ApplicationSettingsBase looks the setting up by
        /// that name.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("50")]
        public double SuchAusgabe_BreiteNummer
        {
            get { return (double)this["SuchAusgabe_BreiteNummer"]; }
            set { this["SuchAusgabe_BreiteNummer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("300")]
        public double SuchAusgabe_BreiteFrage
        {
            get { return (double)this["SuchAusgabe_BreiteFrage"]; }
            set { this["SuchAusgabe_BreiteFrage"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("300")]
        public double SuchAusgabe_BreiteAntwort
        {
            get { return (double)this["SuchAusgabe_BreiteAntwort"]; }
            set { this["SuchAusgabe_BreiteAntwort"] = value; }
        }
    }
}
