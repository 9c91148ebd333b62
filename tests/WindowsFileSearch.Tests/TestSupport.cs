/*
 * These helpers are shared by the tests. CreateTree writes a throwaway folder under the temp path.
 * Options builds SearchOptions the way the form does, and Run drives FileSearchEngine
 * synchronously while collecting every reported result. Window tests go through OnUiThread, which
 * queues work to one background STA thread with a WinForms synchronization context; PumpUntil and
 * CloseMessageBoxes wait on and dismiss UI from that thread. Parallel runs are disabled for the
 * assembly, and tests share process-wide state such as that thread and the variable set by
 * UseTempSettings.
 */
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using WindowsFileSearch.Core.SearchEngine;
using WindowsFileSearch.UI.Settings;
using Timer = System.Windows.Forms.Timer;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsFileSearch.Tests;

/// <summary>
/// Temporary folders, searches built as MainForm.BtnSearch_Click builds them, and a message pump
/// for the window tests.
/// </summary>
internal static class TestSupport
{
    public static string CreateTree(params (string Path, string Content)[] files)
    {
        // The "N" format gives the GUID as digits without dashes, so each call gets a new folder.
        // Nothing here deletes it.
        var root = Path.Combine(Path.GetTempPath(), "wfs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        foreach (var (path, content) in files)
        {
            var full = Path.Combine(root, path);
            // This creates the parent folders of nested paths such as "sub/deeper/c.txt". With no
            // files, the empty root is returned.
            Directory.CreateDirectory(Path.GetDirectoryName(full)!);
            File.WriteAllText(full, content);
        }

        return root;
    }

    /// <summary>Points the application-data folder, and so the settings files, at a new folder.</summary>
    public static string UseTempSettings()
    {
        var dir = CreateTree();
        // On Unix, .NET resolves the application-data folder from XDG_CONFIG_HOME. The variable is
        // process-wide, so it affects every later test.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        return dir;
    }

    /// <summary>
    /// The defaults are content search only, subfolders on, case-insensitive plain text, and the
    /// filters of a fresh AppSettings.
    /// </summary>
    public static SearchOptions Options(
        string root,
        string query,
        bool content = true,
        bool fileName = false,
        bool folderName = false,
        bool subfolders = true,
        bool caseSensitive = false,
        bool regex = false,
        bool exactWord = false,
        AppSettings? settings = null,
        Func<int, bool>? confirm = null) => new()
    {
        RootFolder = root,
        Query = query,
        IncludeSubfolders = subfolders,
        CaseSensitive = caseSensitive,
        UseRegex = regex,
        ExactWord = exactWord,
        SearchByContent = content,
        SearchByFileName = fileName,
        SearchByFolderName = folderName,
        FileFilter = FileFilterSettingsMapper.ToFilterSettings(settings ?? new AppSettings()),
        ConfirmContinuePastThreshold = confirm,
    };

    public static (SearchSummary Summary, List<SearchResult> Results) Run(SearchOptions options, CancellationToken token = default)
    {
        var results = new List<SearchResult>();
        // Reports are handled on the reporting thread at once. Progress<T> would post them to a
        // synchronization context, so some could arrive after SearchAsync has finished. Progress
        // reports without a result are ignored.
        var progress = new SyncProgress(report =>
        {
            if (report.Result != null)
            {
                // The lock guards the list in case reports come from more than one thread.
                lock (results)
                {
                    results.Add(report.Result);
                }
            }
        });
        // This blocks the calling thread until the search ends. Cancellation shows up in the
        // summary rather than as an exception, as the cancel test expects.
        var summary = new FileSearchEngine().SearchAsync(options, progress, token).GetAwaiter().GetResult();
        return (summary, results.OrderBy(r => r.DisplayPath).ThenBy(r => r.LineNumber).ToList());
    }

    /// <summary>
    /// Find searches all nested controls. It throws if no control has the name or if the first
    /// match is not a T.
    /// </summary>
    public static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true)[0];

    /// <summary>
    /// The UI thread starts once, when the class is first used, and lives for the rest of the
    /// process.
    /// </summary>
    private static readonly BlockingCollection<Action> UiQueue = StartUiThread();

    /// <summary>
    /// Runs the body on the one thread that owns every window of the tests, as the program has one
    /// UI thread: Mono binds each window, and the WinForms context, to the thread that made it.
    /// </summary>
    public static void OnUiThread(Action body)
    {
        ExceptionDispatchInfo? error = null;
        using var done = new ManualResetEventSlim();
        // The caller blocks until the body has run, and any exception is rethrown on the caller
        // with its original stack. Calling this from the UI thread itself would wait forever,
        // because the queued action sits behind the running one.
        UiQueue.Add(() =>
        {
            try
            {
                body();
            }
            catch (Exception ex)
            {
                error = ExceptionDispatchInfo.Capture(ex);
            }
            finally
            {
                done.Set();
            }
        });
        done.Wait();
        error?.Throw();
    }

    private static BlockingCollection<Action> StartUiThread()
    {
        var queue = new BlockingCollection<Action>();
        var thread = new Thread(() =>
        {
            // The context is set before any action runs, so every window created in a body binds
            // to it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                action();
            }
        }) { IsBackground = true };
        // The apartment state must be set before Start.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return queue;
    }

    public static void PumpUntil(Func<bool> done, int timeoutMs = 15000)
    {
        var watch = Stopwatch.StartNew();
        while (!done())
        {
            if (watch.ElapsedMilliseconds > timeoutMs)
            {
                throw new TimeoutException("The window did not reach the expected state.");
            }

            // DoEvents handles messages for the calling thread only, so this must run on the UI
            // thread to advance its windows. The state is polled every 10 ms until the timeout.
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Closes every message box that opens while the returned timer runs, counting them; a closed
    /// box answers neither OK nor Yes.
    /// </summary>
    public static Timer CloseMessageBoxes(StrongBox<int> count)
    {
        // This is a WinForms timer, so it ticks only while its thread pumps messages, and the
        // caller has to stop and dispose it.
        var timer = new Timer { Interval = 50 };
        var closed = new HashSet<Form>();
        timer.Tick += (_, _) =>
        {
            // The list is copied first because closing a form changes OpenForms. The set counts a
            // box that needs several ticks to close only once.
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
            {
                if (closed.Add(form))
                {
                    count.Value++;
                }

                form.Close();
            }
        };
        timer.Start();
        return timer;
    }

    /// <summary>
    /// Report calls the handler directly, with no thread switch.
    /// </summary>
    private sealed class SyncProgress(Action<SearchProgressReport> handler) : IProgress<SearchProgressReport>
    {
        public void Report(SearchProgressReport value) => handler(value);
    }
}
