/*
 * Parses free-form text into sorted lists of file extensions and directory names with duplicates
 * removed, and formats such lists back into newline-separated text. Extension text is split on
 * commas, semicolons and whitespace. Each piece is then normalized by NormalizeExtension,
 * de-duplicated and sorted, ignoring case. Directory names go through the same steps, except that
 * spaces stay inside names and trailing path separators are removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WindowsFileSearch.Core.SearchEngine
{
    public static class ExtensionListUtility
    {
        public static IReadOnlyList<string> ParseExtensions(string? text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return Array.Empty<string>();
            }

            return text
                .Split(new[] { ',', ';', '\r', '\n', '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(NormalizeExtension)
                .Where(ext => ext.Length > 0)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        public static IReadOnlyList<string> ParseDirectoryNames(string? text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return Array.Empty<string>();
            }

            // Space is not a separator here, so "Program Files" stays one name, and "bin\" becomes
            // "bin".
            return text
                .Split(new[] { ',', ';', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => name.Trim().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
                .Where(name => name.Length > 0)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Only sorts; it does not normalize or de-duplicate, so the text matches what the parsers
        /// would produce only when the input came from them.
        /// </summary>
        public static string FormatExtensions(IEnumerable<string> extensions)
            => string.Join(Environment.NewLine, extensions.OrderBy(x => x, StringComparer.OrdinalIgnoreCase));

        public static string FormatDirectoryNames(IEnumerable<string> names)
            => string.Join(Environment.NewLine, names.OrderBy(x => x, StringComparer.OrdinalIgnoreCase));

        /// <summary>
        /// Example: " TXT " becomes ".txt" and ".Md" becomes ".md". Whitespace-only input returns
        /// an empty string, which the parsers filter out.
        /// </summary>
        public static string NormalizeExtension(string value)
        {
            var trimmed = value.Trim();
            if (trimmed.Length == 0)
            {
                return string.Empty;
            }

            if (!trimmed.StartsWith('.'))
            {
                trimmed = "." + trimmed;
            }

            return trimmed.ToLowerInvariant();
        }
    }
}
