/*
 * Runs the main search window: loading restores saved settings, repairs extension lists that
 * overlap and restores window layout. Starting a search checks the inputs, builds SearchOptions
 * and awaits _searchEngine.SearchAsync, while a Progress callback adds result rows on the UI
 * thread. Selecting a row starts a cancellable background preview load; a request id discards any
 * load that a newer selection has replaced. Closing sets _isClosing first, so late callbacks do
 * nothing, then cancels work, waits briefly for the search and saves both settings files.
 * _searchCts, _searchTask and _lastSearchOptions are shared by the search, stop, clear and preview
 * paths.
 */
using System.ComponentModel;
using System.Drawing;
using Timer = System.Windows.Forms.Timer;
using WindowsFileSearch.Core.SearchEngine;
using WindowsFileSearch.UI.Preview;
using WindowsFileSearch.UI.Settings;
using WindowsFileSearch.UI.Shell;

namespace WindowsFileSearch.UI;

public partial class MainForm : Form
{
    private readonly FileSearchEngine _searchEngine = new();
    private AppSettings _settings = new();
    private UiSettings _uiSettings = new();
    /// <summary>
    /// Created for each search and cancelled by the Stop button, Escape or a declined match-limit
    /// prompt; DisposeSearchCancellation nulls it before disposing it.
    /// </summary>
    private CancellationTokenSource? _searchCts;
    /// <summary>
    /// Non-null only while BtnSearch_Click is awaiting the engine; ClearResults and
    /// WaitForSearchToEnd use it to tell whether a search is still running.
    /// </summary>
    private Task<SearchSummary>? _searchTask;
    /// <summary>
    /// Options of the latest search, reused when rendering previews; it stays null until the first
    /// search, so previews are skipped before then.
    /// </summary>
    private SearchOptions? _lastSearchOptions;
    /// <summary>
    /// Created on first use by ScheduleSaveUiSettings and restarted on each resize or splitter
    /// move, so the UI settings are written once after the user stops.
    /// </summary>
    private Timer? _saveUiTimer;
    private CancellationTokenSource? _previewCts;
    /// <summary>
    /// Incremented for every preview request; a finished load whose id no longer matches this value
    /// is dropped.
    /// </summary>
    private int _previewRequestId;
    /// <summary>
    /// Volatile because LoadPreviewAsync reads it after ConfigureAwait(false), which may be on a
    /// thread-pool thread.
    /// </summary>
    private volatile bool _isClosing;

    public MainForm()
    {
        // The designer controls must exist before ApplyTheme and ConfigureGrid style them.
        InitializeComponent();
        ApplyTheme();
        ConfigureGrid();
        // KeyPreview lets MainForm_KeyDown see Escape whichever control has focus.
        KeyPreview = true;
        KeyDown += MainForm_KeyDown;
        Load += MainForm_Load;
        FormClosing += MainForm_FormClosing;
        ResizeEnd += (_, _) => ScheduleSaveUiSettings();
        splitMain.SplitterMoved += (_, _) => ScheduleSaveUiSettings();
        Shown += MainForm_Shown;
        AcceptButton = btnSearch;
        txtSearch.KeyDown += TxtSearch_KeyDown;
    }

    private void MainForm_Shown(object? sender, EventArgs e)
    {
        // The search box takes focus with its restored text selected, so typing replaces the
        // previous query.
        txtSearch.Focus();
        txtSearch.SelectAll();
    }

    private void TxtSearch_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter only starts a search while btnSearch is enabled, which UpdateMenuState turns off
        // during a search.
        if (e.KeyCode == Keys.Enter && btnSearch.Enabled)
        {
            BtnSearch_Click(btnSearch, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
        }
    }

