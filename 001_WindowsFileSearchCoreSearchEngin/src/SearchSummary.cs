/*
 * Holds a search's final counts, its elapsed time and whether it was cancelled; the two count
 * properties read through to Statistics.
 */
namespace WindowsFileSearch.Core.SearchEngine;

public sealed class SearchStatistics
{
    public int FilesScanned { get; init; }

    public int MatchCount { get; init; }
}

public sealed class SearchSummary
{
    public TimeSpan Elapsed { get; init; }

    public bool WasCancelled { get; init; }

    public SearchStatistics Statistics { get; init; } = new();

    public int FilesScanned => Statistics.FilesScanned;

    public int MatchCount => Statistics.MatchCount;
}
