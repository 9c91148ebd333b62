/*
 * Options dialog that shows the three filter lists, one entry per line. On OK it parses them and
 * checks the two extension lists with FileFilterValidator. It then either warns and stays open, or
 * returns an edited copy. The constructor fills the boxes from the settings it keeps, and
 * BtnOk_Click reads them back. BtnOk_Click sets ResultSettings before Committed and DialogResult,
 * so a caller that sees Committed true always finds a result. Cancel closes through the form's
 * CancelButton and leaves ResultSettings null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WindowsFileSearch.Core.SearchEngine;
using WindowsFileSearch.UI.Settings;

namespace WindowsFileSearch.UI;

/// <summary>
/// Edits the allowed and excluded extensions and the excluded folder names. The settings handed in
/// are never modified; an accepted edit comes back as a copy in ResultSettings.
/// </summary>
public class SettingsForm : Form
{
    private readonly AppSettings _settings;

    public SettingsForm(AppSettings settings)
    {
        _settings = settings;
        InitializeComponent();
        txtAllowed.Text = ExtensionListUtility.FormatExtensions(settings.AllowedExtensions);
        txtExcluded.Text = ExtensionListUtility.FormatExtensions(settings.ExcludedExtensions);
        txtExcludedFolders.Text = ExtensionListUtility.FormatDirectoryNames(settings.ExcludedDirectoryNames);
    }

    public bool Committed { get; private set; }

    public AppSettings? ResultSettings { get; private set; }

    private void BtnOk_Click(object? sender, EventArgs e)
    {
        var allowed = ExtensionListUtility.ParseExtensions(txtAllowed.Text);
        var excluded = ExtensionListUtility.ParseExtensions(txtExcluded.Text);
        // A refused edit keeps the dialog open so the lists can be corrected.
        if (!FileFilterValidator.TryValidateExtensionLists(allowed, excluded, out var error, out var conflicts))
        {
            MessageBox.Show(this, FileFilterValidator.FormatError(error, conflicts), AppInfo.AppTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // The with copy carries over every other property, such as LastFolder. The three lists are
        // new List objects built from the parsed text, so the caller's lists are never shared.
        ResultSettings = _settings with
        {
            AllowedExtensions = allowed.ToList(),
            ExcludedExtensions = excluded.ToList(),
            ExcludedDirectoryNames = ExtensionListUtility.ParseDirectoryNames(txtExcludedFolders.Text).ToList()
        };
        Committed = true;
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// The boxes sit 256 pixels apart (240 wide plus a 16-pixel gap) at x 16, 272 and 528. Word
    /// wrap stays off so each entry keeps its own line.
    /// </summary>
    private static TextBox CreateListBox(string name, int x)
    {
        return new TextBox
        {
            AcceptsReturn = true,
            Location = new System.Drawing.Point(x, 48),
            Multiline = true,
            Name = name,
            ScrollBars = ScrollBars.Vertical,
            Size = new System.Drawing.Size(240, 380),
            WordWrap = false
        };
    }

    private static Label CreateListLabel(string text, int x)
    {
        return new Label { AutoSize = true, Location = new System.Drawing.Point(x, 16), Text = text };
    }

    private void InitializeComponent()
    {
        txtAllowed = CreateListBox("txtAllowed", 16);
        txtExcluded = CreateListBox("txtExcluded", 272);
        txtExcludedFolders = CreateListBox("txtExcludedFolders", 528);
        btnOk = new Button();
        btnCancel = new Button();

        SuspendLayout();

        // btnOk
        btnOk.Location = new System.Drawing.Point(542, 440);
        btnOk.Name = "btnOk";
        btnOk.Size = new System.Drawing.Size(109, 41);
        btnOk.Text = "OK";
        btnOk.UseVisualStyleBackColor = true;
        btnOk.Click += BtnOk_Click;

        // btnCancel
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Location = new System.Drawing.Point(659, 440);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new System.Drawing.Size(109, 41);
        btnCancel.Text = "Cancel";
        btnCancel.UseVisualStyleBackColor = true;

        // SettingsForm
        AcceptButton = btnOk;
        AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = btnCancel;
        ClientSize = new System.Drawing.Size(784, 496);
        Controls.Add(CreateListLabel("Allowed extensions", 16));
        Controls.Add(CreateListLabel("Excluded extensions", 272));
        Controls.Add(CreateListLabel("Excluded folder names", 528));
        Controls.Add(txtAllowed);
        Controls.Add(txtExcluded);
        Controls.Add(txtExcludedFolders);
        Controls.Add(btnOk);
        Controls.Add(btnCancel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "SettingsForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Options";

        ResumeLayout(false);
        PerformLayout();
    }

    private TextBox txtAllowed = null!;
    private TextBox txtExcluded = null!;
    private TextBox txtExcludedFolders = null!;
    private Button btnOk = null!;
    private Button btnCancel = null!;
}
