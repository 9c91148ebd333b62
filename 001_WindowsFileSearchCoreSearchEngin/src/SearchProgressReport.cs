/*
 * Carries one progress update: an optional match, current counts and completion.
 */
namespace WindowsFileSearch.Core.SearchEngine;

public sealed class SearchProgressReport
{
    public SearchResult? Result { get; init; }

    public SearchStatistics Statistics { get; init; } = new();

    public bool IsComplete { get; init; }
}
