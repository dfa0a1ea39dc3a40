/*
 * Answers whether a licence right is granted. LicenseServer.RequestGrantedRights is asked once, on
 * first use, and its array is reused afterwards.
 */
using System;

namespace Fragenlernsoftware.License
{
    public enum LicenseRights
    {
        Abfragen,
        Druck,
        Pruefungen,
        Statistik,
        KartenVollzugriff,
        Hide_Vokabeln_Non_Test,
        Theorie,
        AudioSupport
    }

    /// <summary>
    /// The rights the licence server grants, asked for once.
    /// </summary>
    public static class LicenseRightsManager
    {
        /// <summary>
        /// Lazy in its default thread-safe mode runs the request only once; if it throws, that
        /// exception is cached and rethrown on every later check.
        /// </summary>
        private static readonly Lazy<LicenseRights[]> GrantedRights = new Lazy<LicenseRights[]>(LicenseServer.RequestGrantedRights);

        public static bool IsTheorieAllowed
        {
            get { return IsAllowed(LicenseRights.Theorie); }
        }

        public static bool IsAudioSupportAllowed
        {
            get { return IsAllowed(LicenseRights.AudioSupport); }
        }

        public static bool IsAllowed(LicenseRights right)
        {
            // A right counts when it appears anywhere in the granted array; duplicates make no
            // difference.
            return Array.IndexOf(GrantedRights.Value, right) >= 0;
        }
    }
}
