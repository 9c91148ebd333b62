/*
 * End-to-end tests of the main window on the UI thread. Each test points both settings stores at a
 * temporary folder and starts the form. It then drives the form through its named controls and
 * menu items. It checks rows, status text, message-box counts and the saved settings files. Open
 * message boxes are closed and counted by the TestSupport helper.
 */
using System.Runtime.CompilerServices;
using WindowsFileSearch.UI;
using WindowsFileSearch.UI.Settings;
using Xunit;
using static WindowsFileSearch.Tests.TestSupport;

namespace WindowsFileSearch.Tests;

/// <summary>The main window, started as Program starts it, with settings in a temporary folder.</summary>
public class MainFormTests : IDisposable
{
    /// <summary>
    /// Kept so Dispose can close the window the test started, even when an assertion failed.
    /// </summary>
    private MainForm? _form;

    /// <summary>Closed rather than only disposed, so no save timer outlives the test.</summary>
    public void Dispose() => OnUiThread(() => _form?.Close());

    private MainForm Start()
    {
        var form = _form = new MainForm();
        form.Show();
        Application.DoEvents();
        return form;
    }

    private static void Search(MainForm form, string folder, string text)
    {
        Find<TextBox>(form, "txtFolder").Text = folder;
        Find<TextBox>(form, "txtSearch").Text = text;
        Find<Button>(form, "btnSearch").PerformClick();
        // Pumps messages until the Search button is enabled, which these tests take as the end of
        // the search.
        PumpUntil(() => Find<Button>(form, "btnSearch").Enabled);
    }

