/*
 * Tests drive FileSearchEngine end to end through TestSupport. Each test builds a temporary tree
 * with CreateTree, makes SearchOptions with Options, and runs the search synchronously with Run.
 * It then compares the sorted results and the summary. The last theory creates no files and calls
 * SearchMatcher directly.
 */
using WindowsFileSearch.Core.SearchEngine;
using WindowsFileSearch.UI.Settings;
using Xunit;
using static WindowsFileSearch.Tests.TestSupport;

namespace WindowsFileSearch.Tests;

public class SearchEngineTests
{
    /// <summary>
    /// Expected paths of nested files use the platform separator, so the assertions hold on any
    /// operating system.
    /// </summary>
    private static readonly string Sep = Path.DirectorySeparatorChar.ToString();

    [Fact]
    public void ContentSearch_ListsRelativePathLineNumberAndTrimmedLine()
    {
        // The second line of a.txt has leading and trailing spaces, and the expected text has
        // neither, so LineText is trimmed. Line numbers count from 1.
        var root = CreateTree(("a.txt", "alpha\n   Beta hello world  \ngamma\n"), ("sub/b.cs", "hello again\n"));

        var (summary, results) = Run(Options(root, "hello"));

        // Run sorts by DisplayPath and then LineNumber, so this order does not depend on how the
        // engine walks the tree.
        Assert.Equal(new[] { "a.txt|2|Beta hello world", $"sub{Sep}b.cs|1|hello again" },
            results.Select(r => $"{r.DisplayPath}|{r.LineNumber}|{r.LineText}"));
        Assert.Equal(2, summary.FilesScanned);
        Assert.Equal(2, summary.MatchCount);
        Assert.False(summary.WasCancelled);
    }

    [Fact]
    public void IncludeSubfolders_Off_ReadsOnlyTheRootFiles()
    {
        // The tree has files at three depths. With subfolders off, only the file in the root is
        // read and counted.
        var root = CreateTree(("a.txt", "hello"), ("sub/b.txt", "hello"), ("sub/deeper/c.txt", "hello"));

        var (summary, results) = Run(Options(root, "hello", subfolders: false));

        Assert.Equal(new[] { "a.txt" }, results.Select(r => r.DisplayPath));
        Assert.Equal(1, summary.FilesScanned);
    }

    [Fact]
    public void NameSearch_ListsFileAndFolderNamesWithoutLineNumbers()
    {
        // hello.exe and bin/hello.txt also contain the query in their names but are absent from
        // the expected list. The Filters test below shows .exe and bin being excluded as well.
        var root = CreateTree(
            ("say_hello.txt", "nothing"),
            ("hello_dir/inner.txt", "nothing"),
            ("hello.exe", "x"),
            ("bin/hello.txt", "x"));

        // The query is upper case and the names are lower case, so name matching is
        // case-insensitive by default.
        var (_, results) = Run(Options(root, "HELLO", content: false, fileName: true, folderName: true));

        Assert.Equal(new[] { "hello_dir|0|(folder name)|True", "say_hello.txt|0|(file name)|False" },
            results.Select(r => $"{r.DisplayPath}|{r.LineNumber}|{r.LineText}|{r.IsDirectory}"));
    }

    [Fact]
    public void Filters_ReadOnlyAllowedFilesOutsideExcludedFolders_AndCountSkippedOnes()
    {
        var root = CreateTree(
            ("a.txt", "hello"),
            ("b.cs", "hello"),
            ("c.exe", "hello"),
            ("noext", "hello"),
            ("bin/d.txt", "hello"),
            ("node_modules/e.txt", "hello"));
        // This file ends with a zero byte and does not appear in the expected results.
        File.WriteAllBytes(Path.Combine(root, "binary.txt"), new byte[] { 104, 101, 108, 108, 111, 0 });
        // The content is five characters longer than DefaultMaxFileSizeBytes, so the ASCII file is
        // over the size limit.
        File.WriteAllText(Path.Combine(root, "big.txt"), "hello" + new string('x', (int)TextFileRules.DefaultMaxFileSizeBytes));
        // Only .txt and .exe are allowed, so b.cs and noext fail the extension check.
        var settings = new AppSettings { AllowedExtensions = new() { ".txt", ".exe" } };

        var (summary, results) = Run(Options(root, "hello", settings: settings));

        // .exe stays excluded although it is allowed: exclusion wins.
        Assert.Equal(new[] { "a.txt" }, results.Select(r => r.DisplayPath));
        // The six files counted are the ones in the root, including the five that are skipped. The
        // files under bin and node_modules are not counted.
        Assert.Equal(6, summary.FilesScanned);
    }

