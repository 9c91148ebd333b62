/*
 * Shows a resizable help dialog whose content is read, at Load, from an RTF file beside the
 * executable. LoadHelpRtf never lets an exception escape. A missing file or a failed load is shown
 * as plain text in the same box. Close is both the accept and the cancel button, so Enter and
 * Escape also close the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WindowsFileSearch.UI;

public class HowItWorksForm : Form
{
    private const string HelpRtfFileName = "HelpHowItWorks.rtf";

    public HowItWorksForm()
    {
        InitializeComponent();
        // Must follow InitializeComponent, which creates richTextHelp. Loaded once the form has
        // scaled its fonts, since a later font change drops the RTF formatting under Mono.
        Load += (_, _) => LoadHelpRtf();
    }

    private void LoadHelpRtf()
    {
        string path = Path.Combine(AppContext.BaseDirectory, HelpRtfFileName);

        try
        {
            // Checking first lets the user see the full path that was searched, instead of an
            // exception message.
            if (!File.Exists(path))
            {
                richTextHelp.Text =
                    "Help file not found:" + Environment.NewLine + path;
                return;
            }

            richTextHelp.LoadFile(path, RichTextBoxStreamType.RichText);
            richTextHelp.ReadOnly = true;
        }
        catch (Exception ex)
        {
            richTextHelp.Text = "Could not load help:" + Environment.NewLine + ex.Message;
        }
    }

    private void BtnClose_Click(object? sender, EventArgs e)
    {
        Close();
    }

    private void InitializeComponent()
    {
        richTextHelp = new RichTextBox();
        btnClose = new Button();

        SuspendLayout();

        // richTextHelp
        richTextHelp.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        richTextHelp.BackColor = SystemColors.Window;
        richTextHelp.BorderStyle = BorderStyle.FixedSingle;
        richTextHelp.Font = new System.Drawing.Font("Segoe UI", 10F);
        richTextHelp.Location = new System.Drawing.Point(16, 16);
        richTextHelp.Name = "richTextHelp";
        richTextHelp.ReadOnly = true;
        richTextHelp.Size = new System.Drawing.Size(891, 565);
        richTextHelp.TabIndex = 0;

        // btnClose
        btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnClose.DialogResult = DialogResult.OK;
        btnClose.Location = new System.Drawing.Point(798, 588);
        btnClose.Name = "btnClose";
        btnClose.Size = new System.Drawing.Size(109, 41);
        btnClose.TabIndex = 1;
        btnClose.Text = "Close";
        btnClose.UseVisualStyleBackColor = true;
        btnClose.Click += BtnClose_Click;

        // HowItWorksForm
        AcceptButton = btnClose;
        AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = btnClose;
        ClientSize = new System.Drawing.Size(923, 641);
        Controls.Add(btnClose);
        Controls.Add(richTextHelp);
        FormBorderStyle = FormBorderStyle.Sizable;
        MaximizeBox = true;
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(500, 420);
        Name = "HowItWorksForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Windows File Search — How it works";

        ResumeLayout(false);
    }

    private System.ComponentModel.IContainer? components;
    private RichTextBox richTextHelp = null!;
    private Button btnClose = null!;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
}
