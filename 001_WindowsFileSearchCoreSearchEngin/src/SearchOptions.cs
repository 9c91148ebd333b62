namespace WindowsFileSearch.Core.SearchEngine;

public sealed class SearchOptions
{
    public required string RootFolder { get; init; }

    public required string Query { get; init; }

    public bool CaseSensitive { get; init; }

    public bool UseRegex { get; init; }

    public bool ExactWord { get; init; }

    public bool IncludeSubfolders { get; init; } = true;

    public bool SearchByContent { get; init; } = true;

    public bool SearchByFileName { get; init; }

    public bool SearchByFolderName { get; init; }

    public bool HasSearchTarget() => SearchByContent || SearchByFileName || SearchByFolderName;

    public FileFilterSettings FileFilter { get; init; } = FileFilterDefaults.CreateDefaultSettings();

    /// <summary>Files larger than this many bytes are not searched by content.</summary>
    public long MaxFileSizeBytes { get; init; } = TextFileRules.DefaultMaxFileSizeBytes;

    /// <summary>Number of matches at which <see cref="ConfirmContinuePastThreshold"/> is called.</summary>
    public int MatchPromptThreshold { get; init; } = 100;

    /// <summary>Called when the match prompt threshold is reached; return false to cancel the search.</summary>
    public Func<int, bool>? ConfirmContinuePastThreshold { get; init; }
}
