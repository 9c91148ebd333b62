/*
 * Loads a few lines around a search hit and writes them into a RichTextBox, with the hit line
 * shaded and query matches shown bold in a match colour. LinePreviewLoader.Load picks the shape of
 * the preview. Directories and file-name matches get a single line holding the name. Large files,
 * deep line numbers and any exception while reading use only the stored hit text. Otherwise up to
 * four lines either side are re-read from disk. RtfPreviewBuilder.ShowMatch passes that data to
 * Render, which suspends redraw, writes the header, appends each line with a "Line N: " prefix and
 * scrolls to the target line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WindowsFileSearch.Core.SearchEngine;

namespace WindowsFileSearch.UI.Preview;

internal static class LinePreviewLoader
{
    /// <summary>
    /// Lines shown before and after the hit, so a full window is nine lines.
    /// </summary>
    private const int ContextLines = 4;
    /// <summary>
    /// Files larger than this, in bytes, are not re-read for context.
    /// </summary>
    private const long LargeFileBytes = 2 * 1024 * 1024;
    /// <summary>
    /// Hits past this line number use the stored text instead of reading the file from its start.
    /// </summary>
    private const int LargeLineNumber = 25_000;

    public static LinePreviewData? Load(SearchResult result)
    {
        if (result.IsDirectory)
        {
            // Trimming trailing separators lets a path such as "C:\Data\" still yield "Data".
            var name = Path.GetFileName(result.FilePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            return new LinePreviewData
            {
                Header = result.DisplayPath + Environment.NewLine + Environment.NewLine,
                Lines = new[] { name },
                TargetLineIndex = 0,
                TargetLineNumber = 0,
                IsDirectory = true,
                DirectoryDisplayName = name
            };
        }

        // A non-positive line number marks a match on the file name rather than on its content.
        if (result.LineNumber <= 0)
            return BuildNameMatchPreview(result);

        try
        {
            var fi = new FileInfo(result.FilePath);
            if (!fi.Exists)
                return null;

            if (fi.Length > LargeFileBytes || result.LineNumber > LargeLineNumber)
                return BuildFromStoredLine(result);

            return BuildFromFileContext(result);
        }
        catch
        {
            // Any exception while checking or reading the file still yields a one-line preview
            // from the stored text.
            return BuildFromStoredLine(result);
        }
    }

    private static LinePreviewData BuildNameMatchPreview(SearchResult result)
    {
        var fileName = Path.GetFileName(result.FilePath);
        var matchText = string.IsNullOrEmpty(result.LineText) ? "(file name)" : result.LineText;
        return new LinePreviewData
        {
            Header = $"{result.DisplayPath}{Environment.NewLine}{matchText}{Environment.NewLine}{Environment.NewLine}",
            Lines = new[] { fileName },
            TargetLineIndex = 0,
            TargetLineNumber = 1,
            IsDirectory = false
        };
    }

    private static LinePreviewData BuildFromStoredLine(SearchResult result)
    {
        var header = $"{result.DisplayPath}  (line {result.LineNumber}){Environment.NewLine}{Environment.NewLine}";
        return new LinePreviewData
        {
            Header = header,
            Lines = new[] { result.LineText },
            TargetLineIndex = 0,
            TargetLineNumber = result.LineNumber,
            IsDirectory = false
        };
    }

    private static LinePreviewData BuildFromFileContext(SearchResult result)
    {
        var firstLine = Math.Max(1, result.LineNumber - ContextLines);
        var lastLine = result.LineNumber + ContextLines;
        var lines = new List<string>();
        var targetIndex = 0;

        // FileShare.ReadWrite allows reading a file that another process has open for writing.
        using var stream = new FileStream(result.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
        var lineNumber = 0;
        while (reader.ReadLine() is { } current)
        {
            lineNumber++;
            if (lineNumber < firstLine)
                continue;
            if (lineNumber > lastLine)
                break;

            if (lineNumber == result.LineNumber)
            {
                targetIndex = lines.Count;
                // The stored text is shown for the target line so it matches what was searched; if
                // the stored text is empty, the line read from disk is used.
                lines.Add(result.LineText.Length > 0 ? result.LineText : current);
            }
            else
            {
                lines.Add(current);
            }
        }

        // The file may now have fewer lines than the target, so the target was never read; fall
        // back to the stored text.
        if (lineNumber < result.LineNumber)
            return BuildFromStoredLine(result);

        var header = $"{result.DisplayPath}  (line {result.LineNumber}){Environment.NewLine}{Environment.NewLine}";
        return new LinePreviewData
        {
            Header = header,
            Lines = lines,
            TargetLineIndex = targetIndex,
            TargetLineNumber = result.LineNumber,
            IsDirectory = false
        };
    }
}

/// <summary>
/// Renders file preview in a flicker-free RichTextBox.
/// </summary>
public static class RtfPreviewBuilder
{
    /// <summary>
    /// Background colour for the target line, also reapplied under its matches.
    /// </summary>
    private static readonly Color LineHighlightColor = Color.FromArgb(255, 255, 224);
    private static readonly Color MatchForeColor = Color.FromArgb(139, 0, 0);

    public static void ShowMatch(RichTextBox box, SearchResult result, SearchOptions options)
    {
        // Load returns null only when the file no longer exists.
        var data = LinePreviewLoader.Load(result);
        if (data == null)
        {
            if (box.IsDisposed)
                return;
            box.BackColor = SystemColors.Window;
            box.ForeColor = SystemColors.WindowText;
            box.Text = "Could not read file.";
            return;
        }

        Render(box, data, options);
    }

    internal static void Render(RichTextBox box, LinePreviewData data, SearchOptions options)
    {
        if (box.IsDisposed)
            return;

        box.BackColor = SystemColors.Window;
        box.ForeColor = SystemColors.WindowText;

        // Painting stays suspended during the many appends and selections, and the finally block
        // always turns it back on.
        NativeMethods.SetRedraw(box, false);
        try
        {
            box.ResetText();

            // Not disposed: the box keeps drawing its bold matches with this font.
            var boldFont = new Font(box.Font, FontStyle.Bold);

            if (data.IsDirectory)
            {
                box.Text = data.Header;
                // A directory's name is rendered as a target line without a "Line N: " prefix.
                RenderLine(box, data.Lines[0], true, options,
                    SearchMatcher.TryCreateRegex(options),
                    SearchMatcher.GetComparison(options),
                    boldFont);
                // This puts the caret at the start so the directory preview shows from the top.
                box.Select(0, 0);
                return;
            }

            var comparison = SearchMatcher.GetComparison(options);
            var regex = SearchMatcher.TryCreateRegex(options);

            box.Text = data.Header;

            var insertPosition = -1;
            for (var i = 0; i < data.Lines.Count; i++)
            {
                // Line numbers are counted from the target. With TargetLineIndex 4 and
                // TargetLineNumber 100, index 0 is numbered 96.
                var lineNo = i - data.TargetLineIndex + data.TargetLineNumber;
                var prefix = $"Line {lineNo}: ";
                var isTarget = i == data.TargetLineIndex;

                // The position is taken before the prefix so the caret later lands at the start of
                // the target line's prefix.
                var start = box.TextLength;
                box.AppendText(prefix);
                RenderLine(box, data.Lines[i], isTarget, options, regex, comparison, boldFont);

                box.AppendText(Environment.NewLine);

                if (isTarget)
                    insertPosition = start;
            }

            // insertPosition stays -1 when the list has no line at the target index, and the view
            // is then not scrolled.
            if (insertPosition >= 0)
            {
                box.Select(insertPosition, 0);
                box.ScrollToCaret();
            }
        }
        catch (Exception ex)
        {
            // Any rendering exception replaces the partial content with the message.
            box.Text = "Preview error: " + ex.Message;
        }
        finally
        {
            NativeMethods.SetRedraw(box, true);
            // Repainting is forced because changes made while redraw was off were not painted.
            box.Refresh();
        }
    }

    private static void RenderLine(
        RichTextBox box,
        string line,
        bool isTargetLine,
        SearchOptions options,
        Regex? regex,
        StringComparison comparison,
        Font boldFont)
    {
        var lineStart = box.TextLength;
        box.AppendText(line);
        var lineEnd = box.TextLength;

        // The whole target line is shaded first, and its match spans are then recoloured on top of
        // that.
        if (isTargetLine && lineEnd > lineStart)
        {
            box.Select(lineStart, lineEnd - lineStart);
            box.SelectionBackColor = LineHighlightColor;
        }

        var spans = GetHighlightSpans(line, options, regex, comparison);
        foreach (var (matchStart, matchLength) in spans)
        {
            var start = lineStart + matchStart;
            // The length is clamped so a span never runs past the appended line, and empty spans
            // are skipped.
            var length = Math.Min(matchLength, lineEnd - start);
            if (length <= 0)
                continue;

            box.Select(start, length);
            box.SelectionColor = MatchForeColor;
            box.SelectionFont = boldFont;
            if (isTargetLine)
                box.SelectionBackColor = LineHighlightColor;
        }

        // Resetting the formatting at the insertion point makes the newline and the next prefix
        // use the default colours and font instead of the match style.
        box.Select(lineEnd, 0);
        box.SelectionBackColor = box.BackColor;
        box.SelectionColor = box.ForeColor;
        box.SelectionFont = box.Font;
    }

    private static List<(int Start, int Length)> GetHighlightSpans(
        string line,
        SearchOptions options,
        Regex? regex,
        StringComparison comparison)
    {
        var spans = new List<(int Start, int Length)>();
        if (regex != null)
        {
            foreach (Match match in regex.Matches(line))
            {
                // Zero-length regex matches are dropped because they have nothing to highlight.
                if (match.Success && match.Length > 0)
                    spans.Add((match.Index, match.Length));
            }
            return spans;
        }

        var search = options.Query;
        var pos = 0;
        while (pos < line.Length)
        {
            // Plain matches do not overlap: the query "ab" in "abab" gives spans (0,2) and (2,2).
            var idx = line.IndexOf(search, pos, comparison);
            if (idx < 0)
                break;
            spans.Add((idx, search.Length));
            // The search always advances by at least one, so an empty query still ends, producing
            // zero-length spans that RenderLine skips.
            pos = idx + Math.Max(1, search.Length);
        }

        return spans;
    }
}
