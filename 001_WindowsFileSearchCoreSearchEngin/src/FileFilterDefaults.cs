namespace WindowsFileSearch.Core.SearchEngine;

/// <summary>
/// Lists used when the settings hold none. Entries are normalized (lower case, leading dot) and no
/// extension stands in both lists, so a fresh install needs no repair.
/// </summary>
public static class FileFilterDefaults
{
    public static IReadOnlyList<string> AllowedExtensions { get; } = new[]
    {
        ".txt", ".md", ".log", ".csv", ".tsv", ".ini", ".cfg", ".conf", ".config", ".json", ".xml",
        ".yaml", ".yml", ".toml", ".properties", ".env", ".html", ".htm", ".css", ".scss", ".js",
        ".jsx", ".ts", ".tsx", ".cs", ".csproj", ".sln", ".props", ".targets", ".resx", ".xaml",
        ".vb", ".fs", ".c", ".h", ".cpp", ".hpp", ".java", ".kt", ".py", ".rb", ".go", ".rs",
        ".php", ".sql", ".sh", ".ps1", ".bat", ".cmd"
    };

    public static IReadOnlyList<string> ExcludedExtensions { get; } = new[]
    {
        ".exe", ".dll", ".pdb", ".obj", ".lib", ".so", ".bin", ".zip", ".7z", ".rar", ".gz", ".tar",
        ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".ico", ".mp3", ".wav", ".mp4", ".avi", ".mkv",
        ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx"
    };

    public static IReadOnlyList<string> ExcludedDirectoryNames { get; } = new[]
    {
        "bin", "obj", ".git", ".svn", ".hg", ".vs", ".idea", "node_modules", "packages"
    };

    public static FileFilterSettings CreateDefaultSettings() => new()
    {
        AllowedExtensions = AllowedExtensions,
        ExcludedExtensions = ExcludedExtensions,
        ExcludedDirectoryNames = ExcludedDirectoryNames
    };
}
