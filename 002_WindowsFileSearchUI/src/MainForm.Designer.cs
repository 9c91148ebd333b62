using System.ComponentModel;

namespace WindowsFileSearch.UI
{
    partial class MainForm
    {
        private IContainer components;
        private MenuStrip menuStrip;
        private ToolStripMenuItem menuFile;
        private ToolStripMenuItem menuFileOpenSearchFolder;
        private ToolStripMenuItem menuFileBrowseFolder;
        private ToolStripMenuItem menuFileOptions;
        private ToolStripMenuItem menuFileOpenAppFolder;
        private ToolStripMenuItem menuFileOpenSettingsFolder;
        private ToolStripMenuItem menuFileExit;
        private ToolStripMenuItem menuSearch;
        private ToolStripMenuItem menuSearchStart;
        private ToolStripMenuItem menuSearchStop;
        private ToolStripMenuItem menuSearchClear;
        private ToolStripMenuItem menuEdit;
        private ToolStripMenuItem menuEditOpenInExplorer;
        private ToolStripMenuItem menuEditCopyPath;
        private ToolStripMenuItem menuEditEditNotepad;
        private ToolStripMenuItem menuEditCopyPreview;
        private ToolStripMenuItem menuHelp;
        private ToolStripMenuItem menuHelpHowItWorks;
        private ToolStripMenuItem menuHelpSupport;
        private ToolStripSeparator menuHelpSeparatorAbout;
        private ToolStripMenuItem menuHelpAbout;
        private ContextMenuStrip cmsResults;
        private ToolStripMenuItem cmsOpenLocation;
        private ToolStripMenuItem cmsCopyPath;
        private ToolStripMenuItem cmsEditNotepad;
        private Panel pnlTop;
        private Label lblFolder;
        private TextBox txtFolder;
        private Button btnBrowse;
        private Label lblSearch;
        private TextBox txtSearch;
        private Button btnSearch;
        private Button btnStop;
        private FlowLayoutPanel flowOptions;
        private CheckBox chkSubfolders;
        private CheckBox chkCaseSensitive;
        private CheckBox chkRegex;
        private CheckBox chkExactWord;
        private Label lblSearchBy;
        private FlowLayoutPanel flowSearchBy;
        private CheckBox chkSearchContent;
        private CheckBox chkSearchFileName;
        private CheckBox chkSearchFolderName;
        private SplitContainer splitMain;
        private DataGridView dgvResults;
        private DataGridViewTextBoxColumn colFile;
        private DataGridViewTextBoxColumn colLine;
        private DataGridViewTextBoxColumn colPreview;
        private RichTextBox rtbPreview;
        private Panel pnlStatus;
        private ProgressBar progressBar;
        private Label lblStatus;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            menuStrip = new MenuStrip();
            menuFile = new ToolStripMenuItem();
            menuFileOpenSearchFolder = new ToolStripMenuItem();
            menuFileBrowseFolder = new ToolStripMenuItem();
            menuFileOptions = new ToolStripMenuItem();
            menuFileOpenAppFolder = new ToolStripMenuItem();
            menuFileOpenSettingsFolder = new ToolStripMenuItem();
            menuFileExit = new ToolStripMenuItem();
            menuSearch = new ToolStripMenuItem();
            menuSearchStart = new ToolStripMenuItem();
            menuSearchStop = new ToolStripMenuItem();
            menuSearchClear = new ToolStripMenuItem();
            menuEdit = new ToolStripMenuItem();
            menuEditOpenInExplorer = new ToolStripMenuItem();
            menuEditCopyPath = new ToolStripMenuItem();
            menuEditEditNotepad = new ToolStripMenuItem();
            menuEditCopyPreview = new ToolStripMenuItem();
            menuHelp = new ToolStripMenuItem();
            menuHelpHowItWorks = new ToolStripMenuItem();
            menuHelpSupport = new ToolStripMenuItem();
            menuHelpSeparatorAbout = new ToolStripSeparator();
            menuHelpAbout = new ToolStripMenuItem();
            cmsResults = new ContextMenuStrip(components);
            cmsOpenLocation = new ToolStripMenuItem();
            cmsCopyPath = new ToolStripMenuItem();
            cmsEditNotepad = new ToolStripMenuItem();
            pnlTop = new Panel();
            txtFolder = new TextBox();
            btnBrowse = new Button();
            txtSearch = new TextBox();
            btnSearch = new Button();
            btnStop = new Button();
            flowSearchBy = new FlowLayoutPanel();
            chkSearchContent = new CheckBox();
            chkSearchFileName = new CheckBox();
            chkSearchFolderName = new CheckBox();
            flowOptions = new FlowLayoutPanel();
            chkSubfolders = new CheckBox();
            chkCaseSensitive = new CheckBox();
            chkRegex = new CheckBox();
            chkExactWord = new CheckBox();
            lblFolder = new Label();
            lblSearch = new Label();
            lblSearchBy = new Label();
            splitMain = new SplitContainer();
            dgvResults = new DataGridView();
            colFile = new DataGridViewTextBoxColumn();
            colLine = new DataGridViewTextBoxColumn();
            colPreview = new DataGridViewTextBoxColumn();
            rtbPreview = new RichTextBox();
            pnlStatus = new Panel();
            lblStatus = new Label();
            progressBar = new ProgressBar();
            menuStrip.SuspendLayout();
            cmsResults.SuspendLayout();
            pnlTop.SuspendLayout();
            flowSearchBy.SuspendLayout();
            flowOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitMain).BeginInit();
            splitMain.Panel1.SuspendLayout();
            splitMain.Panel2.SuspendLayout();
            splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvResults).BeginInit();
            pnlStatus.SuspendLayout();
            SuspendLayout();
            //
            // menuStrip
            //
            menuStrip.ImageScalingSize = new Size(24, 24);
            menuStrip.Items.AddRange(new ToolStripItem[] { menuFile, menuSearch, menuEdit, menuHelp });
            menuStrip.Location = new Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new Size(1263, 33);
            menuStrip.TabIndex = 3;
            menuStrip.Text = "menuStrip";
            //
            // menuFile
            //
            menuFile.DropDownItems.AddRange(new ToolStripItem[]
            {
                menuFileOpenSearchFolder,
                menuFileBrowseFolder,
                menuFileOptions,
                menuFileOpenAppFolder,
                menuFileOpenSettingsFolder,
                menuFileExit
            });
            menuFile.Name = "menuFile";
            menuFile.Size = new Size(54, 29);
            menuFile.Text = "&File";
            //
            // menuFileOpenSearchFolder
            //
            menuFileOpenSearchFolder.Name = "menuFileOpenSearchFolder";
            menuFileOpenSearchFolder.Size = new Size(302, 34);
            menuFileOpenSearchFolder.Text = "Open search &folder";
            menuFileOpenSearchFolder.Click += MenuFileOpenSearchFolder_Click;
            //
            // menuFileBrowseFolder
            //
            menuFileBrowseFolder.Name = "menuFileBrowseFolder";
            menuFileBrowseFolder.Size = new Size(302, 34);
            menuFileBrowseFolder.Text = "&Browse search folder…";
            menuFileBrowseFolder.Click += BtnBrowse_Click;
            //
            // menuFileOptions
            //
            menuFileOptions.Name = "menuFileOptions";
            menuFileOptions.Size = new Size(302, 34);
            menuFileOptions.Text = "&Options…";
            menuFileOptions.Click += MenuFileOptions_Click;
            //
            // menuFileOpenAppFolder
            //
            menuFileOpenAppFolder.Name = "menuFileOpenAppFolder";
            menuFileOpenAppFolder.Size = new Size(302, 34);
            menuFileOpenAppFolder.Text = "Open application &folder";
            menuFileOpenAppFolder.Click += MenuFileOpenAppFolder_Click;
            //
            // menuFileOpenSettingsFolder
            //
            menuFileOpenSettingsFolder.Name = "menuFileOpenSettingsFolder";
            menuFileOpenSettingsFolder.Size = new Size(302, 34);
            menuFileOpenSettingsFolder.Text = "Open settings &folder";
            menuFileOpenSettingsFolder.Click += MenuFileOpenSettingsFolder_Click;
            //
            // menuFileExit
            //
            menuFileExit.Name = "menuFileExit";
            menuFileExit.Size = new Size(302, 34);
            menuFileExit.Text = "E&xit";
            menuFileExit.Click += MenuFileExit_Click;
            //
            // menuSearch
            //
            menuSearch.DropDownItems.AddRange(new ToolStripItem[]
            {
                menuSearchStart,
                menuSearchStop,
                menuSearchClear
            });
            menuSearch.Name = "menuSearch";
            menuSearch.Size = new Size(80, 29);
            menuSearch.Text = "&Search";
            //
            // menuSearchStart
            //
            menuSearchStart.Name = "menuSearchStart";
            menuSearchStart.ShortcutKeys = Keys.F5;
            menuSearchStart.Size = new Size(236, 34);
            menuSearchStart.Text = "&Start search";
            menuSearchStart.Click += MenuSearchStart_Click;
            //
            // menuSearchStop
            //
            menuSearchStop.Name = "menuSearchStop";
            menuSearchStop.Size = new Size(236, 34);
            menuSearchStop.Text = "S&top search";
            menuSearchStop.Click += BtnStop_Click;
            //
            // menuSearchClear
            //
            menuSearchClear.Name = "menuSearchClear";
            menuSearchClear.Size = new Size(236, 34);
            menuSearchClear.Text = "&Clear results";
            menuSearchClear.Click += MenuSearchClear_Click;
            //
            // menuEdit
            //
            menuEdit.DropDownItems.AddRange(new ToolStripItem[]
            {
                menuEditOpenInExplorer,
                menuEditCopyPath,
                menuEditEditNotepad,
                menuEditCopyPreview
            });
            menuEdit.Name = "menuEdit";
            menuEdit.Size = new Size(58, 29);
            menuEdit.Text = "&Edit";
            //
            // menuEditOpenInExplorer
            //
            menuEditOpenInExplorer.Name = "menuEditOpenInExplorer";
            menuEditOpenInExplorer.Size = new Size(259, 34);
            menuEditOpenInExplorer.Text = "Open in &Explorer";
            menuEditOpenInExplorer.Click += MenuEditOpenInExplorer_Click;
            //
            // menuEditCopyPath
            //
            menuEditCopyPath.Name = "menuEditCopyPath";
            menuEditCopyPath.ShortcutKeys = Keys.Control | Keys.C;
            menuEditCopyPath.Size = new Size(259, 34);
            menuEditCopyPath.Text = "&Copy path";
            menuEditCopyPath.Click += MenuEditCopyPath_Click;
            //
            // menuEditEditNotepad
            //
            menuEditEditNotepad.Name = "menuEditEditNotepad";
            menuEditEditNotepad.Size = new Size(259, 34);
            menuEditEditNotepad.Text = "Edit with &Notepad";
            menuEditEditNotepad.Click += MenuEditEditNotepad_Click;
            //
            // menuEditCopyPreview
            //
            menuEditCopyPreview.Name = "menuEditCopyPreview";
            menuEditCopyPreview.Size = new Size(259, 34);
            menuEditCopyPreview.Text = "Copy preview &text";
            menuEditCopyPreview.Click += MenuEditCopyPreview_Click;
            //
            // menuHelp
            //
            menuHelp.DropDownItems.AddRange(new ToolStripItem[]
            {
                menuHelpHowItWorks,
                menuHelpSupport,
                menuHelpSeparatorAbout,
                menuHelpAbout
            });
            menuHelp.Name = "menuHelp";
            menuHelp.Size = new Size(65, 29);
            menuHelp.Text = "&Help";
            //
            // menuHelpHowItWorks
            //
            menuHelpHowItWorks.Name = "menuHelpHowItWorks";
            menuHelpHowItWorks.Size = new Size(271, 34);
            menuHelpHowItWorks.Text = "How it &works…";
            menuHelpHowItWorks.Click += MenuHelpHowItWorks_Click;
            //
            // menuHelpSupport
            //
            menuHelpSupport.Name = "menuHelpSupport";
            menuHelpSupport.Size = new Size(271, 34);
            menuHelpSupport.Text = "☕ &Buy me a coffee";
            menuHelpSupport.Click += MenuHelpSupport_Click;
            //
            // menuHelpSeparatorAbout
            //
            menuHelpSeparatorAbout.Name = "menuHelpSeparatorAbout";
            menuHelpSeparatorAbout.Size = new Size(268, 6);
            //
            // menuHelpAbout
            //
            menuHelpAbout.Name = "menuHelpAbout";
            menuHelpAbout.Size = new Size(271, 34);
            menuHelpAbout.Text = "&About…";
            menuHelpAbout.Click += MenuHelpAbout_Click;
            //
            // cmsResults
            //
            cmsResults.ImageScalingSize = new Size(24, 24);
            cmsResults.Items.AddRange(new ToolStripItem[]
            {
                cmsOpenLocation,
                cmsCopyPath,
                cmsEditNotepad
            });
            cmsResults.Name = "cmsResults";
            cmsResults.Size = new Size(249, 100);
            cmsResults.Opening += CmsResults_Opening;
            //
            // cmsOpenLocation
            //
            cmsOpenLocation.Name = "cmsOpenLocation";
            cmsOpenLocation.Size = new Size(248, 32);
            cmsOpenLocation.Text = "Open folder location";
            cmsOpenLocation.Click += MenuEditOpenInExplorer_Click;
            //
            // cmsCopyPath
            //
            cmsCopyPath.Name = "cmsCopyPath";
            cmsCopyPath.Size = new Size(248, 32);
            cmsCopyPath.Text = "Copy path";
            cmsCopyPath.Click += MenuEditCopyPath_Click;
            //
            // cmsEditNotepad
            //
            cmsEditNotepad.Name = "cmsEditNotepad";
            cmsEditNotepad.Size = new Size(248, 32);
            cmsEditNotepad.Text = "Edit with Notepad";
            cmsEditNotepad.Click += MenuEditEditNotepad_Click;
            //
            // pnlTop
            //
            pnlTop.Controls.Add(txtFolder);
            pnlTop.Controls.Add(btnBrowse);
            pnlTop.Controls.Add(txtSearch);
            pnlTop.Controls.Add(btnSearch);
            pnlTop.Controls.Add(btnStop);
            pnlTop.Controls.Add(flowSearchBy);
            pnlTop.Controls.Add(flowOptions);
            pnlTop.Controls.Add(lblFolder);
            pnlTop.Controls.Add(lblSearch);
            pnlTop.Controls.Add(lblSearchBy);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 33);
            pnlTop.Name = "pnlTop";
            pnlTop.Padding = new Padding(24, 18, 24, 16);
            pnlTop.Size = new Size(1263, 214);
            pnlTop.TabIndex = 0;
            //
            // txtFolder
            //
            txtFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtFolder.Location = new Point(122, 22);
            txtFolder.Name = "txtFolder";
            txtFolder.Size = new Size(977, 31);
            txtFolder.TabIndex = 0;
            //
            // btnBrowse
            //
            btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowse.Location = new Point(1111, 20);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new Size(128, 45);
            btnBrowse.TabIndex = 1;
            btnBrowse.Text = "Browse…";
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += BtnBrowse_Click;
            //
            // txtSearch
            //
            txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtSearch.Location = new Point(122, 74);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new Size(881, 31);
            txtSearch.TabIndex = 2;
            //
            // btnSearch
            //
            btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSearch.Location = new Point(1015, 72);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new Size(122, 45);
            btnSearch.TabIndex = 3;
            btnSearch.Text = "Search";
            btnSearch.UseVisualStyleBackColor = true;
            btnSearch.Click += BtnSearch_Click;
            //
            // btnStop
            //
            btnStop.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnStop.Enabled = false;
            btnStop.Location = new Point(1147, 72);
            btnStop.Name = "btnStop";
            btnStop.Size = new Size(92, 45);
            btnStop.TabIndex = 4;
            btnStop.Text = "Stop";
            btnStop.UseVisualStyleBackColor = true;
            btnStop.Click += BtnStop_Click;
            //
            // flowSearchBy
            //
            flowSearchBy.AutoSize = true;
            flowSearchBy.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowSearchBy.Controls.Add(chkSearchContent);
            flowSearchBy.Controls.Add(chkSearchFileName);
            flowSearchBy.Controls.Add(chkSearchFolderName);
            flowSearchBy.Location = new Point(120, 126);
            flowSearchBy.Name = "flowSearchBy";
            flowSearchBy.Size = new Size(399, 37);
            flowSearchBy.TabIndex = 5;
            flowSearchBy.WrapContents = false;
            //
            // chkSearchContent
            //
            chkSearchContent.AutoSize = true;
            chkSearchContent.Checked = true;
            chkSearchContent.CheckState = CheckState.Checked;
            chkSearchContent.Location = new Point(0, 4);
            chkSearchContent.Margin = new Padding(0, 4, 24, 4);
            chkSearchContent.Name = "chkSearchContent";
            chkSearchContent.Size = new Size(101, 29);
            chkSearchContent.TabIndex = 0;
            chkSearchContent.Text = "Content";
            chkSearchContent.UseVisualStyleBackColor = true;
            //
            // chkSearchFileName
            //
            chkSearchFileName.AutoSize = true;
            chkSearchFileName.Location = new Point(125, 4);
            chkSearchFileName.Margin = new Padding(0, 4, 24, 4);
            chkSearchFileName.Name = "chkSearchFileName";
            chkSearchFileName.Size = new Size(113, 29);
            chkSearchFileName.TabIndex = 1;
            chkSearchFileName.Text = "File name";
            chkSearchFileName.UseVisualStyleBackColor = true;
            //
            // chkSearchFolderName
            //
            chkSearchFolderName.AutoSize = true;
            chkSearchFolderName.Location = new Point(262, 4);
            chkSearchFolderName.Margin = new Padding(0, 4, 0, 4);
            chkSearchFolderName.Name = "chkSearchFolderName";
            chkSearchFolderName.Size = new Size(137, 29);
            chkSearchFolderName.TabIndex = 2;
            chkSearchFolderName.Text = "Folder name";
            chkSearchFolderName.UseVisualStyleBackColor = true;
            //
            // flowOptions
            //
            flowOptions.AutoSize = true;
            flowOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowOptions.Controls.Add(chkSubfolders);
            flowOptions.Controls.Add(chkCaseSensitive);
            flowOptions.Controls.Add(chkRegex);
            flowOptions.Controls.Add(chkExactWord);
            flowOptions.Location = new Point(120, 168);
            flowOptions.Name = "flowOptions";
            flowOptions.Size = new Size(612, 37);
            flowOptions.TabIndex = 6;
            flowOptions.WrapContents = false;
            //
            // chkSubfolders
            //
            chkSubfolders.AutoSize = true;
            chkSubfolders.Checked = true;
            chkSubfolders.CheckState = CheckState.Checked;
            chkSubfolders.Location = new Point(0, 4);
            chkSubfolders.Margin = new Padding(0, 4, 24, 4);
            chkSubfolders.Name = "chkSubfolders";
            chkSubfolders.Size = new Size(184, 29);
            chkSubfolders.TabIndex = 0;
            chkSubfolders.Text = "Include subfolders";
            chkSubfolders.UseVisualStyleBackColor = true;
            //
            // chkCaseSensitive
            //
            chkCaseSensitive.AutoSize = true;
            chkCaseSensitive.Location = new Point(208, 4);
            chkCaseSensitive.Margin = new Padding(0, 4, 24, 4);
            chkCaseSensitive.Name = "chkCaseSensitive";
            chkCaseSensitive.Size = new Size(147, 29);
            chkCaseSensitive.TabIndex = 1;
            chkCaseSensitive.Text = "Case sensitive";
            chkCaseSensitive.UseVisualStyleBackColor = true;
            //
            // chkRegex
            //
            chkRegex.AutoSize = true;
            chkRegex.Location = new Point(379, 4);
            chkRegex.Margin = new Padding(0, 4, 24, 4);
            chkRegex.Name = "chkRegex";
            chkRegex.Size = new Size(85, 29);
            chkRegex.TabIndex = 2;
            chkRegex.Text = "Regex";
            chkRegex.UseVisualStyleBackColor = true;
            //
            // chkExactWord
            //
            chkExactWord.AutoSize = true;
            chkExactWord.Location = new Point(488, 4);
            chkExactWord.Margin = new Padding(0, 4, 0, 4);
            chkExactWord.Name = "chkExactWord";
            chkExactWord.Size = new Size(124, 29);
            chkExactWord.TabIndex = 3;
            chkExactWord.Text = "Exact word";
            chkExactWord.UseVisualStyleBackColor = true;
            //
            // lblFolder
            //
            lblFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            lblFolder.AutoSize = true;
            lblFolder.Location = new Point(24, 28);
            lblFolder.Name = "lblFolder";
            lblFolder.Size = new Size(62, 25);
            lblFolder.TabIndex = 100;
            lblFolder.Text = "Folder";
            //
            // lblSearch
            //
            lblSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            lblSearch.AutoSize = true;
            lblSearch.Location = new Point(24, 80);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new Size(64, 25);
            lblSearch.TabIndex = 101;
            lblSearch.Text = "Search";
            //
            // lblSearchBy
            //
            lblSearchBy.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            lblSearchBy.AutoSize = true;
            lblSearchBy.Location = new Point(24, 132);
            lblSearchBy.Name = "lblSearchBy";
            lblSearchBy.Size = new Size(89, 25);
            lblSearchBy.TabIndex = 102;
            lblSearchBy.Text = "Search by";
            //
            // splitMain
            //
            splitMain.Dock = DockStyle.Fill;
            splitMain.Location = new Point(0, 247);
            splitMain.Margin = new Padding(4, 5, 4, 5);
            splitMain.Name = "splitMain";
            splitMain.Orientation = Orientation.Horizontal;
            //
            // splitMain.Panel1
            //
            splitMain.Panel1.Controls.Add(dgvResults);
            //
            // splitMain.Panel2
            //
            splitMain.Panel2.Controls.Add(rtbPreview);
            splitMain.Size = new Size(1263, 621);
            splitMain.SplitterDistance = 377;
            splitMain.SplitterWidth = 7;
            splitMain.TabIndex = 1;
            //
            // dgvResults
            //
            dgvResults.AllowUserToAddRows = false;
            dgvResults.AllowUserToDeleteRows = false;
            dgvResults.AllowUserToResizeRows = false;
            dgvResults.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvResults.BackgroundColor = SystemColors.Window;
            dgvResults.BorderStyle = BorderStyle.Fixed3D;
            dgvResults.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgvResults.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvResults.Columns.AddRange(new DataGridViewColumn[] { colFile, colLine, colPreview });
            dgvResults.ContextMenuStrip = cmsResults;
            dgvResults.Dock = DockStyle.Fill;
            dgvResults.GridColor = Color.FromArgb(228, 228, 228);
            dgvResults.Location = new Point(0, 0);
            dgvResults.Margin = new Padding(4, 5, 4, 5);
            dgvResults.MultiSelect = false;
            dgvResults.Name = "dgvResults";
            dgvResults.ReadOnly = true;
            dgvResults.RowHeadersVisible = false;
            dgvResults.RowHeadersWidth = 62;
            dgvResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvResults.Size = new Size(1263, 377);
            dgvResults.TabIndex = 0;
            dgvResults.CellClick += DgvResults_CellClick;
            dgvResults.SelectionChanged += DgvResults_SelectionChanged;
            //
            // colFile
            //
            colFile.FillWeight = 35F;
            colFile.HeaderText = "File";
            colFile.MinimumWidth = 120;
            colFile.Name = "colFile";
            colFile.ReadOnly = true;
            //
            // colLine
            //
            colLine.FillWeight = 8F;
            colLine.HeaderText = "Line";
            colLine.MinimumWidth = 50;
            colLine.Name = "colLine";
            colLine.ReadOnly = true;
            //
            // colPreview
            //
            colPreview.FillWeight = 57F;
            colPreview.HeaderText = "Preview";
            colPreview.MinimumWidth = 200;
            colPreview.Name = "colPreview";
            colPreview.ReadOnly = true;
            //
            // rtbPreview
            //
            rtbPreview.BackColor = SystemColors.Window;
            rtbPreview.DetectUrls = false;
            rtbPreview.Dock = DockStyle.Fill;
            rtbPreview.Font = new Font("Consolas", 9.75F);
            rtbPreview.Location = new Point(0, 0);
            rtbPreview.Margin = new Padding(4, 5, 4, 5);
            rtbPreview.Name = "rtbPreview";
            rtbPreview.ReadOnly = true;
            rtbPreview.Size = new Size(1263, 237);
            rtbPreview.TabIndex = 0;
            rtbPreview.Text = "";
            rtbPreview.WordWrap = false;
            //
            // pnlStatus
            //
            pnlStatus.Controls.Add(lblStatus);
            pnlStatus.Controls.Add(progressBar);
            pnlStatus.Dock = DockStyle.Bottom;
            pnlStatus.Location = new Point(0, 868);
            pnlStatus.MinimumSize = new Size(0, 40);
            pnlStatus.Name = "pnlStatus";
            pnlStatus.Padding = new Padding(24, 6, 24, 6);
            pnlStatus.Size = new Size(1263, 40);
            pnlStatus.TabIndex = 2;
            //
            // lblStatus
            //
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.Font = new Font("Segoe UI", 9.25F);
            lblStatus.Location = new Point(184, 6);
            lblStatus.Name = "lblStatus";
            lblStatus.Padding = new Padding(0, 0, 8, 0);
            lblStatus.Size = new Size(1055, 28);
            lblStatus.TabIndex = 1;
            lblStatus.Text = "Ready";
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblStatus.UseCompatibleTextRendering = true;
            //
            // progressBar
            //
            progressBar.Dock = DockStyle.Left;
            progressBar.Location = new Point(24, 6);
            progressBar.Margin = new Padding(0, 2, 12, 2);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(160, 28);
            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.TabIndex = 0;
            progressBar.Visible = false;
            //
            // MainForm
            //
            AutoScaleDimensions = new SizeF(10F, 25F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1263, 908);
            Controls.Add(splitMain);
            Controls.Add(pnlStatus);
            Controls.Add(pnlTop);
            Controls.Add(menuStrip);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip;
            Margin = new Padding(4, 5, 4, 5);
            MinimumSize = new Size(905, 663);
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Windows File Search";
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            cmsResults.ResumeLayout(false);
            pnlTop.ResumeLayout(false);
            pnlTop.PerformLayout();
            flowSearchBy.ResumeLayout(false);
            flowSearchBy.PerformLayout();
            flowOptions.ResumeLayout(false);
            flowOptions.PerformLayout();
            splitMain.Panel1.ResumeLayout(false);
            splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitMain).EndInit();
            splitMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvResults).EndInit();
            pnlStatus.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