    private void ApplyTheme()
    {
        BackColor = UiTheme.Background;

        UiTheme.StyleMenu(menuStrip);

        UiTheme.StyleContainer(pnlTop);
        UiTheme.StyleContainer(flowOptions);
        UiTheme.StyleContainer(flowSearchBy);
        // Padding is set again after the container is styled, so this value holds whatever the
        // style call set.
        pnlTop.Padding = new Padding(24, 18, 24, 16);
        // Each repaint of the top panel draws its edge through UiTheme; the status panel below
        // passes edgeOnBottom: true instead.
        pnlTop.Paint += (_, e) => UiTheme.PaintEdge(pnlTop, e, edgeOnBottom: false);

        UiTheme.StyleSectionLabel(lblFolder);
        UiTheme.StyleSectionLabel(lblSearch);
        UiTheme.StyleSectionLabel(lblSearchBy);

        UiTheme.StyleTextBox(txtFolder);
        UiTheme.StyleTextBox(txtSearch);

        UiTheme.StylePrimaryButton(btnSearch);
        UiTheme.StyleSecondaryButton(btnBrowse);
        UiTheme.StyleSecondaryButton(btnStop);

        foreach (var chk in new[]
                 {
                     chkSubfolders, chkCaseSensitive, chkRegex, chkExactWord,
                     chkSearchContent, chkSearchFileName, chkSearchFolderName
                 })
        {
            UiTheme.StyleCheckBox(chk);
        }

        splitMain.BackColor = UiTheme.Background;
        UiTheme.StylePreview(rtbPreview);

        UiTheme.StyleContainer(pnlStatus);
        // These values replace the padding and minimum size the designer gave the status panel.
        pnlStatus.Padding = new Padding(14, 6, 14, 6);
        pnlStatus.MinimumSize = new Size(0, 40);
        pnlStatus.Paint += (_, e) => UiTheme.PaintEdge(pnlStatus, e, edgeOnBottom: true);

        lblStatus.ForeColor = UiTheme.TextMuted;
        lblStatus.Font = new Font("Segoe UI", 9.25F);
        lblStatus.Padding = new Padding(0, 2, 8, 2);
        lblStatus.AutoEllipsis = false;
        lblStatus.UseCompatibleTextRendering = true;
    }

    private void ConfigureGrid()
    {
        UiTheme.StyleGrid(dgvResults);
    }

    private void MainForm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Only acts during a search, because btnStop is enabled only then; the key is then
        // suppressed.
        if (e.KeyCode == Keys.Escape && btnStop.Enabled)
        {
            BtnStop_Click(btnStop, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
        }
    }

