/*
 * Searches a folder tree for text in file contents, file names and folder names, sending each
 * match to a progress callback and returning totals at the end. One producer task walks the tree
 * with WalkPaths and checks folder and file names itself. It hands files that need a content
 * search to a bounded channel, where several consumer tasks read them, skip large or binary files
 * and test each line through SearchMatcher. Both sides share the match and scanned-file counters,
 * changed with Interlocked and read with Volatile, and report through ReportProgress. The producer
 * must complete the channel so the consumers' read loops end, and a cancelled token ends in a
 * summary marked cancelled rather than an exception.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace WindowsFileSearch.Core.SearchEngine;

public sealed class FileSearchEngine
{
    /// <summary>
    /// Longest preview kept from a matching line before TrimPreview cuts it and adds an ellipsis.
    /// </summary>
    private const int MaxPreviewLength = 200;
    /// <summary>
    /// Paths the producer can queue ahead of the consumers; when the queue is full, WriteAsync
    /// waits, which holds the directory walk back.
    /// </summary>
    private const int ChannelCapacity = 512;
    /// <summary>
    /// Slots in the semaphore that each consumer holds while it checks and reads one file.
    /// </summary>
    private const int MaxConcurrentFileReads = 32;
    /// <summary>
    /// Minimum gap between plain counter updates; match and completion reports are never throttled.
    /// </summary>
    private const int ProgressThrottleMs = 200;

    /// <summary>
    /// Validates the options, starts the producer and consumers, waits for all of them and returns
    /// the counts, elapsed time and cancelled flag. An empty query or no chosen target throws
    /// ArgumentException before any work starts, and an invalid pattern with UseRegex makes
    /// TryCreateRegex throw out of this method too.
    /// </summary>
    public async Task<SearchSummary> SearchAsync(SearchOptions options, IProgress<SearchProgressReport>? progress, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(options.Query))
        {
            throw new ArgumentException("Search text is required.", nameof(options));
        }

        if (!options.HasSearchTarget())
        {
            throw new ArgumentException("Select at least one search target.", nameof(options));
        }

        // Made absolute once so GetDisplayPath can strip it from every result path.
        var root = Path.GetFullPath(options.RootFolder);
        var comparison = SearchMatcher.GetComparison(options);
        // Null when a plain substring test is enough; built once here and shared by all tasks.
        var regex = SearchMatcher.TryCreateRegex(options);
        // SingleWriter holds because only the producer writes, while several consumers read, so
        // SingleReader is off.
        var channel = Channel.CreateBounded<string>(new BoundedChannelOptions(ChannelCapacity)
        {
            FullMode = BoundedChannelFullMode.Wait,
            SingleReader = false,
            SingleWriter = true
        });
        // The two counters are shared by the producer and every consumer and change only through
        // Interlocked, so counts stay exact across threads.
        var filesScanned = 0;
        var matchCount = 0;
        long lastProgressReportMs = 0;
        // Stays 0 until the match prompt has been shown; CompareExchange flips it to 1 so only one
        // thread ever asks.
        var matchLimitPrompted = 0;
        var started = Environment.TickCount64;

        // Sends a snapshot of the counters, with an optional match, to the caller. Nothing is sent
        // once the token is cancelled, so a cancelled search also gets no completion report.
        void ReportProgress(SearchResult? result = null, bool isComplete = false, bool force = false)
        {
            if (progress is null || cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Only plain counter updates are throttled: if the last send was at 1000 ms, a call at
            // 1150 ms is dropped and one at 1210 ms is sent and becomes the new mark.
            if (!force && result is null && !isComplete)
            {
                var nowMs = Environment.TickCount64;
                if (nowMs - lastProgressReportMs < ProgressThrottleMs)
                {
                    return;
                }

                lastProgressReportMs = nowMs;
            }

            try
            {
                progress.Report(new SearchProgressReport
                {
                    Result = result,
                    Statistics = CreateStatistics(),
                    IsComplete = isComplete
                });
            }
            catch
            {
                // Progress reporting should not abort search.
            }
        }

        SearchStatistics CreateStatistics() => new()
        {
            FilesScanned = Volatile.Read(ref filesScanned),
            MatchCount = Volatile.Read(ref matchCount)
        };

        // Counts a match, may ask the caller once whether to go on, then sends the match
        // unthrottled. With the default threshold of 100, the thread whose increment reaches 100
        // or more and wins the CompareExchange asks; later matches never ask again.
        void PublishMatch(SearchResult result)
        {
            var count = Interlocked.Increment(ref matchCount);
            if (count >= options.MatchPromptThreshold
                && options.ConfirmContinuePastThreshold is { } confirmContinue
                && Interlocked.CompareExchange(ref matchLimitPrompted, 1, 0) == 0)
            {
                // A false answer stops work only through the token: ThrowIfCancellationRequested
                // throws only when the token is already cancelled, and otherwise the match is
                // still reported.
                if (!confirmContinue(count))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }

            ReportProgress(result, force: true);
        }

        // Counts one file as done and sends a throttled update; each file is counted once, either
        // by the producer or by the consumer that takes it.
        void RecordFileScanned()
        {
            Interlocked.Increment(ref filesScanned);
            ReportProgress();
        }

        // Walks the tree on a pool thread, matching folder and file names here and queuing only
        // the files that still need a content search.
        var producerTask = Task.Run(async () =>
        {
            try
            {
                // WalkPaths does not yield the root, so its own name is tested here; an empty name
                // left after trimming separators is skipped.
                if (options.SearchByFolderName)
                {
                    var rootFolderName = Path.GetFileName(root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                    if (rootFolderName.Length > 0 && SearchMatcher.IsMatch(rootFolderName, options, regex, comparison))
                    {
                        PublishMatch(CreateNameResult(root, root, "(folder name)", isDirectory: true, SearchMatchKind.FolderName));
                    }
                }

                foreach (var entryPath in WalkPaths(root, options.IncludeSubfolders, options.FileFilter))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // WalkPaths yields folders and files in one stream, so the path is checked
                    // again to tell them apart; folders are never counted as scanned files.
                    if (Directory.Exists(entryPath))
                    {
                        if (options.SearchByFolderName)
                        {
                            var folderName = Path.GetFileName(entryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                            if (SearchMatcher.IsMatch(folderName, options, regex, comparison))
                            {
                                PublishMatch(CreateNameResult(entryPath, root, "(folder name)", isDirectory: true, SearchMatchKind.FolderName));
                            }
                        }

                        continue;
                    }

                    // A file whose extension the filter excludes can't match by name, but whether
                    // its content is searched depends only on AllowsContentSearch below.
                    if (options.SearchByFileName
                        && !options.FileFilter.IsExtensionExcluded(entryPath)
                        && SearchMatcher.IsMatch(Path.GetFileName(entryPath), options, regex, comparison))
                    {
                        PublishMatch(CreateNameResult(entryPath, root, "(file name)", false, SearchMatchKind.FileName));
                    }

                    // Files that need no content search are counted here; queued files are counted
                    // later by the consumer that takes them.
                    if (!options.SearchByContent || !options.FileFilter.AllowsContentSearch(entryPath))
                    {
                        RecordFileScanned();
                        continue;
                    }

                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // Waits while the channel holds 512 paths, so a slow content search slows the
                    // walk instead of growing memory.
                    await channel.Writer.WriteAsync(entryPath, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException) when (options.SearchByContent)
            {
                // Cancelled while enumerating; the consumers report it. With no consumers it
                // reaches the await below, so a name-only search ends cancelled too.
            }
            finally
            {
                // Completing the writer lets each consumer's ReadAllAsync loop end once the queue
                // drains; TryComplete just returns false if the writer is already completed.
                channel.Writer.TryComplete();
            }
        }, cancellationToken);

        // Disposed when SearchAsync returns, after all tasks have been awaited.
        using var limiter = new SemaphoreSlim(MaxConcurrentFileReads);
        // One consumer per processor, held between 2 and 16: 1 core gives 2, 8 give 8 and 32 give
        // 16. A name-only search starts none.
        var consumerCount = options.SearchByContent
            ? Math.Clamp(Environment.ProcessorCount, 2, 16)
            : 0;
        var consumers = consumerCount == 0
            ? Array.Empty<Task>()
            : Enumerable.Range(0, consumerCount)
                .Select(_ => Task.Run(async () =>
                {
                    // Ends when the channel is completed and empty, or throws once the token is
                    // cancelled.
                    await foreach (var filePath in channel.Reader.ReadAllAsync(cancellationToken).ConfigureAwait(false))
                    {
                        var acquired = false;
                        try
                        {
                            await limiter.WaitAsync(cancellationToken).ConfigureAwait(false);
                            acquired = true;

                            // Missing, oversized, likely binary or unreadable files are counted
                            // but not read.
                            if (!ShouldSearchFile(filePath, options.MaxFileSizeBytes))
                            {
                                RecordFileScanned();
                                continue;
                            }

                            // SearchFileContent is lazy, so the file opens on the first step and
                            // closes when this loop ends or throws, and matches go out while the
                            // file is still being read.
                            foreach (var result in SearchFileContent(filePath, root, options, regex, comparison))
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                PublishMatch(result);
                            }

                            RecordFileScanned();
                        }
                        catch (OperationCanceledException)
                        {
                            // Rethrown so this consumer stops and WhenAll records the
                            // cancellation; the catch below instead counts a failed file, for
                            // example one that can't be opened, and moves on.
                            throw;
                        }
                        catch
                        {
                            RecordFileScanned();
                        }
                        finally
                        {
                            // Released only if WaitAsync succeeded, so a wait cancelled before
                            // acquiring adds no extra slot.
                            if (acquired)
                            {
                                try
                                {
                                    // An ObjectDisposedException is swallowed so releasing can't
                                    // replace the consumer's own outcome.
                                    limiter.Release();
                                }
                                catch (ObjectDisposedException)
                                {
                                }
                            }
                        }
                    }
                }, cancellationToken))
                .ToArray();

        var wasCancelled = false;
        try
        {
            if (consumers.Length > 0)
            {
                // The producer is awaited with the consumers so its cancellation surfaces here
                // too.
                await Task.WhenAll(consumers.Append(producerTask)).ConfigureAwait(false);
            }
            else
            {
                await producerTask.ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
            // Any cancellation, whether from a task or the token, becomes a cancelled summary. The
            // channel is completed again in case the producer never ran.
            wasCancelled = true;
            channel.Writer.TryComplete();
        }

        // Covers everything from validation to the last task finishing, in whole milliseconds.
        var elapsed = TimeSpan.FromMilliseconds(Environment.TickCount64 - started);
        var summary = new SearchSummary
        {
            Statistics = CreateStatistics(),
            Elapsed = elapsed,
            WasCancelled = wasCancelled
        };

        // The summary is built first, and this final report sends the same counts with IsComplete
        // set.
        ReportProgress(isComplete: true, force: true);

        return summary;
    }

    /// <summary>
    /// Yields folder and file paths under the root depth-first with an explicit stack, so deep
    /// trees can't overflow the call stack. For each folder popped, it yields its accepted
    /// subfolders first, pushing each one, then its files, so the last subfolder listed is walked
    /// next. Without subfolders, no folder is yielded and only the root's files come out.
    /// </summary>
    private static IEnumerable<string> WalkPaths(string rootFolder, bool includeSubfolders, FileFilterSettings fileFilter)
    {
        var pending = new Stack<string>();
        pending.Push(rootFolder);
        // Reparse points such as symbolic links and junctions are skipped, which keeps the walk
        // from looping through links. System items are skipped too, and inaccessible entries are
        // passed over.
        var directoryOptions = new EnumerationOptions
        {
            IgnoreInaccessible = true,
            AttributesToSkip = FileAttributes.System | FileAttributes.ReparsePoint
        };

        while (pending.Count > 0)
        {
            var currentDir = pending.Pop();
            IEnumerable<string> subdirectories;
            // A folder that can't be listed yields no subfolders, but its files are still tried.
            try
            {
                subdirectories = Directory.EnumerateDirectories(currentDir, "*", directoryOptions);
            }
            catch
            {
                subdirectories = Array.Empty<string>();
            }

            foreach (var dir in subdirectories)
            {
                if (!includeSubfolders || fileFilter.ShouldSkipDirectory(dir))
                {
                    continue;
                }

                yield return dir;
                pending.Push(dir);
            }

            IEnumerable<string> files;
            try
            {
                files = Directory.EnumerateFiles(currentDir, "*", directoryOptions);
            }
            catch
            {
                // If files can't be listed, the folder is abandoned; its subfolders are already on
                // the stack.
                continue;
            }

            foreach (var file in files)
            {
                yield return file;
            }

            if (!includeSubfolders)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Builds a result for a name match; LineNumber 0 marks it as not tied to a line, and the
    /// preview text goes in LineText.
    /// </summary>
    private static SearchResult CreateNameResult(
        string fullPath,
        string rootFolder,
        string preview,
        bool isDirectory,
        SearchMatchKind matchKind)
    {
        return new SearchResult
        {
            FilePath = fullPath,
            DisplayPath = GetDisplayPath(fullPath, rootFolder),
            LineNumber = 0,
            LineText = preview,
            IsDirectory = isDirectory,
            MatchKind = matchKind
        };
    }

    /// <summary>
    /// Returns false for missing files, files over the size cap, likely binary files and any error
    /// while checking. With the default 5 MiB cap, a file of exactly 5,242,880 bytes is searched
    /// and one byte more is skipped.
    /// </summary>
    private static bool ShouldSearchFile(string filePath, long maxFileSizeBytes)
    {
        try
        {
            var info = new FileInfo(filePath);
            if (!info.Exists || info.Length > maxFileSizeBytes)
            {
                return false;
            }

            return !TextFileRules.IsLikelyBinary(filePath);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Reads the file line by line and yields one result per matching line, numbered from 1, so
    /// several hits on one line still give a single result. FileShare.ReadWrite lets it open files
    /// other programs are writing, and decoding is UTF-8 unless a byte order mark names another
    /// encoding.
    /// </summary>
    private static IEnumerable<SearchResult> SearchFileContent(
        string filePath,
        string rootFolder,
        SearchOptions options,
        Regex? regex,
        StringComparison comparison)
    {
        using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
        var displayPath = GetDisplayPath(filePath, rootFolder);

        var lineNumber = 0;
        string? line;
        while ((line = reader.ReadLine()) is not null)
        {
            lineNumber++;

            if (!SearchMatcher.IsMatch(line, options, regex, comparison))
            {
                continue;
            }

            yield return new SearchResult
            {
                FilePath = filePath,
                DisplayPath = displayPath,
                LineNumber = lineNumber,
                LineText = TrimPreview(line),
                IsDirectory = false,
                MatchKind = SearchMatchKind.Content
            };
        }
    }

    /// <summary>
    /// Strips the root prefix, compared without case: root C:\Data and file C:\Data\sub\a.txt give
    /// sub\a.txt. The root itself lacks the trailing separator, so it and paths outside the root
    /// come back whole.
    /// </summary>
    private static string GetDisplayPath(string fullPath, string rootFolder)
    {
        var normalizedPath = Path.GetFullPath(fullPath);
        var rootPrefix = Path.GetFullPath(rootFolder);
        if (!rootPrefix.EndsWith(Path.DirectorySeparatorChar))
        {
            rootPrefix += Path.DirectorySeparatorChar;
        }

        return normalizedPath.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase)
            ? normalizedPath[rootPrefix.Length..]
            : normalizedPath;
    }

    /// <summary>
    /// Trims surrounding whitespace and keeps at most 200 characters: a 250-character line becomes
    /// its first 200 plus an ellipsis.
    /// </summary>
    private static string TrimPreview(string line)
    {
        var trimmed = line.Trim();
        return trimmed.Length > MaxPreviewLength
            ? trimmed[..MaxPreviewLength] + "…"
            : trimmed;
    }
}

/// <summary>
/// net48 has no Environment.TickCount64; this gives the same monotonic milliseconds from the
/// high-resolution timer.
/// </summary>
internal static class EnvironmentExtensions
{
    extension(Environment)
    {
        // Converts Stopwatch ticks to milliseconds: at a frequency of 10,000,000 ticks per second,
        // a timestamp of 25,000,000 gives 2,500.
        public static long TickCount64 => System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;
    }
}
