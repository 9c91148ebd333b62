using System.Diagnostics;
using WindowsFileSearch.UI.Settings;

namespace WindowsFileSearch.UI.Shell;

/// <summary>
/// Hands folders and files to Explorer and Notepad. Failures are thrown for the caller to show.
/// </summary>
public static class ShellHelper
{
    public static void OpenFolder(string path) => Start("explorer.exe", Quote(path));

    public static void OpenApplicationFolder() => OpenFolder(AppContext.BaseDirectory);

    public static void OpenSettingsFolder()
    {
        Directory.CreateDirectory(AppSettingsStore.SettingsDirectory);
        OpenFolder(AppSettingsStore.SettingsDirectory);
    }

    public static void OpenFolderAndSelect(string path) => Start("explorer.exe", "/select," + Quote(path));

    public static void EditWithNotepad(string path) => Start("notepad.exe", Quote(path));

    public static void CopyToClipboard(string text) => Clipboard.SetText(text);

    /// <summary>
    /// UseShellExecute stays false: the program is looked up on PATH and started directly.
    /// </summary>
    internal static void Start(string fileName, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
    }

    private static string Quote(string path) => "\"" + path + "\"";
}
