/*
 * Tests the result preview. LinePreviewLoader picks the lines around a hit, or a fallback for
 * names, folders and short files. RtfPreviewBuilder renders them with a header, Line prefixes and
 * highlighted matches.
 */
using WindowsFileSearch.Core.SearchEngine;
using WindowsFileSearch.UI.Preview;
using Xunit;
using static WindowsFileSearch.Tests.TestSupport;

namespace WindowsFileSearch.Tests;

public class PreviewTests
{
    /// <summary>
    /// Twelve lines, text 1 to text 12, joined by newlines with none at the end.
    /// </summary>
    private static readonly string Numbered = string.Join("\n", Enumerable.Range(1, 12).Select(i => $"text {i}"));

    private static SearchResult Result(string path, int line, string text, bool isDirectory = false)
        => new() { FilePath = path, DisplayPath = Path.GetFileName(path), LineNumber = line, LineText = text, IsDirectory = isDirectory };

    [Fact]
    public void Render_ShowsHeaderContextWithLinePrefixes_AndBoldDarkRedMatches()
    {
        OnUiThread(() =>
        {
            var root = TestSupport.CreateTree(("a.txt", Numbered.Replace("text 6", "six hello")));
            var options = TestSupport.Options(root, "hello");
            using var box = new RichTextBox();

            RtfPreviewBuilder.Render(box, LinePreviewLoader.Load(Result(Path.Combine(root, "a.txt"), 6, "six hello"))!, options);

            var lines = box.Text.Split('\n');
            Assert.Equal("a.txt  (line 6)", lines[0]);
            Assert.Equal("Line 2: text 2", lines[2]);
            Assert.Equal("Line 6: six hello", lines[6]);
            Assert.Equal("Line 10: text 10", lines[10]);
            Assert.Equal(12, lines.Length);
            box.Select(box.Text.IndexOf("hello", StringComparison.Ordinal), 5);
            Assert.True(box.SelectionFont.Bold);
            Assert.Equal(Color.FromArgb(139, 0, 0).ToArgb(), box.SelectionColor.ToArgb());
        });
    }

    [Fact]
    public void Load_ClampsTheWindowAtTheStart_AndFallsBackForShortFilesNamesFoldersAndVanishedFiles()
    {
        var root = TestSupport.CreateTree(("a.txt", Numbered));
        var path = Path.Combine(root, "a.txt");

        var start = LinePreviewLoader.Load(Result(path, 2, "text 2"))!;
        Assert.Equal(new[] { "text 1", "text 2", "text 3", "text 4", "text 5", "text 6" }, start.Lines);
        Assert.Equal(1, start.TargetLineIndex);

        var pastEnd = LinePreviewLoader.Load(Result(path, 40, "stored"))!;
        Assert.Equal(new[] { "stored" }, pastEnd.Lines);

        var name = LinePreviewLoader.Load(Result(path, 0, "(file name)"))!;
        Assert.Equal(new[] { "a.txt" }, name.Lines);
        Assert.Contains("(file name)", name.Header);

        var folder = LinePreviewLoader.Load(Result(root + Path.DirectorySeparatorChar, 0, "(folder name)", isDirectory: true))!;
        Assert.True(folder.IsDirectory);
        Assert.Equal(Path.GetFileName(root), folder.DirectoryDisplayName);

        // A file that no longer exists yields null.
        Assert.Null(LinePreviewLoader.Load(Result(Path.Combine(root, "gone.txt"), 3, "x")));
    }
}
