namespace WindowsFileSearch.UI.Settings;

/// <summary>
/// Search form state and extension lists, persisted as settings.json in the settings directory.
/// Empty lists are filled with the defaults by FileFilterSettingsMapper.EnsureLists.
/// </summary>
public sealed record AppSettings
{
    public string LastFolder { get; set; } = "";

    public string LastSearchText { get; set; } = "";

    public bool IncludeSubfolders { get; set; } = true;

    public bool CaseSensitive { get; set; }

    public bool UseRegex { get; set; }

    public bool ExactWord { get; set; }

    public bool SearchByContent { get; set; } = true;

    public bool SearchByFileName { get; set; }

    public bool SearchByFolderName { get; set; }

    public List<string> AllowedExtensions { get; set; } = new();

    public List<string> ExcludedExtensions { get; set; } = new();

    public List<string> ExcludedDirectoryNames { get; set; } = new();
}

/// <summary>
/// Like UiSettingsStore, a missing or broken file gives the defaults and a failed save is ignored.
/// </summary>
public static class AppSettingsStore
{
    public static string SettingsDirectory =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WindowsFileSearch");

    public static string SettingsFilePath => Path.Combine(SettingsDirectory, "settings.json");

    public static AppSettings Load()
    {
        try
        {
            if (!File.Exists(SettingsFilePath))
            {
                return new AppSettings();
            }

            var json = File.ReadAllText(SettingsFilePath);
            return System.Text.Json.JsonSerializer.Deserialize<AppSettings>(json, UiSettingsStore.JsonOptions) ?? new AppSettings();
        }
        catch
        {
            return new AppSettings();
        }
    }

    public static void Save(AppSettings settings)
    {
        try
        {
            Directory.CreateDirectory(SettingsDirectory);
            var json = System.Text.Json.JsonSerializer.Serialize(settings, UiSettingsStore.JsonOptions);
            File.WriteAllText(SettingsFilePath, json);
        }
        catch
        {
            // A failed save keeps the previous file.
        }
    }
}