    private void MainForm_Load(object? sender, EventArgs e)
    {
        // The order matters: lists are ensured first, overlapping extensions are repaired and
        // saved at once, and only then is the result checked as valid and shown in the controls.
        _settings = AppSettingsStore.Load();
        FileFilterSettingsMapper.EnsureLists(_settings);
        var repaired = FileFilterSettingsMapper.RepairOverlappingExtensions(_settings);
        // A repair is saved and reported immediately, so the user learns which Allowed entries
        // were removed.
        if (repaired.Count > 0)
        {
            AppSettingsStore.Save(_settings);
            MessageBox.Show(
                this,
                "These extensions were in both Allowed and Excluded and were removed from Allowed " +
                "(Excluded wins): " + string.Join(", ", repaired),
                Text,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        FileFilterSettingsMapper.EnsureValidSettings(_settings);
        _uiSettings = UiSettingsStore.Load();
        ApplySettings(_settings);
        ApplyUiSettings(_uiSettings);
        SetPreviewPlaceholder();
        ResetStatusIdle();
        UpdateMenuState(searching: false);
    }

    private void SetPreviewPlaceholder()
    {
        // Also called from ClearResults and BeginSearch; a disposed form is left alone.
        if (IsDisposed)
        {
            return;
        }

        rtbPreview.BackColor = UiTheme.Surface;
        rtbPreview.ForeColor = UiTheme.TextMuted;
        rtbPreview.Text =
            "Select a result row to preview the matching line (search term shown in bold).";
    }

    private void MainForm_FormClosing(object? sender, FormClosingEventArgs e)
    {
        // Set first, so progress reports, timer ticks, preview loads and the search continuation
        // all turn into no-ops during shutdown.
        _isClosing = true;
        _saveUiTimer?.Stop();
        _saveUiTimer?.Dispose();
        _saveUiTimer = null;
        // Cancels any running search before waiting for it, so the wait is usually short.
        DisposeSearchCancellation();
        CancelPreviewLoad();
        WaitForSearchToEnd();
        // Settings are captured from the controls, which must not be disposed yet.
        if (!IsDisposed)
        {
            SaveSettings();
            SaveUiSettings();
        }
    }

    private void WaitForSearchToEnd()
    {
        // Nothing to wait for when no search ran or it has already finished.
        if (_searchTask == null || _searchTask.IsCompleted)
        {
            return;
        }

        try
        {
            // Blocks the UI thread for at most two seconds; a faulted or cancelled task makes Wait
            // throw, which the catch below discards.
            _searchTask.Wait(TimeSpan.FromSeconds(2));
        }
        catch
        {
            // Ignore shutdown races if search completes while we wait.
        }
    }

    private void ApplySettings(AppSettings settings)
    {
        txtFolder.Text = settings.LastFolder;
        txtSearch.Text = settings.LastSearchText;
        chkSubfolders.Checked = settings.IncludeSubfolders;
        chkCaseSensitive.Checked = settings.CaseSensitive;
        chkRegex.Checked = settings.UseRegex;
        chkExactWord.Checked = settings.ExactWord;
        chkSearchContent.Checked = settings.SearchByContent;
        chkSearchFileName.Checked = settings.SearchByFileName;
        chkSearchFolderName.Checked = settings.SearchByFolderName;
        // With all three search-by options off a search would be refused, so Content is turned on
        // as the fallback.
        if (!settings.SearchByContent && !settings.SearchByFileName && !settings.SearchByFolderName)
        {
            chkSearchContent.Checked = true;
        }
    }

    private void ApplyUiSettings(UiSettings ui)
    {
        // Width and height never go below MinimumSize, e.g. a stored width of 600 becomes 905.
        var width = Math.Max(MinimumSize.Width, ui.WindowWidth);
        var height = Math.Max(MinimumSize.Height, ui.WindowHeight);
        ClientSize = new Size(width, height);

        // A stored position is only used when both coordinates are non-negative; otherwise the
        // designer's CenterScreen start stays.
        if (ui.WindowX >= 0 && ui.WindowY >= 0)
        {
            StartPosition = FormStartPosition.Manual;
            Location = new Point(ui.WindowX, ui.WindowY);
        }

        // An unparsable state string leaves the current WindowState unchanged.
        if (Enum.TryParse<FormWindowState>(ui.WindowState, out var state))
        {
            WindowState = state;
        }

        // Example with height 908: the maximum is 708, so a stored 377 stays and a stored 50
        // becomes 120; the 200 floor keeps the maximum above 120, so Math.Clamp always gets a
        // valid range.
        var splitterMax = Math.Max(200, height - 200);
        var splitter = Math.Clamp(ui.SplitterDistance, 120, splitterMax);
        splitMain.SplitterDistance = splitter;
    }

    /// <summary>
    /// Builds a new settings object from the controls; the folder is trimmed but the query is kept
    /// as typed, and the extension lists are copied with ToList, so the result does not share list
    /// objects with the old _settings.
    /// </summary>
    private AppSettings CaptureSettings() =>
        new()
        {
            LastFolder = txtFolder.Text.Trim(),
            LastSearchText = txtSearch.Text,
            IncludeSubfolders = chkSubfolders.Checked,
            CaseSensitive = chkCaseSensitive.Checked,
            UseRegex = chkRegex.Checked,
            ExactWord = chkExactWord.Checked,
            SearchByContent = chkSearchContent.Checked,
            SearchByFileName = chkSearchFileName.Checked,
            SearchByFolderName = chkSearchFolderName.Checked,
            AllowedExtensions = _settings.AllowedExtensions.ToList(),
            ExcludedExtensions = _settings.ExcludedExtensions.ToList(),
            ExcludedDirectoryNames = _settings.ExcludedDirectoryNames.ToList(),
        };

    private void ShowOptionsDialog()
    {
        using var dialog = new SettingsForm(_settings);
        // Settings change only when the dialog returns OK, reports Committed and supplies
        // settings; any other outcome keeps the current ones.
        if (dialog.ShowDialog(this) != DialogResult.OK || !dialog.Committed || dialog.ResultSettings == null)
        {
            return;
        }

        _settings = dialog.ResultSettings;
        FileFilterSettingsMapper.EnsureValidSettings(_settings);
        AppSettingsStore.Save(_settings);
    }

    private UiSettings CaptureUiSettings()
    {
        // Bounds describes the maximised or minimised window, so RestoreBounds supplies the normal
        // position and size in those states.
        var bounds = WindowState == FormWindowState.Normal
            ? Bounds
            : RestoreBounds;
        // RestoreBounds includes the frame, which is taken off to store the normal client size.
        var clientSize = WindowState == FormWindowState.Normal
            ? ClientSize
            : bounds.Size - SizeFromClientSize(Size.Empty);

        return new UiSettings
        {
            WindowWidth = clientSize.Width,
            WindowHeight = clientSize.Height,
            WindowX = bounds.X,
            WindowY = bounds.Y,
            // A minimised window is stored as normal, so the next start is not minimised.
            WindowState = (WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState).ToString(),
            SplitterDistance = splitMain.SplitterDistance,
        };
    }

    private void SaveSettings()
    {
        // _settings is replaced before validation, so even settings that fail to save are used by
        // the next search.
        _settings = CaptureSettings();
        FileFilterSettingsMapper.EnsureLists(_settings);
        // An invalid capture is repaired once by removing overlapping extensions; if it is still
        // invalid, nothing is written.
        if (!FileFilterSettingsMapper.TryValidate(_settings, out _, out _))
        {
            FileFilterSettingsMapper.RepairOverlappingExtensions(_settings);
            if (!FileFilterSettingsMapper.TryValidate(_settings, out _, out _))
            {
                return;
            }
        }

        FileFilterSettingsMapper.EnsureValidSettings(_settings);
        AppSettingsStore.Save(_settings);
    }

    private void SaveUiSettings()
    {
        _uiSettings = CaptureUiSettings();
        UiSettingsStore.Save(_uiSettings);
    }

    private void ScheduleSaveUiSettings()
    {
        // No new save is scheduled once the form is closing, as FormClosing saves directly.
        if (_isClosing)
        {
            return;
        }

        _saveUiTimer ??= new Timer { Interval = 400 };
        // Removing before adding keeps exactly one Tick handler however often this runs.
        _saveUiTimer.Tick -= SaveUiTimer_Tick;
        _saveUiTimer.Tick += SaveUiTimer_Tick;
        // Stop then Start restarts the 400 ms interval, e.g. three resizes 100 ms apart lead to
        // one save 400 ms after the last.
        _saveUiTimer.Stop();
        _saveUiTimer.Start();
    }

    private void SaveUiTimer_Tick(object? sender, EventArgs e)
    {
        // Stopped first, so each scheduling produces a single save.
        _saveUiTimer?.Stop();
        if (!_isClosing)
        {
            SaveUiSettings();
        }
    }

    private void BtnBrowse_Click(object? sender, EventArgs e)
    {
        // The dialog opens at the current folder text, or at the user profile when that text is
        // blank.
        using var dialog = new FolderBrowserDialog
        {
            Description = "Select folder to search",
            SelectedPath = string.IsNullOrWhiteSpace(txtFolder.Text)
                ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)
                : txtFolder.Text,
        };

        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            txtFolder.Text = dialog.SelectedPath;
        }
    }

