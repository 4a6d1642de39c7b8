namespace BririDex.Shared.Core.Constants
{
    /// <summary>
    /// Build-wide switches; both off in a release.
    /// </summary>
    public static class AppConstants
    {
        public static bool DeveloperMode { get; set; }

        public static bool DebugMode { get; set; }
    }
}