    [Fact]
    public void Cancelling_EndsWithASummaryMarkedCancelled()
    {
        var root = CreateTree(("a.txt", "hello"));
        using var cts = new CancellationTokenSource();
        // The token is cancelled before the search starts, and the test checks only the summary
        // flag.
        cts.Cancel();

        var (summary, _) = Run(Options(root, "hello"), cts.Token);

        Assert.True(summary.WasCancelled);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MatchPrompt_FiresOnceAt100_AndNoStopsTheSearch(bool content)
    {
        // There are 130 files with one hit each, so the count passes 100 in both content mode and
        // file-name mode.
        var root = CreateTree(Enumerable.Range(0, 130).Select(i => ($"hit{i}.txt", "hit\n")).ToArray());
        using var cts = new CancellationTokenSource();
        var prompts = new List<int>();
        var options = Options(root, "hit", content: content, fileName: !content, confirm: count =>
        {
            // As MainForm.PromptContinuePastMatchLimit does on No.
            lock (prompts)
            {
                prompts.Add(count);
            }

            cts.Cancel();
            return false;
        });

        var (summary, _) = Run(options, cts.Token);

        // The prompt appears once even though later matches remain. The count it receives is
        // checked only as at least 100, not as exactly 100.
        Assert.Single(prompts);
        Assert.True(prompts[0] >= 100);
        Assert.True(summary.WasCancelled);
        Assert.True(summary.MatchCount >= 100);
    }

    [Fact]
    public void EmptyQueryOrNoTarget_IsRefused()
    {
        var root = CreateTree();

        Assert.Throws<ArgumentException>(() => Run(Options(root, "")));
        // Content search is off and both name searches default to off, so the search has no
        // target.
        Assert.Throws<ArgumentException>(() => Run(Options(root, "x", content: false)));
    }

    /// <summary>
    /// Some rows traced: "hel|wor" as a regex finds no whole word in "hello world". "h?llo w*d"
    /// matches because ? stands for one character and * for any run. "a.c*" without regex treats
    /// the dot literally, so "abc" fails. "wor?d" as an exact word matches "world" before the
    /// apostrophe.
    /// </summary>
    [Theory]
    [InlineData("hello", "say Hello there", false, false, false, true)]
    [InlineData("hello", "say Hello there", true, false, false, false)]
    [InlineData("h.l+o", "say hello", false, true, false, true)]
    [InlineData("hel|wor", "hello world", false, true, true, false)]
    [InlineData("hello|xyz", "hello world", false, true, true, true)]
    [InlineData("hell", "hello world", false, false, true, false)]
    [InlineData("h?llo w*d", "hallo wonderful world", false, false, false, true)]
    [InlineData("a.c*", "abc", false, false, false, false)]
    [InlineData("wor?d", "the world's end", false, false, true, true)]
    public void Matcher_AppliesCaseRegexExactWordAndWildcards(
        string query, string text, bool caseSensitive, bool regex, bool exactWord, bool expected)
    {
        // The root is never read, since only the matcher runs.
        var options = Options("/", query, caseSensitive: caseSensitive, regex: regex, exactWord: exactWord);

        var isMatch = SearchMatcher.IsMatch(text, options, SearchMatcher.TryCreateRegex(options), SearchMatcher.GetComparison(options));

        Assert.Equal(expected, isMatch);
    }
}
