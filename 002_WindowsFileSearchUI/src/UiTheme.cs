/*
 * Holds one fixed light palette and the styling calls the main window makes on its controls. Each
 * call sets colors, borders and a Segoe UI font on the control passed in. Buttons go through
 * StyleButton, and the primary style then switches to a bold font. The grid uses the palette for
 * headers, rows, alternating rows and the selection.
 */
namespace WindowsFileSearch.UI;

/// <summary>
/// One light palette and the styling that the main window applies to its controls.
/// </summary>
internal static class UiTheme
{
    public static readonly Color Background = Color.FromArgb(243, 244, 246);
    public static readonly Color Surface = Color.White;
    public static readonly Color Text = Color.FromArgb(31, 41, 55);
    public static readonly Color TextMuted = Color.FromArgb(107, 114, 128);
    public static readonly Color Border = Color.FromArgb(209, 213, 219);
    /// <summary>
    /// Accent also tints the status bar when a search finishes, and TextMuted does so when the
    /// search was cancelled.
    /// </summary>
    public static readonly Color Accent = Color.FromArgb(37, 99, 235);

    private const string FontName = "Segoe UI";

    public static void StyleMenu(MenuStrip menu)
    {
        menu.BackColor = Surface;
        menu.ForeColor = Text;
        menu.Font = new Font(FontName, 9F);
    }

    public static void StyleContainer(Control container)
    {
        container.BackColor = Surface;
        container.ForeColor = Text;
    }

    /// <summary>
    /// Draws a one-pixel border on the side facing the results: the bottom edge of the top panel
    /// (edgeOnBottom false) or the top edge of the panel docked at the bottom (edgeOnBottom true).
    /// </summary>
    public static void PaintEdge(Control control, PaintEventArgs e, bool edgeOnBottom)
    {
        // y is the first pixel row (0) for the bottom-docked panel and the last row otherwise. For
        // example, a 40-pixel-high top panel gets its line at y 39, inside the control.
        var y = edgeOnBottom ? 0 : control.Height - 1;
        using var pen = new Pen(Border);
        e.Graphics.DrawLine(pen, 0, y, control.Width, y);
    }

    public static void StyleSectionLabel(Label label)
    {
        label.ForeColor = TextMuted;
        label.Font = new Font(FontName, 9F, FontStyle.Bold);
    }

    public static void StyleTextBox(TextBox textBox)
    {
        textBox.BackColor = Surface;
        textBox.ForeColor = Text;
        textBox.BorderStyle = BorderStyle.FixedSingle;
        textBox.Font = new Font(FontName, 10F);
    }

    public static void StylePrimaryButton(Button button)
    {
        StyleButton(button, Accent, Color.White, Accent);
        // Set after StyleButton, which would otherwise leave the regular 9-point font in place.
        button.Font = new Font(FontName, 9F, FontStyle.Bold);
    }

    public static void StyleSecondaryButton(Button button)
        => StyleButton(button, Surface, Text, Border);

    public static void StyleCheckBox(CheckBox checkBox)
    {
        checkBox.ForeColor = Text;
        checkBox.Font = new Font(FontName, 9F);
    }

    public static void StylePreview(RichTextBox preview)
    {
        preview.BackColor = Surface;
        preview.ForeColor = Text;
        preview.BorderStyle = BorderStyle.None;
    }

    public static void StyleGrid(DataGridView grid)
    {
        grid.BackgroundColor = Surface;
        grid.BorderStyle = BorderStyle.None;
        grid.GridColor = Border;
        // With header visual styles on, Windows Forms draws headers with the system theme and
        // ignores the header BackColor set below.
        grid.EnableHeadersVisualStyles = false;
        grid.ColumnHeadersDefaultCellStyle.BackColor = Background;
        grid.ColumnHeadersDefaultCellStyle.ForeColor = Text;
        grid.ColumnHeadersDefaultCellStyle.Font = new Font(FontName, 9F, FontStyle.Bold);
        grid.DefaultCellStyle.BackColor = Surface;
        grid.DefaultCellStyle.ForeColor = Text;
        grid.DefaultCellStyle.Font = new Font(FontName, 9F);
        grid.DefaultCellStyle.SelectionBackColor = Accent;
        grid.DefaultCellStyle.SelectionForeColor = Color.White;
        // Alternating rows take the page background, so rows read as bands against the white
        // surface.
        grid.AlternatingRowsDefaultCellStyle.BackColor = Background;
    }

    private static void StyleButton(Button button, Color back, Color fore, Color border)
    {
        // Flat style is what makes FlatAppearance.BorderColor apply, and UseVisualStyleBackColor
        // must be false for BackColor to show.
        button.FlatStyle = FlatStyle.Flat;
        button.UseVisualStyleBackColor = false;
        button.BackColor = back;
        button.ForeColor = fore;
        button.FlatAppearance.BorderColor = border;
        button.Font = new Font(FontName, 9F);
    }
}
