/*
 * Keeps the window's size, position, state and splitter layout between runs by reading and writing
 * them as JSON in the settings directory. Load and Save share one set of serializer options, so
 * the camelCase property names that are written are the ones read back.
 */
namespace WindowsFileSearch.UI.Settings;

/// <summary>
/// UI 表示状態の永続化（設定ディレクトリの ui-settings.json）。
/// </summary>
public sealed class UiSettings
{
    /// <summary>
    /// These initializers supply the values used when no file exists or loading fails, and for any
    /// property missing from the JSON.
    /// </summary>
    public int WindowWidth { get; set; } = 884;

    public int WindowHeight { get; set; } = 545;

    /// <summary>ウィンドウ左上 X。既定値は -1。</summary>
    public int WindowX { get; set; } = -1;

    /// <summary>ウィンドウ左上 Y。既定値は -1。</summary>
    public int WindowY { get; set; } = -1;

    /// <summary>Normal / Maximized</summary>
    public string WindowState { get; set; } = nameof(System.Windows.Forms.FormWindowState.Normal);

    /// <summary>結果一覧とプレビューの境界位置（ピクセル）。</summary>
    public int SplitterDistance { get; set; } = 280;

    /// <summary>プレビュー領域の高さ（ピクセル）。</summary>
    public int PreviewHeight { get; set; } = 160;
}

public static class UiSettingsStore
{
    public static string SettingsFilePath =>
        Path.Combine(AppSettingsStore.SettingsDirectory, "ui-settings.json");

    public static UiSettings Load()
    {
        try
        {
            if (!File.Exists(SettingsFilePath))
            {
                return new UiSettings();
            }

            var json = File.ReadAllText(SettingsFilePath);
            // A file holding only null deserializes to null, which also falls back to the
            // defaults, while malformed JSON throws and is caught below.
            return System.Text.Json.JsonSerializer.Deserialize<UiSettings>(json, JsonOptions) ?? new UiSettings();
        }
        catch
        {
            return new UiSettings();
        }
    }

    public static void Save(UiSettings settings)
    {
        try
        {
            // Creating the directory first lets the first save succeed, and CreateDirectory does
            // nothing if the directory already exists.
            Directory.CreateDirectory(AppSettingsStore.SettingsDirectory);
            var json = System.Text.Json.JsonSerializer.Serialize(settings, JsonOptions);
            File.WriteAllText(SettingsFilePath, json);
        }
        catch
        {
            // 表示状態の保存失敗は無視
        }
    }

    internal static readonly System.Text.Json.JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase,
    };
}
