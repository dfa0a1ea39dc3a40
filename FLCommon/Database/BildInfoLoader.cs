namespace Fragenlernsoftware.Database.Database
{
    public static class BildInfoLoader
    {
        /// <summary>
        /// Set at start from the KartenVollzugriff licence right.
        /// </summary>
        public static bool HasLicenseKartenRight { get; set; }
    }
}