    /// <summary>
    /// Looks only one level down, in the drop-downs of top-level menu items. Single throws if the
    /// name is missing or repeated.
    /// </summary>
    private static void ClickMenu(MainForm form, string name)
        => form.MainMenuStrip!.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>())
            .Single(i => i.Name == name).PerformClick();

    private static string Status(MainForm form) => Find<Label>(form, "lblStatus").Text;

    private static DataGridView Grid(MainForm form) => Find<DataGridView>(form, "dgvResults");

    [Fact]
    public void Start_RestoresSettingsAndWindow_AndRepairsOverlappingLists()
    {
        OnUiThread(() =>
        {
            UseTempSettings();
            // Allowed and Excluded both hold .log, so starting must repair the lists. One message
            // is shown, and the saved Allowed list keeps only .txt.
            AppSettingsStore.Save(new AppSettings
            {
                LastFolder = "/some/folder",
                LastSearchText = "needle",
                CaseSensitive = true,
                SearchByContent = false,
                SearchByFileName = true,
                AllowedExtensions = new() { ".txt", ".log" },
                ExcludedExtensions = new() { ".log" },
            });
            // Width and height come back as the client size, 1000 by 700.
            UiSettingsStore.Save(new UiSettings { WindowWidth = 1000, WindowHeight = 700, WindowX = 40, WindowY = 30 });
            var messages = new StrongBox<int>();
            using var closer = CloseMessageBoxes(messages);

            var form = Start();

            Assert.Equal("/some/folder", Find<TextBox>(form, "txtFolder").Text);
            Assert.Equal("needle", Find<TextBox>(form, "txtSearch").Text);
            Assert.True(Find<CheckBox>(form, "chkCaseSensitive").Checked);
            Assert.False(Find<CheckBox>(form, "chkSearchContent").Checked);
            Assert.True(Find<CheckBox>(form, "chkSearchFileName").Checked);
            Assert.Equal(new Size(1000, 700), form.ClientSize);
            Assert.Equal(1, messages.Value);
            Assert.Equal(new[] { ".txt" }, AppSettingsStore.Load().AllowedExtensions);
        });
    }

    [Fact]
    public void BrokenSettingsFiles_GiveTheDefaults()
    {
        UseTempSettings();
        Directory.CreateDirectory(AppSettingsStore.SettingsDirectory);
        // Broken JSON fails to parse, and the literal null deserializes to null. Both loads fall
        // back to defaults, where WindowX is -1.
        File.WriteAllText(AppSettingsStore.SettingsFilePath, "{ broken");
        File.WriteAllText(UiSettingsStore.SettingsFilePath, "null");

        Assert.Equivalent(new AppSettings(), AppSettingsStore.Load());
        Assert.Equal(-1, UiSettingsStore.Load().WindowX);
    }

    [Fact]
    public void Exit_WritesBothSettingsFiles()
    {
        OnUiThread(() =>
        {
            UseTempSettings();
            var form = Start();
            Find<TextBox>(form, "txtFolder").Text = "/typed/folder";
            Find<TextBox>(form, "txtSearch").Text = "typed text";
            // Regex is ticked so the saved UseRegex shows that the form state was read at exit.
            Find<CheckBox>(form, "chkRegex").Checked = true;

            ClickMenu(form, "menuFileExit");
            Application.DoEvents();

            Assert.True(form.IsDisposed);
            var saved = AppSettingsStore.Load();
            Assert.Equal(("/typed/folder", "typed text", true), (saved.LastFolder, saved.LastSearchText, saved.UseRegex));
            Assert.True(File.Exists(UiSettingsStore.SettingsFilePath));
        });
    }

    [Fact]
    public void Search_FillsRowsSelectsTheFirstShowsDoneAndSavesSettings()
    {
        OnUiThread(() =>
        {
            UseTempSettings();
            var root = CreateTree(("a.txt", "x\n  hello there \n"), ("sub/b.txt", "hello\n"));
            var form = Start();

            Search(form, root, "hello");

            var grid = Grid(form);
            Assert.Equal(2, grid.Rows.Count);
            // Row order is not asserted, so the a.txt row is found by name. Its cells are the
            // file, the line number as text and the trimmed line.
            Assert.Equal(new object[] { "a.txt", "2", "hello there" }, grid.Rows.Cast<DataGridViewRow>()
                .Single(r => (string)r.Cells[0].Value == "a.txt").Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            Assert.True(grid.Rows[0].Selected);
            Assert.StartsWith("Done · 2 files · 2 matches · ", Status(form));
            Assert.Equal("hello", AppSettingsStore.Load().LastSearchText);
            // The preview text is polled rather than read at once.
            PumpUntil(() => Find<RichTextBox>(form, "rtbPreview").Text.Contains("Line 1: "));
        });
    }

    [Fact]
    public void InputChecks_WarnAndKeepTheOldRows()
    {
        OnUiThread(() =>
        {
            UseTempSettings();
            var root = CreateTree(("a.txt", "hello"));
            var form = Start();
            Search(form, root, "hello");
            var messages = new StrongBox<int>();
            using var closer = CloseMessageBoxes(messages);

            // Each of the four searches is refused with one warning: a folder that does not exist,
            // blank search text, a regex that does not parse, and content search switched off with
            // no other kind ticked. The single row from the first search stays.
            Search(form, Path.Combine(root, "missing"), "hello");
            Search(form, root, "   ");
            Find<CheckBox>(form, "chkRegex").Checked = true;
            Search(form, root, "(unclosed");
            Find<CheckBox>(form, "chkSearchContent").Checked = false;
            Search(form, root, "hello");

            Assert.Equal(4, messages.Value);
            Assert.Equal(1, Grid(form).Rows.Count);
        });
    }

    [Fact]
    public void MatchLimitPrompt_AnsweredNo_StopsWithStoppedStatus()
    {
        OnUiThread(() =>
        {
            UseTempSettings();
            // One file with 150 hits raises a single prompt. Answering no leaves the status
            // starting with Stopped, with at least 99 but not all 150 rows.
            var root = CreateTree(("many.txt", string.Concat(Enumerable.Repeat("hit\n", 150))));
            var form = Start();
            var messages = new StrongBox<int>();
            using var closer = CloseMessageBoxes(messages);

            Search(form, root, "hit");

            Assert.Equal(1, messages.Value);
            Assert.StartsWith("Stopped · ", Status(form));
            Assert.InRange(Grid(form).Rows.Count, 99, 149);
        });
    }

    [Fact]
    public void OpenSearchFolder_WithoutAFolder_ShowsAMessage()
    {
        OnUiThread(() =>
        {
            UseTempSettings();
            var log = Path.Combine(CreateTree(), "stub.log");
            Environment.SetEnvironmentVariable("STUB_LOG", log);
            var form = Start();
            var messages = new StrongBox<int>();
            using var closer = CloseMessageBoxes(messages);

            // With temporary settings the folder box starts empty. The menu item therefore shows
            // one message and starts no program, so the log file never appears.
            ClickMenu(form, "menuFileOpenSearchFolder");

            Assert.Equal(1, messages.Value);
            Assert.False(File.Exists(log));
        });
    }

    [Fact]
    public void ClearResults_EmptiesRowsAndPreview()
    {
        OnUiThread(() =>
        {
            UseTempSettings();
            var root = CreateTree(("a.txt", "hello"));
            var form = Start();
            Search(form, root, "hello");

            // Clearing resets the rows, sets the status to Ready and returns the preview to its
            // placeholder text.
            ClickMenu(form, "menuSearchClear");

            Assert.Equal(0, Grid(form).Rows.Count);
            Assert.Equal("Ready", Status(form));
            Assert.StartsWith("Select a result row", Find<RichTextBox>(form, "rtbPreview").Text);
        });
    }
}
