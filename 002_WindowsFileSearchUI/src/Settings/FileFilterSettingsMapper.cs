/*
 * Turns the UI settings' extension and directory lists into the search engine's filter settings,
 * and checks or repairs them first. Every other public method reaches EnsureLists before anything
 * else, so the settings object passed in is changed in place whenever one of its lists is empty.
 * Extensions go through the shared normalizer and directory names are trimmed. Blanks and
 * case-insensitive duplicates are then dropped, and validation is left to FileFilterValidator.
 */
using WindowsFileSearch.Core.SearchEngine;

namespace WindowsFileSearch.UI.Settings;

/// <summary>
/// UI 設定と検索エンジンの FileFilterSettings の変換（UI 層に配置）。
/// </summary>
public static class FileFilterSettingsMapper
{
    /// <summary>
    /// A list that is not empty but holds only entries that normalize to nothing still falls back
    /// to the defaults, because they are passed on as the fallback.
    /// </summary>
    public static FileFilterSettings ToFilterSettings(AppSettings settings)
    {
        EnsureLists(settings);
        return BuildFilterSettings(settings.AllowedExtensions, settings.ExcludedExtensions, settings.ExcludedDirectoryNames, applyEmptyListDefaults: true);
    }

    /// <summary>
    /// Filling empty lists first means validation sees the same lists the search would get.
    /// </summary>
    public static bool TryValidate(
        AppSettings settings,
        out string errorMessage,
        out IReadOnlyList<string> conflictingExtensions)
    {
        EnsureLists(settings);
        return FileFilterValidator.TryValidateExtensionLists(
            settings.AllowedExtensions,
            settings.ExcludedExtensions,
            out errorMessage,
            out conflictingExtensions);
    }

    /// <summary>保存・検索前の整合性検査（UI 層）。</summary>
    public static void EnsureValidSettings(AppSettings settings)
    {
        // The validator formats the exception message from the error and the conflicting
        // extensions.
        if (!TryValidate(settings, out var error, out var conflicts))
        {
            throw new InvalidOperationException(
                FileFilterValidator.FormatError(error, conflicts));
        }
    }

    /// <summary>
    /// 除外リストと重複する拡張子を許可リストから取り除き、除外リストは保持する。
    /// </summary>
    public static IReadOnlyList<string> RepairOverlappingExtensions(AppSettings settings)
    {
        EnsureLists(settings);
        var normalizedAllowed = NormalizeList(settings.AllowedExtensions, FileFilterDefaults.AllowedExtensions);
        var normalizedExcluded = NormalizeList(settings.ExcludedExtensions, FileFilterDefaults.ExcludedExtensions);

        // When the normalized lists do not conflict, the settings keep the lists they had after
        // EnsureLists.
        if (FileFilterValidator.TryValidateExtensionLists(
            normalizedAllowed,
            normalizedExcluded,
            out _,
            out var conflicts))
        {
            return Array.Empty<string>();
        }

        // Removal ignores letter case. If every allowed entry conflicts, the list ends up empty
        // and the next EnsureLists refills it with the defaults.
        settings.AllowedExtensions = normalizedAllowed.Except(
                conflicts,
                StringComparer.OrdinalIgnoreCase)
            .ToList();
        // The excluded list is written back in normalized, de-duplicated form even though none of
        // its entries are removed.
        settings.ExcludedExtensions = normalizedExcluded;
        return conflicts;
    }

    /// <summary>
    /// Only an empty list is replaced, and each replacement is a new copy made by ToList, so later
    /// edits to the settings never touch the shared defaults.
    /// </summary>
    public static void EnsureLists(AppSettings settings)
    {
        if (settings.AllowedExtensions.Count == 0)
        {
            settings.AllowedExtensions = FileFilterDefaults.AllowedExtensions.ToList();
        }

        if (settings.ExcludedExtensions.Count == 0)
        {
            settings.ExcludedExtensions = FileFilterDefaults.ExcludedExtensions.ToList();
        }

        if (settings.ExcludedDirectoryNames.Count == 0)
        {
            settings.ExcludedDirectoryNames = FileFilterDefaults.ExcludedDirectoryNames.ToList();
        }
    }

    private static FileFilterSettings BuildFilterSettings(
        IEnumerable<string> allowedValues,
        IEnumerable<string> excludedValues,
        IEnumerable<string> directoryValues,
        bool applyEmptyListDefaults)
    {
        var allowed = NormalizeList(allowedValues, applyEmptyListDefaults ? FileFilterDefaults.AllowedExtensions : Array.Empty<string>());
        var excluded = NormalizeList(excludedValues, applyEmptyListDefaults ? FileFilterDefaults.ExcludedExtensions : Array.Empty<string>());
        var directories = NormalizeDirectoryList(
            directoryValues,
            applyEmptyListDefaults ? FileFilterDefaults.ExcludedDirectoryNames : Array.Empty<string>());

        return new FileFilterSettings
        {
            AllowedExtensions = allowed,
            ExcludedExtensions = excluded,
            ExcludedDirectoryNames = directories,
        };
    }

    /// <summary>
    /// Keeps the first of any entries that are equal apart from case. The fallback is used only
    /// when nothing is left and a fallback exists, and it is normalized the same way, so an empty
    /// fallback lets an empty list through.
    /// </summary>
    private static List<string> NormalizeList(
        IEnumerable<string> values,
        IReadOnlyList<string> fallback)
    {
        var list = values
            .Select(ExtensionListUtility.NormalizeExtension)
            .Where(ext => ext.Length > 0)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();

        if (list.Count > 0 || fallback.Count == 0)
        {
            return list;
        }

        return fallback
            .Select(ExtensionListUtility.NormalizeExtension)
            .Where(ext => ext.Length > 0)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// Names are only trimmed, not normalized as extensions, and the fallback is copied as it
    /// stands.
    /// </summary>
    private static List<string> NormalizeDirectoryList(
        IEnumerable<string> values,
        IReadOnlyList<string> fallback)
    {
        var list = values
            .Select(name => name.Trim())
            .Where(name => name.Length > 0)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();

        if (list.Count > 0 || fallback.Count == 0)
        {
            return list;
        }

        return fallback.ToList();
    }
}
