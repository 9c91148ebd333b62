/*
 * UI tests for the Options and help dialogs and for the shell helpers, run through the UI-thread,
 * pumping and message-box helpers of TestSupport. Dialogs are shown modeless with Show, so a test
 * can type into the boxes, click OK and still inspect the form afterwards.
 */
using System.Runtime.CompilerServices;
using WindowsFileSearch.UI;
using WindowsFileSearch.UI.Settings;
using WindowsFileSearch.UI.Shell;
using Xunit;
using static WindowsFileSearch.Tests.TestSupport;

namespace WindowsFileSearch.Tests;

public class DialogTests
{
    /// <summary>
    /// PerformClick runs BtnOk_Click at once, and DoEvents then lets a pending Close be processed
    /// before the caller checks the form.
    /// </summary>
    private static SettingsForm ShowOptions(AppSettings settings, string allowed, string excluded, string folders)
    {
        var dialog = new SettingsForm(settings);
        dialog.Show();
        Find<TextBox>(dialog, "txtAllowed").Text = allowed;
        Find<TextBox>(dialog, "txtExcluded").Text = excluded;
        Find<TextBox>(dialog, "txtExcludedFolders").Text = folders;
        Find<Button>(dialog, "btnOk").PerformClick();
        Application.DoEvents();
        return dialog;
    }

    [Fact]
    public void Options_Ok_ReturnsACopyWithTheParsedLists()
    {
        OnUiThread(() =>
        {
            var settings = new AppSettings { LastFolder = "/kept", AllowedExtensions = new() { ".txt" } };

            // LOG becomes .log and out/ loses its slash. settings.AllowedExtensions still holds
            // only .txt after the accepted edit.
            using var dialog = ShowOptions(settings, "LOG\r\n.md", ".exe", "bin\r\nout/");

            Assert.True(dialog.Committed);
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            Assert.Equal(new[] { ".log", ".md" }, dialog.ResultSettings!.AllowedExtensions);
            Assert.Equal(new[] { ".exe" }, dialog.ResultSettings.ExcludedExtensions);
            Assert.Equal(new[] { "bin", "out" }, dialog.ResultSettings.ExcludedDirectoryNames);
            Assert.Equal("/kept", dialog.ResultSettings.LastFolder);
            Assert.Equal(new[] { ".txt" }, settings.AllowedExtensions);
        });
    }

    /// <summary>
    /// The first row puts .txt in both lists, and the second leaves Allowed empty; both must be
    /// refused.
    /// </summary>
    [Theory]
    [InlineData(".txt", ".txt")]
    [InlineData("", ".exe")]
    public void Options_ClashOrEmptyAllowedList_IsRefusedWithAMessage(string allowed, string excluded)
    {
        OnUiThread(() =>
        {
            var messages = new StrongBox<int>();
            using var closer = CloseMessageBoxes(messages);

            using var dialog = ShowOptions(new AppSettings(), allowed, excluded, "");
            // The refusal box comes from the click, so the test pumps until the counter given to
            // CloseMessageBoxes is above zero. Only then does it check that nothing was committed
            // and the dialog is still open.
            PumpUntil(() => messages.Value > 0);

            Assert.False(dialog.Committed);
            Assert.Null(dialog.ResultSettings);
            Assert.False(dialog.IsDisposed);
        });
    }

    [Fact]
    public void HowItWorks_ShowsTheHelpFile()
    {
        OnUiThread(() =>
        {
            using var dialog = new HowItWorksForm();
            dialog.Show();
            Application.DoEvents();

            var text = Find<RichTextBox>(dialog, "richTextHelp").Text;
            Assert.Contains("How Windows File Search works", text);
            Assert.DoesNotContain("Help file not found", text);
            Assert.DoesNotContain("Could not load help", text);
        });
    }

    [Fact]
    public void ShellActions_ReachExplorerAndTheClipboard()
    {
        var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs"));
        var log = Path.Combine(CreateTree(), "stub.log");
        // The stubs folder goes first on PATH because ShellHelper.Start does not use shell
        // execute, so explorer.exe is looked up on PATH. The test expects the program found there
        // to write its command line to the file named by STUB_LOG.
        Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("STUB_LOG", log);

        ShellHelper.OpenFolderAndSelect("/data/a file.txt");
        // The process runs on its own, so the log is polled for up to 5000 ms.
        PumpUntil(() => File.Exists(log) && File.ReadAllText(log).Length > 0, 5000);
        // Mono hands the quoted path to the stand-in as one argument, without its quotes.
        Assert.Equal("explorer.exe /select,/data/a file.txt", File.ReadAllText(log).Trim());

        OnUiThread(() =>
        {
            ShellHelper.CopyToClipboard("/data/a file.txt");
            Assert.Equal("/data/a file.txt", Clipboard.GetText());
        });
    }
}
