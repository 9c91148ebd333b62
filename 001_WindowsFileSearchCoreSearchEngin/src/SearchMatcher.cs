/*
 * Turns a query and its options into either a compiled regex or a plain substring test, then
 * applies whichever was chosen to a piece of text. TryCreateRegex decides once per search, and
 * IsMatch falls back to Contains with the GetComparison result only when no regex was built.
 */
using System.Text.RegularExpressions;

namespace WindowsFileSearch.Core.SearchEngine;

public static class SearchMatcher
{
    public static bool UsesWildcard(string query)
    {
        return query.Contains('*') || query.Contains('?');
    }

    /// <summary>
    /// Builds a regex only for UseRegex, wildcards or ExactWord, checked in that order, and
    /// otherwise returns null. Each match may take at most two seconds, and an invalid UseRegex
    /// pattern throws from the constructor.
    /// </summary>
    public static Regex? TryCreateRegex(SearchOptions options)
    {
        var query = options.Query;
        if (string.IsNullOrEmpty(query))
        {
            return null;
        }

        var regexOptions = RegexOptions.None;
        if (!options.CaseSensitive)
        {
            regexOptions |= RegexOptions.IgnoreCase;
        }

        regexOptions |= RegexOptions.Compiled;
        var timeout = TimeSpan.FromSeconds(2);

        if (options.UseRegex)
        {
            // The group keeps the word bounds around the whole pattern: cat|dog becomes
            // \b(?:cat|dog)\b.
            var pattern = options.ExactWord ? $@"\b(?:{query})\b" : query;
            return new Regex(pattern, regexOptions, timeout);
        }

        if (UsesWildcard(query))
        {
            var pattern = WildcardToRegexPattern(query);
            if (options.ExactWord)
            {
                pattern = $@"\b{pattern}\b";
            }

            return new Regex(pattern, regexOptions, timeout);
        }

        if (options.ExactWord)
        {
            var pattern = $@"\b{Regex.Escape(query)}\b";
            return new Regex(pattern, regexOptions, timeout);
        }

        return null;
    }

    /// <summary>
    /// Unanchored, so it matches anywhere in the text: a*b.txt becomes a.*b\.txt, and ? stands for
    /// one character.
    /// </summary>
    public static string WildcardToRegexPattern(string pattern)
    {
        var builder = new System.Text.StringBuilder();
        foreach (var ch in pattern)
        {
            switch (ch)
            {
                case '*':
                    builder.Append(".*");
                    break;
                case '?':
                    builder.Append('.');
                    break;
                default:
                    builder.Append(Regex.Escape(ch.ToString()));
                    break;
            }
        }

        return builder.ToString();
    }

    public static StringComparison GetComparison(SearchOptions options)
    {
        return options.CaseSensitive
            ? StringComparison.Ordinal
            : StringComparison.OrdinalIgnoreCase;
    }

    public static bool IsMatch(string text, SearchOptions options, Regex? regex, StringComparison comparison)
    {
        if (regex is not null)
        {
            return regex.IsMatch(text);
        }

        return text.Contains(options.Query, comparison);
    }
}