    /// <summary>
    /// Checks run in order: existing folder, non-blank query, at least one search-by option, a
    /// pattern that compiles, then valid extension lists; the grid is only cleared once all of them
    /// pass.
    /// </summary>
    private async void BtnSearch_Click(object? sender, EventArgs e)
    {
        var folder = txtFolder.Text.Trim();
        var query = txtSearch.Text;

        if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
        {
            MessageBox.Show(this, "Please select a valid folder.", Text, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            return;
        }

        if (string.IsNullOrWhiteSpace(query))
        {
            MessageBox.Show(this, "Enter text to search for.", Text, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            return;
        }

        if (!chkSearchContent.Checked && !chkSearchFileName.Checked && !chkSearchFolderName.Checked)
        {
            MessageBox.Show(this, "Select at least one: Content, File name, or Folder name.", Text,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            return;
        }

        if (chkRegex.Checked)
        {
            try
            {
                // The regex is built only to test the pattern with the chosen case option and is
                // then discarded; a bad pattern is reported before any results are cleared.
                _ = new System.Text.RegularExpressions.Regex(
                    query,
                    chkCaseSensitive.Checked
                        ? System.Text.RegularExpressions.RegexOptions.None
                        : System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Invalid regex: " + ex.Message, Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
        }
        else if (SearchMatcher.UsesWildcard(query))
        {
            try
            {
                // Wildcard queries are checked by compiling the pattern SearchMatcher converts
                // them to.
                _ = new System.Text.RegularExpressions.Regex(
                    SearchMatcher.WildcardToRegexPattern(query),
                    chkCaseSensitive.Checked
                        ? System.Text.RegularExpressions.RegexOptions.None
                        : System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Invalid wildcard pattern: " + ex.Message, Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
        }

        if (!FileFilterSettingsMapper.TryValidate(_settings, out var message, out var invalidExtensions))
        {
            MessageBox.Show(
                this,
                FileFilterValidator.FormatError(message, invalidExtensions) + Environment.NewLine +
                Environment.NewLine + "Open File → Options to fix the extension lists.",
                Text,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            return;
        }

        var filter = FileFilterSettingsMapper.ToFilterSettings(_settings);
        FileFilterSettingsMapper.EnsureValidSettings(_settings);

        BeginSearch();

        var options = new SearchOptions
        {
            RootFolder = folder,
            Query = query,
            IncludeSubfolders = chkSubfolders.Checked,
            CaseSensitive = chkCaseSensitive.Checked,
            UseRegex = chkRegex.Checked,
            ExactWord = chkExactWord.Checked,
            SearchByContent = chkSearchContent.Checked,
            SearchByFileName = chkSearchFileName.Checked,
            SearchByFolderName = chkSearchFolderName.Checked,
            FileFilter = filter,
            ConfirmContinuePastThreshold = PromptContinuePastMatchLimit,
        };
        _lastSearchOptions = options;

        _searchCts = new CancellationTokenSource();
        // Progress<T> is created on the UI thread, so each report's OnSearchProgress call is
        // posted back to that thread and may touch the grid.
        var progress = new Progress<SearchProgressReport>(OnSearchProgress);

        try
        {
            _searchTask = _searchEngine.SearchAsync(options, progress, _searchCts.Token);
            // ConfigureAwait(true) keeps the rest of this method on the UI thread, which the
            // control updates below need.
            var summary = await _searchTask.ConfigureAwait(true);
            // A search that ended before the await leaves its progress reports queued on this
            // thread; yielding once lets them add their rows before the final status is shown.
            await Task.Yield();
            if (!_isClosing && !IsDisposed)
            {
                UpdateStatus(
                    summary.Statistics,
                    isComplete: true,
                    elapsed: summary.Elapsed,
                    wasCancelled: summary.WasCancelled);
                SearchCompletionEffects.PlayComplete(this, lblStatus, pnlStatus, summary.WasCancelled);
                SelectFirstResultIfNoneSelected();
                // Saving after a finished search stores the folder and query that were just used.
                SaveSettings();
            }
        }
        catch (OperationCanceledException)
        {
            // Reached when the engine throws on cancellation rather than returning a summary with
            // WasCancelled set.
            if (!_isClosing && !IsDisposed)
            {
                lblStatus.Text = "Stopped.";
                HideSearchProgress();
            }
        }
        catch (Exception ex) when (!_isClosing && !IsDisposed)
        {
            MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ResetStatusIdle();
        }
        finally
        {
            // Cleared before EndSearch, so ClearResults and WaitForSearchToEnd no longer see a
            // running search.
            _searchTask = null;
            if (!_isClosing && !IsDisposed)
            {
                // The token source is not disposed here; the next BeginSearch disposes it.
                EndSearch();
            }
            else
            {
                // FormClosing may stop before the background task finishes.
                DisposeSearchCancellation();
            }
        }
    }

    private void CancelPreviewLoad()
    {
        _previewCts?.Cancel();
        _previewCts?.Dispose();
        _previewCts = null;
    }

    private void OnSearchProgress(SearchProgressReport report)
    {
        // Reports posted before closing can still arrive afterwards, so they are ignored once the
        // form is going away.
        if (_isClosing || IsDisposed)
        {
            return;
        }

        try
        {
            if (report.Result != null)
            {
                AddResultRow(report.Result);
            }

            if (report.IsComplete)
            {
                UpdateStatus(report.Statistics, isComplete: true);
            }
            else if (report.Result != null || report.Statistics.FilesScanned % 50 == 0)
            {
                UpdateStatus(report.Statistics, isComplete: false);
            }
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private bool PromptContinuePastMatchLimit(int matchCount)
    {
        // When called from a background thread, Invoke blocks that thread until the user answers
        // on the UI thread.
        if (InvokeRequired)
        {
            return (bool)Invoke(() => PromptContinuePastMatchLimit(matchCount));
        }

        var result = MessageBox.Show(
            this,
            $"More than {matchCount} matches were found." +
            Environment.NewLine +
            Environment.NewLine +
            "Do you want to continue searching?",
            Text,
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question);

        if (result != DialogResult.Yes)
        {
            // Declining cancels the search token as well as returning false.
            _searchCts?.Cancel();
        }

        return result == DialogResult.Yes;
    }

    private void BtnStop_Click(object? sender, EventArgs e)
    {
        _searchCts?.Cancel();
        // Disabled at once, so a repeated click or Escape does nothing; EndSearch enables the
        // search controls again when the search ends.
        btnStop.Enabled = false;
        if (!_isClosing)
        {
            lblStatus.Text = "Stopping…";
        }
    }

    private void DgvResults_SelectionChanged(object? sender, EventArgs e)
    {
        UpdatePreviewFromSelection();
    }

    private void DgvResults_CellClick(object? sender, DataGridViewCellEventArgs e)
    {
        // A click on the header row gives a row index of -1 and is ignored.
        if (e.RowIndex < 0)
        {
            return;
        }

        // Also reloads the preview for a click that leaves the selection unchanged, when
        // SelectionChanged does not fire.
        UpdatePreviewFromSelection();
    }

    private void UpdatePreviewFromSelection()
    {
        // The preview renderer needs the search options, so nothing happens before the first
        // search.
        if (_isClosing || IsDisposed || _lastSearchOptions == null)
        {
            return;
        }

        var result = GetSelectedResult();
        if (result == null)
        {
            return;
        }

        QueuePreviewUpdate(result, _lastSearchOptions);
    }

    private void QueuePreviewUpdate(SearchResult result, SearchOptions options)
    {
        // The previous load is cancelled and its source disposed before the new request gets its
        // token and id.
        _previewCts?.Cancel();
        _previewCts?.Dispose();
        _previewCts = new CancellationTokenSource();
        var token = _previewCts.Token;
        var requestId = Interlocked.Increment(ref _previewRequestId);

        // Not awaited; LoadPreviewAsync catches its own errors, and stale results are dropped by
        // the id check.
        _ = LoadPreviewAsync(requestId, result, options, token);
    }

    private async Task LoadPreviewAsync(
        int requestId,
        SearchResult result,
        SearchOptions options,
        CancellationToken token)
    {
        LinePreviewData? data;
        try
        {
            // The file is read on a thread-pool thread; the token only prevents a load that has
            // not yet started, so a running Load finishes and is filtered out below.
            data = await Task.Run(
                    () => LinePreviewLoader.Load(result),
                    token)
                .ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return;
        }
        catch
        {
            // Any read error turns into null, which ApplyPreview shows as "Could not read file."
            data = null;
        }

        // Checked here, possibly off the UI thread, to skip posting work for a stale or abandoned
        // request.
        if (token.IsCancellationRequested
            || requestId != _previewRequestId
            || _isClosing
            || IsDisposed)
        {
            return;
        }

        void ApplyPreview()
        {
            // Checked again on the UI thread, because a newer selection may arrive between
            // BeginInvoke posting this and it running.
            if (token.IsCancellationRequested
                || requestId != _previewRequestId
                || _isClosing
                || IsDisposed)
            {
                return;
            }

            if (data == null)
            {
                rtbPreview.BackColor = SystemColors.Window;
                rtbPreview.ForeColor = SystemColors.WindowText;
                rtbPreview.Text = "Could not read file.";
                return;
            }

            RtfPreviewBuilder.Render(rtbPreview, data, options);
        }

        // After ConfigureAwait(false) this may run on any thread, so the update is posted to the
        // UI thread when needed.
        if (InvokeRequired)
        {
            BeginInvoke(ApplyPreview);
        }
        else
        {
            ApplyPreview();
        }
    }

    private SearchResult? GetSelectedResult()
    {
        if (dgvResults.SelectedRows.Count == 0)
        {
            return null;
        }

        // Null when the row has no SearchResult Tag yet, as happens while AddResultRow is still
        // adding it.
        return dgvResults.SelectedRows[0].Tag as SearchResult;
    }

    private void CmsResults_Opening(object? sender, CancelEventArgs e)
    {
        var result = GetSelectedResult();
        // Notepad is offered only for a selected result that is not a directory and whose file
        // still exists; the other two items need only a selection.
        var canEdit = result is { IsDirectory: false } && File.Exists(result.FilePath);
        cmsEditNotepad.Enabled = canEdit;
        cmsOpenLocation.Enabled = result != null;
        cmsCopyPath.Enabled = result != null;
    }

    private void UpdateMenuState(bool searching)
    {
        // Start and stop are always in opposite states.
        menuSearchStart.Enabled = !searching;
        menuSearchStop.Enabled = searching;
        btnSearch.Enabled = !searching;
        btnStop.Enabled = searching;
    }

    private void MenuFileOpenSearchFolder_Click(object? sender, EventArgs e) => OpenSearchFolder();
    private void MenuFileOptions_Click(object? sender, EventArgs e) => ShowOptionsDialog();
    private void MenuFileOpenAppFolder_Click(object? sender, EventArgs e) => OpenAppFolder();
    private void MenuFileOpenSettingsFolder_Click(object? sender, EventArgs e) => OpenSettingsFolder();
    private void MenuFileExit_Click(object? sender, EventArgs e) => Close();
    /// <summary>
    /// The menu item and its F5 shortcut run the same handler as the Search button.
    /// </summary>
    private void MenuSearchStart_Click(object? sender, EventArgs e) => BtnSearch_Click(btnSearch, EventArgs.Empty);
    private void MenuSearchClear_Click(object? sender, EventArgs e) => ClearResults();
    private void MenuEditOpenInExplorer_Click(object? sender, EventArgs e) => OpenSelectedInExplorer();
    private void MenuEditCopyPath_Click(object? sender, EventArgs e) => CopySelectedPath();
    private void MenuEditEditNotepad_Click(object? sender, EventArgs e) => EditSelectedWithNotepad();
    private void MenuEditCopyPreview_Click(object? sender, EventArgs e) => CopyPreviewText();
    private void MenuHelpHowItWorks_Click(object? sender, EventArgs e) => ShowHowItWorksDialog();

    private void MenuHelpSupport_Click(object? sender, EventArgs e) =>
        AppSupport.OpenBuyMeACoffee(this);
    private void MenuHelpAbout_Click(object? sender, EventArgs e) => ShowAboutDialog();

    private void ShowHowItWorksDialog()
    {
        using var dialog = new HowItWorksForm();
        dialog.ShowDialog(this);
    }

    private void ShowAboutDialog()
    {
        using var dialog = new AboutForm();
        dialog.ShowDialog(this);
    }

    private void OpenSearchFolder()
    {
        var folder = txtFolder.Text.Trim();
        // The same existence check as a search, so Explorer is never asked to open a missing
        // folder.
        if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
        {
            MessageBox.Show(
                this,
                "Search folder is not set or does not exist.",
                Text,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            return;
        }

        TryShellAction(() => ShellHelper.OpenFolder(folder));
    }

    private void OpenAppFolder()
    {
        TryShellAction(ShellHelper.OpenApplicationFolder);
    }

    private void OpenSettingsFolder()
    {
        TryShellAction(ShellHelper.OpenSettingsFolder);
    }

    private void OpenSelectedInExplorer()
    {
        var result = GetSelectedResult();
        if (result == null)
        {
            return;
        }

        TryShellAction(() => ShellHelper.OpenFolderAndSelect(result.FilePath));
    }

    private void CopySelectedPath()
    {
        var result = GetSelectedResult();
        if (result == null)
        {
            return;
        }

        TryShellAction(() => ShellHelper.CopyToClipboard(result.FilePath));
    }

    private void EditSelectedWithNotepad()
    {
        var result = GetSelectedResult();
        // Directories are skipped, matching the rule CmsResults_Opening applies to the context
        // menu.
        if (result == null || result.IsDirectory)
        {
            return;
        }

        TryShellAction(() => ShellHelper.EditWithNotepad(result.FilePath));
    }

    private void CopyPreviewText()
    {
        if (string.IsNullOrWhiteSpace(rtbPreview.Text))
        {
            return;
        }

        TryShellAction(() => ShellHelper.CopyToClipboard(rtbPreview.Text));
    }

    private void ClearResults()
    {
        // Refused while the search task runs, since its progress reports would keep adding rows to
        // the cleared grid.
        if (_searchTask is { IsCompleted: false })
        {
            MessageBox.Show(
                this,
                "Stop the search before clearing results.",
                Text,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            return;
        }

        dgvResults.Rows.Clear();
        SetPreviewPlaceholder();
        ResetStatusIdle();
    }

    /// <summary>
    /// Any exception from the shell call is shown in an error box instead of escaping the menu
    /// handler.
    /// </summary>
    private void TryShellAction(Action action)
    {
        try
        {
            action();
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void BeginSearch()
    {
        // Disposes the token source left over from the previous search before a new one is
        // created.
        DisposeSearchCancellation();
        dgvResults.Rows.Clear();
        SetPreviewPlaceholder();
        SetSearchControlsEnabled(false);
        ShowSearchProgress();
        lblStatus.Text = "Searching…";
    }

    private void DisposeSearchCancellation()
    {
        // The field is nulled before Cancel, so a Stop click during disposal sees no source.
        var cts = _searchCts;
        if (cts == null)
        {
            return;
        }

        _searchCts = null;
        try
        {
            cts.Cancel();
        }
        catch (ObjectDisposedException)
        {
            // Token source disposed after search already finished.
        }

        cts.Dispose();
    }

    private void EndSearch()
    {
        SetSearchControlsEnabled(true);
        HideSearchProgress();
    }

    private void SetSearchControlsEnabled(bool enabled)
    {
        // Disabled input means a search is running, hence the inverted flag.
        UpdateMenuState(searching: !enabled);
        btnBrowse.Enabled = enabled;
        txtFolder.Enabled = enabled;
        txtSearch.Enabled = enabled;
        chkSubfolders.Enabled = enabled;
        chkCaseSensitive.Enabled = enabled;
        chkRegex.Enabled = enabled;
        chkExactWord.Enabled = enabled;
        chkSearchContent.Enabled = enabled;
        chkSearchFileName.Enabled = enabled;
        chkSearchFolderName.Enabled = enabled;
    }

    private void AddResultRow(SearchResult result)
    {
        if (_isClosing || IsDisposed)
        {
            return;
        }

        // Non-positive line numbers show as an empty Line cell.
        var lineText = result.LineNumber > 0 ? result.LineNumber.ToString() : "";
        var index = dgvResults.Rows.Add(result.DisplayPath, lineText, result.LineText);
        dgvResults.Rows[index].Tag = result;
        // The grid may select a new first row inside Rows.Add, before its Tag is set, so that
        // selection loaded no preview.
        if (dgvResults.Rows[index].Selected)
        {
            UpdatePreviewFromSelection();
        }
    }

    /// <summary>
    /// Runs after a search completes; rows already selected during the search are kept.
    /// </summary>
    private void SelectFirstResultIfNoneSelected()
    {
        if (dgvResults.Rows.Count == 0 || dgvResults.SelectedRows.Count > 0)
        {
            return;
        }

        var first = dgvResults.Rows[0];
        first.Selected = true;
        // Moving CurrentCell to the first row's File cell moves the grid's focus there, and the
        // selection change loads its preview.
        if (dgvResults.CurrentCell == null || dgvResults.CurrentCell.RowIndex != 0)
        {
            dgvResults.CurrentCell = first.Cells[colFile.Index];
        }
    }

    private void UpdateStatus(
        SearchStatistics stats,
        bool isComplete,
        TimeSpan? elapsed = null,
        bool wasCancelled = false)
    {
        // Also reached from progress reports, which can arrive while the form closes.
        if (_isClosing || IsDisposed)
        {
            return;
        }

        lblStatus.Text = FormatStatistics(stats, elapsed, wasCancelled);
        if (isComplete)
        {
            HideSearchProgress();
        }
    }

    /// <summary>
    /// Example in an English culture: 1234 files, 5 matches and 2.36 s, not cancelled, gives "Done
    /// · 1,234 files · 5 matches · 2.4s"; a progress update has no elapsed time and gives "1,234
    /// files · 5 matches"; a cancelled run is prefixed "Stopped".
    /// </summary>
    private static string FormatStatistics(
        SearchStatistics stats,
        TimeSpan? elapsed,
        bool wasCancelled)
    {
        var timePart = elapsed.HasValue ? $" · {elapsed.Value.TotalSeconds:F1}s" : "";
        var prefix = wasCancelled
            ? "Stopped"
            : elapsed.HasValue
                ? "Done"
                : "";
        var labelPrefix = prefix.Length > 0 ? prefix + " · " : "";

        return
            $"{labelPrefix}" +
            $"{stats.FilesScanned:N0} files · {stats.MatchCount:N0} matches" +
            $"{timePart}";
    }

    private void ResetStatusIdle()
    {
        // Hides the marquee as well as resetting the text, as used by clear, load and error paths.
        HideSearchProgress();
        lblStatus.Text = "Ready";
    }

    private void ShowSearchProgress()
    {
        if (IsDisposed)
        {
            return;
        }

        progressBar.Minimum = 0;
        progressBar.Maximum = 100;
        progressBar.Value = 0;
        // Marquee style animates without a Value, since the total amount of work is not known.
        progressBar.Style = ProgressBarStyle.Marquee;
        progressBar.MarqueeAnimationSpeed = 30;
        progressBar.Visible = true;
        // Refresh paints the bar right away, before the search starts.
        progressBar.Refresh();
    }

    private void HideSearchProgress()
    {
        if (IsDisposed)
        {
            return;
        }

        progressBar.Visible = false;
        // Returns the bar to the designer's Continuous style at zero, ready for the next
        // ShowSearchProgress.
        progressBar.Style = ProgressBarStyle.Continuous;
        progressBar.Value = 0;
    }
}
