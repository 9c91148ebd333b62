/*
 * Shows a fixed-size About dialog with a read-only text block, an icon and two buttons, all built
 * in code by InitializeComponent. The constructor fills the text and waits for the Load event to
 * set the icon. LoadAboutIcon tries an .ico file beside the executable, then the owner form's
 * icon, then the stock application icon. The support button passes the form to AppSupport, and OK
 * closes the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WindowsFileSearch.UI;

public class AboutForm : Form
{
    public AboutForm()
    {
        InitializeComponent();
        txtAbout.Text =
            "Windows File Search V1.0" + Environment.NewLine + Environment.NewLine
            + "Developed by: Sample Developer" + Environment.NewLine
            + "https://profile.example/sampledev" + Environment.NewLine + Environment.NewLine
            + "Email: developer@mail.example" + Environment.NewLine + Environment.NewLine
            + "Fast parallel search in text and code files on your PC." + Environment.NewLine + Environment.NewLine
            + "If this app helps you, consider buying me a coffee.";
        // Loaded on Load, once ShowDialog has set the owner whose icon is a fallback.
        Load += (_, _) => LoadAboutIcon();
    }

    private void LoadAboutIcon()
    {
        try
        {
            string icoPath = Path.Combine(AppContext.BaseDirectory, "file_search.ico");

            if (File.Exists(icoPath))
            {
                using Icon icon = new Icon(icoPath);
                // The using disposes the Icon, so the picture keeps only the new Bitmap that
                // ToBitmap returns. If the file is missing, unreadable or corrupt, the empty catch
                // lets control fall through to the next fallback.
                pictureIcon.Image = icon.ToBitmap();
                return;
            }
        }
        catch
        {
            // ignore
        }

        // Owner is null when the dialog is shown without an owner, so it goes straight to the
        // system icon.
        if (Owner is Form owner && owner.Icon != null)
        {
            pictureIcon.Image = owner.Icon.ToBitmap();
            return;
        }

        pictureIcon.Image = SystemIcons.Application.ToBitmap();
    }

    private void BtnSupport_Click(object? sender, EventArgs e)
    {
        AppSupport.OpenBuyMeACoffee(this);
    }

    private void BtnOk_Click(object? sender, EventArgs e)
    {
        Close();
    }

    private void InitializeComponent()
    {
        pictureIcon = new PictureBox();
        txtAbout = new TextBox();
        btnSupport = new Button();
        btnOk = new Button();

        ((System.ComponentModel.ISupportInitialize)pictureIcon).BeginInit();
        SuspendLayout();

        // pictureIcon
        pictureIcon.Location = new System.Drawing.Point(22, 46);
        pictureIcon.Name = "pictureIcon";
        pictureIcon.Size = new System.Drawing.Size(153, 157);
        pictureIcon.SizeMode = PictureBoxSizeMode.StretchImage;
        pictureIcon.TabIndex = 0;
        pictureIcon.TabStop = false;

        // txtAbout
        txtAbout.BackColor = SystemColors.ControlLight;
        txtAbout.BorderStyle = BorderStyle.FixedSingle;
        txtAbout.Location = new System.Drawing.Point(181, 47);
        txtAbout.Multiline = true;
        txtAbout.Name = "txtAbout";
        txtAbout.ReadOnly = true;
        txtAbout.ScrollBars = ScrollBars.Vertical;
        txtAbout.Size = new System.Drawing.Size(476, 251);
        txtAbout.TabIndex = 2;

        // btnSupport
        btnSupport.FlatStyle = FlatStyle.Popup;
        btnSupport.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        btnSupport.Location = new System.Drawing.Point(238, 314);
        btnSupport.Name = "btnSupport";
        btnSupport.Size = new System.Drawing.Size(305, 41);
        btnSupport.TabIndex = 3;
        btnSupport.Text = "☕ Buy me a coffee";
        btnSupport.UseVisualStyleBackColor = true;
        btnSupport.Click += BtnSupport_Click;

        // btnOk
        btnOk.FlatStyle = FlatStyle.Popup;
        btnOk.Location = new System.Drawing.Point(549, 314);
        btnOk.Name = "btnOk";
        btnOk.Size = new System.Drawing.Size(109, 41);
        btnOk.TabIndex = 1;
        btnOk.Text = "OK";
        btnOk.UseVisualStyleBackColor = true;
        btnOk.Click += BtnOk_Click;

        // AboutForm
        AcceptButton = btnOk;
        AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(669, 367);
        Controls.Add(txtAbout);
        Controls.Add(btnSupport);
        Controls.Add(btnOk);
        Controls.Add(pictureIcon);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "AboutForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "About Windows File Search";

        ((System.ComponentModel.ISupportInitialize)pictureIcon).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    private System.ComponentModel.IContainer? components;
    private PictureBox pictureIcon = null!;
    private TextBox txtAbout = null!;
    private Button btnSupport = null!;
    private Button btnOk = null!;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
}
