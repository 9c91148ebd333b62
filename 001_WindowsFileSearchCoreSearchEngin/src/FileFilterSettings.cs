/*
 * Holds extension and directory-name filters and decides whether a file's contents may be searched
 * or a directory skipped, and it also checks that the two extension lists are valid. Each lookup
 * normalizes the path's extension the same way as ExtensionListUtility and then compares without
 * regard to case. Exclusion wins over allowance, and a file with no extension is never
 * content-searchable. FileFilterValidator rejects lists that overlap or that leave no allowed
 * extension, and FormatError turns its outputs into a user-facing message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WindowsFileSearch.Core.SearchEngine
{
    public sealed class FileFilterSettings
    {
        public IReadOnlyList<string> AllowedExtensions { get; init; } = Array.Empty<string>();
        public IReadOnlyList<string> ExcludedExtensions { get; init; } = Array.Empty<string>();
        public IReadOnlyList<string> ExcludedDirectoryNames { get; init; } = Array.Empty<string>();

        /// <summary>
        /// Example with Allowed [.txt] and Excluded [.txt]: "a.TXT" normalizes to ".txt", hits the
        /// exclusion check first and returns false. "README" has no extension and also returns
        /// false.
        /// </summary>
        public bool AllowsContentSearch(string filePath)
        {
            var ext = GetExtension(filePath);
            if (ext.Length == 0)
            {
                return false;
            }

            if (ExcludedExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }

            return AllowedExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase);
        }

        public bool IsExtensionExcluded(string filePath)
        {
            var ext = GetExtension(filePath);
            return ext.Length > 0 && ExcludedExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase);
        }

        public bool ShouldSkipDirectory(string directoryPath)
        {
            // Trailing separators are trimmed first so that "C:\src\obj\" yields "obj" rather than
            // an empty name. An empty name never matches.
            var name = Path.GetFileName(directoryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            return name.Length > 0 && ExcludedDirectoryNames.Contains(name, StringComparer.OrdinalIgnoreCase);
        }

        private static string GetExtension(string filePath)
            => ExtensionListUtility.NormalizeExtension(Path.GetExtension(filePath));
    }

    public static class FileFilterValidator
    {
        public static bool TryValidateExtensionLists(
            IReadOnlyList<string> allowedExtensions,
            IReadOnlyList<string> excludedExtensions,
            out string? errorMessage,
            out IReadOnlyList<string> conflictingExtensions)
        {
            // Both lists are normalized before comparing, so "TXT" in Allowed and ".txt" in
            // Excluded count as a conflict.
            var allowed = NormalizeExtensions(allowedExtensions);
            var excluded = NormalizeExtensions(excludedExtensions);

            var conflicts = allowed
                .Intersect(excluded, StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                .ToList();

            conflictingExtensions = conflicts;

            if (conflicts.Count > 0)
            {
                errorMessage =
                    "These extensions cannot be in both Allowed and Excluded: " +
                    string.Join(", ", conflicts);
                return false;
            }

            // An empty Allowed list would make AllowsContentSearch reject every file, so it is
            // treated as invalid.
            if (allowed.Count == 0)
            {
                conflictingExtensions = Array.Empty<string>();
                errorMessage = "At least one allowed extension is required for content search.";
                return false;
            }

            errorMessage = null;
            return true;
        }

        public static string FormatError(string? errorMessage, IReadOnlyList<string> conflictingExtensions)
        {
            // The hint about removing duplicates is added only when conflicts exist. Otherwise the
            // message is returned unchanged, with a generic fallback when it is null.
            if (conflictingExtensions.Count > 0)
            {
                return errorMessage +
                       Environment.NewLine +
                       Environment.NewLine +
                       "Remove each duplicate from either Allowed or Excluded, then click OK again.";
            }

            return errorMessage ?? "Invalid file filter settings.";
        }

        private static List<string> NormalizeExtensions(IEnumerable<string> values)
        {
            return values
                .Select(ExtensionListUtility.NormalizeExtension)
                .Where(ext => ext.Length > 0)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }
}
