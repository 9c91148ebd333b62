/*
 * Holds the application's title and version display text as compile-time constants.
 */
namespace WindowsFileSearch.UI;

internal static class AppInfo
{
    public const string AppTitle = "Windows File Search";
    public const string VersionDisplay = "1.0";
}
