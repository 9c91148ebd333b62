/*
 * Unit tests for the filter rules. They cover which files allow content search and which
 * directories are skipped. They also check how extension lists are validated, parsed and repaired,
 * and when a file counts as binary.
 */
using WindowsFileSearch.Core.SearchEngine;
using WindowsFileSearch.UI.Settings;
using Xunit;

namespace WindowsFileSearch.Tests;

public class FilterRuleTests
{
    /// <summary>
    /// Traces: notes.TXT matches .txt regardless of case. both.md is both allowed and excluded
    /// (.MD), and exclusion wins. Makefile has no extension. data.csv fails because the allowed
    /// entry csv has no dot and is not normalized here.
    /// </summary>
    [Theory]
    [InlineData("notes.TXT", true)]
    [InlineData("both.md", false)]
    [InlineData("Makefile", false)]
    [InlineData("tool.exe", false)]
    [InlineData("data.csv", false)]
    public void AllowsContentSearch_ExclusionWins_NoExtensionNever_CaseIgnored(string file, bool expected)
    {
        var filter = new FileFilterSettings
        {
            AllowedExtensions = new[] { ".txt", ".md", "csv" },
            ExcludedExtensions = new[] { ".MD", ".exe" },
        };

        Assert.Equal(expected, filter.AllowsContentSearch(file));
    }

    [Fact]
    public void ShouldSkipDirectory_MatchesTheLastNameEvenWithATrailingSeparator()
    {
        var filter = new FileFilterSettings { ExcludedDirectoryNames = new[] { "bin" } };
        var sep = Path.DirectorySeparatorChar;

        // Only the last name counts. A trailing separator is ignored and BIN matches bin. bin
        // earlier in the path does not match, and the bare root has no name to match.
        Assert.True(filter.ShouldSkipDirectory($"{sep}src{sep}BIN{sep}"));
        Assert.False(filter.ShouldSkipDirectory($"{sep}bin{sep}src"));
        Assert.False(filter.ShouldSkipDirectory($"{sep}"));
    }

    [Fact]
    public void Validator_ReportsAClashBeforeAnEmptyAllowedList()
    {
        // TXT is normalized to .txt before the lists are compared, so the clash is found and
        // listed in conflicts.
        Assert.False(FileFilterValidator.TryValidateExtensionLists(new[] { "TXT" }, new[] { ".txt" }, out var clash, out var conflicts));
        Assert.Equal(new[] { ".txt" }, conflicts);
        Assert.Equal("These extensions cannot be in both Allowed and Excluded: .txt", clash);
        Assert.EndsWith("then click OK again.", FileFilterValidator.FormatError(clash, conflicts));

        // A blank entry parses to nothing, which leaves Allowed empty; this case reports no
        // conflicts.
        Assert.False(FileFilterValidator.TryValidateExtensionLists(new[] { " " }, new[] { ".exe" }, out var empty, out conflicts));
        Assert.Empty(conflicts);
        Assert.Equal("At least one allowed extension is required for content search.", FileFilterValidator.FormatError(empty, conflicts));

        Assert.True(FileFilterValidator.TryValidateExtensionLists(new[] { ".txt" }, new[] { ".exe" }, out var none, out _));
        Assert.Null(none);
    }

    [Fact]
    public void ExtensionListUtility_ParsesNormalizesDeduplicatesAndSorts()
    {
        Assert.Equal(new[] { ".md", ".txt" }, ExtensionListUtility.ParseExtensions(" TXT; .md, txt\r\n\t"));
        // Trailing slashes are removed, inner spaces stay, and BIN is dropped as a duplicate of
        // bin.
        Assert.Equal(new[] { "bin", "my folder", "obj" }, ExtensionListUtility.ParseDirectoryNames(" obj/ ;bin\n\n my folder , BIN"));
        Assert.Empty(ExtensionListUtility.ParseExtensions("  "));
    }

    [Fact]
    public void TextFileRules_ZeroByteMeansBinary_EmptyIsText_UnreadableIsBinary()
    {
        var root = TestSupport.CreateTree(("empty.txt", ""), ("text.txt", "plain"));
        // The middle byte is zero, which alone marks the file as binary.
        File.WriteAllBytes(Path.Combine(root, "zero.txt"), new byte[] { 65, 0, 66 });

        Assert.False(TextFileRules.IsLikelyBinary(Path.Combine(root, "empty.txt")));
        Assert.False(TextFileRules.IsLikelyBinary(Path.Combine(root, "text.txt")));
        Assert.True(TextFileRules.IsLikelyBinary(Path.Combine(root, "zero.txt")));
        Assert.True(TextFileRules.IsLikelyBinary(Path.Combine(root, "missing.txt")));
    }

    [Fact]
    public void Repair_RemovesClashesFromAllowed_AndTheDefaultsNeedNone()
    {
        var settings = new AppSettings
        {
            AllowedExtensions = new() { "TXT", ".log", ".exe" },
            ExcludedExtensions = new() { ".txt", "EXE", ".txt" },
        };

        // Allowed loses TXT and .exe, which are excluded once normalized. Excluded is normalized
        // and deduplicated in first-seen order. The returned conflicts are sorted.
        var repaired = FileFilterSettingsMapper.RepairOverlappingExtensions(settings);

        Assert.Equal(new[] { ".exe", ".txt" }, repaired);
        Assert.Equal(new[] { ".log" }, settings.AllowedExtensions);
        Assert.Equal(new[] { ".txt", ".exe" }, settings.ExcludedExtensions);
        // An AppSettings with its lists left empty yields no conflicts.
        Assert.Empty(FileFilterSettingsMapper.RepairOverlappingExtensions(new AppSettings()));
    }
}
