using Timer = System.Windows.Forms.Timer;

namespace WindowsFileSearch.UI;

/// <summary>
/// Marks the end of a search with a short tint of the status bar.
/// </summary>
internal static class SearchCompletionEffects
{
    private const int FlashMs = 600;

    public static void PlayComplete(Form form, Label status, Panel statusPanel, bool wasCancelled)
    {
        if (form.IsDisposed || form.Disposing)
        {
            return;
        }

        var panelBack = statusPanel.BackColor;
        var labelBack = status.BackColor;
        var labelFore = status.ForeColor;
        var tint = wasCancelled ? UiTheme.TextMuted : UiTheme.Accent;
        statusPanel.BackColor = tint;
        status.BackColor = tint;
        status.ForeColor = Color.White;

        var timer = new Timer { Interval = FlashMs };
        timer.Tick += (_, _) =>
        {
            timer.Dispose();
            // The form may have closed while the tint was showing.
            if (form.IsDisposed || form.Disposing)
            {
                return;
            }

            statusPanel.BackColor = panelBack;
            status.BackColor = labelBack;
            status.ForeColor = labelFore;
        };
        timer.Start();
    }
}
