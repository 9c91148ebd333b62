/*
 * Describes one match: name matches use line number 0 with placeholder text, while content matches
 * carry a 1-based line and a trimmed preview.
 */
namespace WindowsFileSearch.Core.SearchEngine;

public sealed class SearchResult
{
    public required string FilePath { get; init; }

    public required string DisplayPath { get; init; }

    public int LineNumber { get; init; }

    public required string LineText { get; init; }

    public bool IsDirectory { get; init; }

    public SearchMatchKind MatchKind { get; init; }
}

public enum SearchMatchKind
{
    Content,
    FileName,
    FolderName
}
