/*
 * Holds the text lines shown in a preview with the target line's index and number, or a directory
 * flag and name.
 */
namespace WindowsFileSearch.UI.Preview;

internal sealed class LinePreviewData
{
    public required string Header { get; init; }

    public required IReadOnlyList<string> Lines { get; init; }

    public int TargetLineIndex { get; init; }

    public int TargetLineNumber { get; init; }

    public bool IsDirectory { get; init; }

    public string DirectoryDisplayName { get; init; }
}
