using Dorneno.ADFS.Forms;
using System.ComponentModel;

namespace DrataNo
{
  partial class frmMain
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tpConfigEditor = new System.Windows.Forms.TabPage();
      this.tsMain = new System.Windows.Forms.ToolStrip();
      this.btnSortCategorized = new System.Windows.Forms.ToolStripButton();
      this.btnSortAlphabetical = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
      this.btnCopy = new System.Windows.Forms.ToolStripButton();
      this.btnImport = new System.Windows.Forms.ToolStripButton();
      this.btnExport = new System.Windows.Forms.ToolStripButton();
      this.btnUpgradeDatabase = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.txtSearch = new System.Windows.Forms.ToolStripTextBox();
      this.lblSearch = new System.Windows.Forms.ToolStripLabel();
      this.pgConfig = new DrataNo.TabbedPropertyGrid();
      this.tpSetLogging = new System.Windows.Forms.TabPage();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.lstApplications = new System.Windows.Forms.ListBox();
      this.tsToolbar = new System.Windows.Forms.ToolStrip();
      this.tsbOpenLogfile = new System.Windows.Forms.ToolStripButton();
      this.tsbDeleteLogfiles = new System.Windows.Forms.ToolStripButton();
      this.tsbOpenProfiling = new System.Windows.Forms.ToolStripButton();
      this.tsbDeleteProfiling = new System.Windows.Forms.ToolStripButton();
      this.pgViewer = new System.Windows.Forms.PropertyGrid();
      this.tpLicenseOptions = new System.Windows.Forms.TabPage();
      this.cmbPostcode = new System.Windows.Forms.ComboBox();
      this.lblPostcode = new System.Windows.Forms.Label();
      this.txtModules = new System.Windows.Forms.TextBox();
      this.lblModules = new System.Windows.Forms.Label();
      this.txtLicenseOptions = new System.Windows.Forms.TextBox();
      this.btnApply = new System.Windows.Forms.Button();
      this.txtKey = new System.Windows.Forms.TextBox();
      this.lblKey = new System.Windows.Forms.Label();
      this.nudDSP = new System.Windows.Forms.NumericUpDown();
      this.lblDSP = new System.Windows.Forms.Label();
      this.nudDDirect = new System.Windows.Forms.NumericUpDown();
      this.lblDDirect = new System.Windows.Forms.Label();
      this.nudInputStation = new System.Windows.Forms.NumericUpDown();
      this.lblInputStation = new System.Windows.Forms.Label();
      this.nudViewClients = new System.Windows.Forms.NumericUpDown();
      this.lblViewClients = new System.Windows.Forms.Label();
      this.nudUsers = new System.Windows.Forms.NumericUpDown();
      this.lblUsers = new System.Windows.Forms.Label();
      this.lblLicenseOptions = new System.Windows.Forms.Label();
      this.txtCompany = new System.Windows.Forms.TextBox();
      this.lblCompany = new System.Windows.Forms.Label();
      this.tpAdfsConfig = new System.Windows.Forms.TabPage();
      this.pgAdfsConfig = new DrataNo.TabbedPropertyGrid();
      this.tmrMsg = new System.Windows.Forms.Timer(this.components);
      this.pnlWarningBox = new System.Windows.Forms.Panel();
      this.btnCloseWarning = new System.Windows.Forms.Button();
      this.pbWarningIcon = new System.Windows.Forms.PictureBox();
      this.lblWarningMessage = new System.Windows.Forms.Label();
      this.tabControl1.SuspendLayout();
      this.tpConfigEditor.SuspendLayout();
      this.tsMain.SuspendLayout();
      this.tpSetLogging.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.tsToolbar.SuspendLayout();
      this.tpLicenseOptions.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudDSP)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudDDirect)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudInputStation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudViewClients)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudUsers)).BeginInit();
      this.tpAdfsConfig.SuspendLayout();
      this.pnlWarningBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbWarningIcon)).BeginInit();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tpConfigEditor);
      this.tabControl1.Controls.Add(this.tpSetLogging);
      this.tabControl1.Controls.Add(this.tpLicenseOptions);
      this.tabControl1.Controls.Add(this.tpAdfsConfig);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(584, 483);
      this.tabControl1.TabIndex = 0;
      this.tabControl1.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Selecting);
      // 
      // tpConfigEditor
      // 
      this.tpConfigEditor.Controls.Add(this.tsMain);
      this.tpConfigEditor.Controls.Add(this.pgConfig);
      this.tpConfigEditor.Location = new System.Drawing.Point(4, 22);
      this.tpConfigEditor.Name = "tpConfigEditor";
      this.tpConfigEditor.Padding = new System.Windows.Forms.Padding(3);
      this.tpConfigEditor.Size = new System.Drawing.Size(576, 457);
      this.tpConfigEditor.TabIndex = 0;
      this.tpConfigEditor.Text = "Configuration";
      this.tpConfigEditor.UseVisualStyleBackColor = true;
      // 
      // tsMain
      // 
      this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSortCategorized,
            this.btnSortAlphabetical,
            this.toolStripSeparator,
            this.btnCopy,
            this.btnImport,
            this.btnExport,
            this.btnUpgradeDatabase,
            this.toolStripSeparator1,
            this.txtSearch,
            this.lblSearch});
      this.tsMain.Location = new System.Drawing.Point(3, 3);
      this.tsMain.Name = "tsMain";
      this.tsMain.Size = new System.Drawing.Size(570, 25);
      this.tsMain.TabIndex = 6;
      this.tsMain.Text = "toolStrip1";
      // 
      // btnSortCategorized
      // 
      this.btnSortCategorized.Checked = true;
      this.btnSortCategorized.CheckState = System.Windows.Forms.CheckState.Checked;
      this.btnSortCategorized.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnSortCategorized.Image = ((System.Drawing.Image)(resources.GetObject("btnSortCategorized.Image")));
      this.btnSortCategorized.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnSortCategorized.Name = "btnSortCategorized";
      this.btnSortCategorized.Size = new System.Drawing.Size(23, 22);
      this.btnSortCategorized.Text = "Categorized";
      this.btnSortCategorized.ToolTipText = "Categorized";
      this.btnSortCategorized.Click += new System.EventHandler(this.btnSortCategorized_Click);
      // 
      // btnSortAlphabetical
      // 
      this.btnSortAlphabetical.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnSortAlphabetical.Image = ((System.Drawing.Image)(resources.GetObject("btnSortAlphabetical.Image")));
      this.btnSortAlphabetical.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnSortAlphabetical.Name = "btnSortAlphabetical";
      this.btnSortAlphabetical.Size = new System.Drawing.Size(23, 22);
      this.btnSortAlphabetical.Text = "Alphabetical";
      this.btnSortAlphabetical.ToolTipText = "Alphabetical";
      this.btnSortAlphabetical.Click += new System.EventHandler(this.btnSortAlphabetical_Click);
      // 
      // toolStripSeparator
      // 
      this.toolStripSeparator.Name = "toolStripSeparator";
      this.toolStripSeparator.Size = new System.Drawing.Size(6, 25);
      // 
      // btnCopy
      // 
      this.btnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnCopy.Image = ((System.Drawing.Image)(resources.GetObject("btnCopy.Image")));
      this.btnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnCopy.Name = "btnCopy";
      this.btnCopy.Size = new System.Drawing.Size(23, 22);
      this.btnCopy.Text = "&Copy";
      this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
      // 
      // btnImport
      // 
      this.btnImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnImport.Image = ((System.Drawing.Image)(resources.GetObject("btnImport.Image")));
      this.btnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnImport.Name = "btnImport";
      this.btnImport.Size = new System.Drawing.Size(23, 22);
      this.btnImport.Text = "&Import";
      this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
      // 
      // btnExport
      // 
      this.btnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
      this.btnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnExport.Name = "btnExport";
      this.btnExport.Size = new System.Drawing.Size(23, 22);
      this.btnExport.Text = "&Export";
      this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
      // 
      // btnUpgradeDatabase
      // 
      this.btnUpgradeDatabase.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnUpgradeDatabase.Image = ((System.Drawing.Image)(resources.GetObject("btnUpgradeDatabase.Image")));
      this.btnUpgradeDatabase.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnUpgradeDatabase.Name = "btnUpgradeDatabase";
      this.btnUpgradeDatabase.Size = new System.Drawing.Size(23, 22);
      this.btnUpgradeDatabase.Text = "&Upgrade database";
      this.btnUpgradeDatabase.Click += new System.EventHandler(this.btnUpgradeDatabase_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // txtSearch
      // 
      this.txtSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.txtSearch.Name = "txtSearch";
      this.txtSearch.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
      this.txtSearch.Size = new System.Drawing.Size(200, 25);
      this.txtSearch.TextBox.MinimumSize = this.txtSearch.Size;
      this.txtSearch.ToolTipText = "Search settings by name, description or category";
      this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
      // 
      // lblSearch
      // 
      this.lblSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.lblSearch.Name = "lblSearch";
      this.lblSearch.Size = new System.Drawing.Size(45, 22);
      this.lblSearch.Text = "Search:";
      this.lblSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // pgConfig
      // 
      this.pgConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pgConfig.BrowsableProperties = null;
      this.pgConfig.CommandsBackColor = System.Drawing.SystemColors.Control;
      this.pgConfig.HiddenAttributes = null;
      this.pgConfig.HiddenProperties = null;
      this.pgConfig.Location = new System.Drawing.Point(0, 31);
      this.pgConfig.Name = "pgConfig";
      this.pgConfig.Size = new System.Drawing.Size(572, 423);
      this.pgConfig.TabIndex = 5;
      this.pgConfig.ToolbarVisible = false;
      this.pgConfig.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.pgConfig_SelectedGridItemChanged);
      // 
      // tpSetLogging
      // 
      this.tpSetLogging.Controls.Add(this.splitContainer1);
      this.tpSetLogging.Location = new System.Drawing.Point(4, 22);
      this.tpSetLogging.Name = "tpSetLogging";
      this.tpSetLogging.Padding = new System.Windows.Forms.Padding(3);
      this.tpSetLogging.Size = new System.Drawing.Size(576, 457);
      this.tpSetLogging.TabIndex = 1;
      this.tpSetLogging.Text = "Logging";
      this.tpSetLogging.UseVisualStyleBackColor = true;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(3, 3);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.lstApplications);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.tsToolbar);
      this.splitContainer1.Panel2.Controls.Add(this.pgViewer);
      this.splitContainer1.Size = new System.Drawing.Size(570, 451);
      this.splitContainer1.SplitterDistance = 219;
      this.splitContainer1.TabIndex = 1;
      // 
      // lstApplications
      // 
      this.lstApplications.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lstApplications.FormattingEnabled = true;
      this.lstApplications.Location = new System.Drawing.Point(0, 0);
      this.lstApplications.Name = "lstApplications";
      this.lstApplications.Size = new System.Drawing.Size(570, 219);
      this.lstApplications.TabIndex = 4;
      this.lstApplications.SelectedValueChanged += new System.EventHandler(this.lstApplications_SelectedValueChanged);
      // 
      // tsToolbar
      // 
      this.tsToolbar.AutoSize = false;
      this.tsToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbOpenLogfile,
            this.tsbDeleteLogfiles,
            this.tsbOpenProfiling,
            this.tsbDeleteProfiling});
      this.tsToolbar.Location = new System.Drawing.Point(0, 0);
      this.tsToolbar.Name = "tsToolbar";
      this.tsToolbar.Size = new System.Drawing.Size(570, 25);
      this.tsToolbar.TabIndex = 6;
      this.tsToolbar.Text = "Toolbar";
      // 
      // tsbOpenLogfile
      // 
      this.tsbOpenLogfile.Image = ((System.Drawing.Image)(resources.GetObject("tsbOpenLogfile.Image")));
      this.tsbOpenLogfile.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbOpenLogfile.Name = "tsbOpenLogfile";
      this.tsbOpenLogfile.Size = new System.Drawing.Size(92, 22);
      this.tsbOpenLogfile.Text = "Open logfile";
      this.tsbOpenLogfile.ToolTipText = "Open logfile";
      this.tsbOpenLogfile.Click += new System.EventHandler(this.tsbOpenLogfile_Click);
      // 
      // tsbDeleteLogfiles
      // 
      this.tsbDeleteLogfiles.Image = ((System.Drawing.Image)(resources.GetObject("tsbDeleteLogfiles.Image")));
      this.tsbDeleteLogfiles.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbDeleteLogfiles.Name = "tsbDeleteLogfiles";
      this.tsbDeleteLogfiles.Size = new System.Drawing.Size(101, 22);
      this.tsbDeleteLogfiles.Text = "Delete logfiles";
      this.tsbDeleteLogfiles.ToolTipText = "Delete all logfiles for the selected application.";
      this.tsbDeleteLogfiles.Click += new System.EventHandler(this.tsbDeleteLogfiles_Click);
      // 
      // tsbOpenProfiling
      // 
      this.tsbOpenProfiling.Image = ((System.Drawing.Image)(resources.GetObject("tsbOpenProfiling.Image")));
      this.tsbOpenProfiling.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbOpenProfiling.Name = "tsbOpenProfiling";
      this.tsbOpenProfiling.Size = new System.Drawing.Size(140, 22);
      this.tsbOpenProfiling.Text = "Open profiling logfile";
      this.tsbOpenProfiling.Click += new System.EventHandler(this.tsbOpenProfiling_Click);
      // 
      // tsbDeleteProfiling
      // 
      this.tsbDeleteProfiling.Image = ((System.Drawing.Image)(resources.GetObject("tsbDeleteProfiling.Image")));
      this.tsbDeleteProfiling.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tsbDeleteProfiling.Name = "tsbDeleteProfiling";
      this.tsbDeleteProfiling.Size = new System.Drawing.Size(138, 22);
      this.tsbDeleteProfiling.Text = "Delete profile logfiles";
      this.tsbDeleteProfiling.ToolTipText = "Delete all profile logfiles for the selected application.";
      this.tsbDeleteProfiling.Click += new System.EventHandler(this.tsbDeleteProfiling_Click);
      // 
      // pgViewer
      // 
      this.pgViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pgViewer.Location = new System.Drawing.Point(3, 28);
      this.pgViewer.Name = "pgViewer";
      this.pgViewer.Size = new System.Drawing.Size(564, 197);
      this.pgViewer.TabIndex = 5;
      this.pgViewer.ToolbarVisible = false;
      // 
      // tpLicenseOptions
      // 
      this.tpLicenseOptions.Controls.Add(this.cmbPostcode);
      this.tpLicenseOptions.Controls.Add(this.lblPostcode);
      this.tpLicenseOptions.Controls.Add(this.txtModules);
      this.tpLicenseOptions.Controls.Add(this.lblModules);
      this.tpLicenseOptions.Controls.Add(this.txtLicenseOptions);
      this.tpLicenseOptions.Controls.Add(this.btnApply);
      this.tpLicenseOptions.Controls.Add(this.txtKey);
      this.tpLicenseOptions.Controls.Add(this.lblKey);
      this.tpLicenseOptions.Controls.Add(this.nudDSP);
      this.tpLicenseOptions.Controls.Add(this.lblDSP);
      this.tpLicenseOptions.Controls.Add(this.nudDDirect);
      this.tpLicenseOptions.Controls.Add(this.lblDDirect);
      this.tpLicenseOptions.Controls.Add(this.nudInputStation);
      this.tpLicenseOptions.Controls.Add(this.lblInputStation);
      this.tpLicenseOptions.Controls.Add(this.nudViewClients);
      this.tpLicenseOptions.Controls.Add(this.lblViewClients);
      this.tpLicenseOptions.Controls.Add(this.nudUsers);
      this.tpLicenseOptions.Controls.Add(this.lblUsers);
      this.tpLicenseOptions.Controls.Add(this.lblLicenseOptions);
      this.tpLicenseOptions.Controls.Add(this.txtCompany);
      this.tpLicenseOptions.Controls.Add(this.lblCompany);
      this.tpLicenseOptions.Location = new System.Drawing.Point(4, 22);
      this.tpLicenseOptions.Name = "tpLicenseOptions";
      this.tpLicenseOptions.Padding = new System.Windows.Forms.Padding(3);
      this.tpLicenseOptions.Size = new System.Drawing.Size(576, 457);
      this.tpLicenseOptions.TabIndex = 2;
      this.tpLicenseOptions.Text = "License settings";
      this.tpLicenseOptions.UseVisualStyleBackColor = true;
      // 
      // cmbPostcode
      // 
      this.cmbPostcode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbPostcode.FormattingEnabled = true;
      this.cmbPostcode.Location = new System.Drawing.Point(117, 142);
      this.cmbPostcode.Name = "cmbPostcode";
      this.cmbPostcode.Size = new System.Drawing.Size(120, 21);
      this.cmbPostcode.TabIndex = 20;
      // 
      // lblPostcode
      // 
      this.lblPostcode.AutoSize = true;
      this.lblPostcode.Location = new System.Drawing.Point(8, 145);
      this.lblPostcode.Name = "lblPostcode";
      this.lblPostcode.Size = new System.Drawing.Size(55, 13);
      this.lblPostcode.TabIndex = 19;
      this.lblPostcode.Text = "&Postcode:";
      // 
      // txtModules
      // 
      this.txtModules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtModules.Location = new System.Drawing.Point(117, 101);
      this.txtModules.Multiline = true;
      this.txtModules.Name = "txtModules";
      this.txtModules.Size = new System.Drawing.Size(357, 35);
      this.txtModules.TabIndex = 18;
      // 
      // lblModules
      // 
      this.lblModules.AutoSize = true;
      this.lblModules.Location = new System.Drawing.Point(8, 104);
      this.lblModules.Name = "lblModules";
      this.lblModules.Size = new System.Drawing.Size(50, 13);
      this.lblModules.TabIndex = 17;
      this.lblModules.Text = "&Modules:";
      // 
      // txtLicenseOptions
      // 
      this.txtLicenseOptions.Location = new System.Drawing.Point(117, 75);
      this.txtLicenseOptions.Name = "txtLicenseOptions";
      this.txtLicenseOptions.Size = new System.Drawing.Size(120, 20);
      this.txtLicenseOptions.TabIndex = 3;
      // 
      // btnApply
      // 
      this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnApply.Location = new System.Drawing.Point(401, 428);
      this.btnApply.Name = "btnApply";
      this.btnApply.Size = new System.Drawing.Size(75, 23);
      this.btnApply.TabIndex = 16;
      this.btnApply.Text = "&Apply";
      this.btnApply.UseVisualStyleBackColor = true;
      this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
      // 
      // txtKey
      // 
      this.txtKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtKey.Location = new System.Drawing.Point(117, 49);
      this.txtKey.Name = "txtKey";
      this.txtKey.Size = new System.Drawing.Size(357, 20);
      this.txtKey.TabIndex = 15;
      // 
      // lblKey
      // 
      this.lblKey.AutoSize = true;
      this.lblKey.Location = new System.Drawing.Point(8, 52);
      this.lblKey.Name = "lblKey";
      this.lblKey.Size = new System.Drawing.Size(67, 13);
      this.lblKey.TabIndex = 14;
      this.lblKey.Text = "License &key:";
      // 
      // nudDSP
      // 
      this.nudDSP.Location = new System.Drawing.Point(117, 273);
      this.nudDSP.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.nudDSP.Name = "nudDSP";
      this.nudDSP.Size = new System.Drawing.Size(120, 20);
      this.nudDSP.TabIndex = 13;
      // 
      // lblDSP
      // 
      this.lblDSP.AutoSize = true;
      this.lblDSP.Location = new System.Drawing.Point(8, 275);
      this.lblDSP.Name = "lblDSP";
      this.lblDSP.Size = new System.Drawing.Size(60, 13);
      this.lblDSP.TabIndex = 12;
      this.lblDSP.Text = "D&SP users:";
      // 
      // nudDDirect
      // 
      this.nudDDirect.Location = new System.Drawing.Point(117, 247);
      this.nudDDirect.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.nudDDirect.Name = "nudDDirect";
      this.nudDDirect.Size = new System.Drawing.Size(120, 20);
      this.nudDDirect.TabIndex = 11;
      // 
      // lblDDirect
      // 
      this.lblDDirect.AutoSize = true;
      this.lblDDirect.Location = new System.Drawing.Point(8, 249);
      this.lblDDirect.Name = "lblDDirect";
      this.lblDDirect.Size = new System.Drawing.Size(93, 13);
      this.lblDDirect.TabIndex = 10;
      this.lblDDirect.Text = "JOIN &Direct users:";
      // 
      // nudInputStation
      // 
      this.nudInputStation.Location = new System.Drawing.Point(117, 221);
      this.nudInputStation.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.nudInputStation.Name = "nudInputStation";
      this.nudInputStation.Size = new System.Drawing.Size(120, 20);
      this.nudInputStation.TabIndex = 9;
      // 
      // lblInputStation
      // 
      this.lblInputStation.AutoSize = true;
      this.lblInputStation.Location = new System.Drawing.Point(8, 223);
      this.lblInputStation.Name = "lblInputStation";
      this.lblInputStation.Size = new System.Drawing.Size(72, 13);
      this.lblInputStation.TabIndex = 8;
      this.lblInputStation.Text = "&Workstations:";
      // 
      // nudViewClients
      // 
      this.nudViewClients.Location = new System.Drawing.Point(117, 195);
      this.nudViewClients.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.nudViewClients.Name = "nudViewClients";
      this.nudViewClients.Size = new System.Drawing.Size(120, 20);
      this.nudViewClients.TabIndex = 7;
      // 
      // lblViewClients
      // 
      this.lblViewClients.AutoSize = true;
      this.lblViewClients.Location = new System.Drawing.Point(8, 197);
      this.lblViewClients.Name = "lblViewClients";
      this.lblViewClients.Size = new System.Drawing.Size(66, 13);
      this.lblViewClients.TabIndex = 6;
      this.lblViewClients.Text = "&View clients:";
      // 
      // nudUsers
      // 
      this.nudUsers.Location = new System.Drawing.Point(117, 169);
      this.nudUsers.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.nudUsers.Name = "nudUsers";
      this.nudUsers.Size = new System.Drawing.Size(120, 20);
      this.nudUsers.TabIndex = 5;
      // 
      // lblUsers
      // 
      this.lblUsers.AutoSize = true;
      this.lblUsers.Location = new System.Drawing.Point(8, 171);
      this.lblUsers.Name = "lblUsers";
      this.lblUsers.Size = new System.Drawing.Size(37, 13);
      this.lblUsers.TabIndex = 4;
      this.lblUsers.Text = "&Users:";
      // 
      // lblLicenseOptions
      // 
      this.lblLicenseOptions.AutoSize = true;
      this.lblLicenseOptions.Location = new System.Drawing.Point(8, 78);
      this.lblLicenseOptions.Name = "lblLicenseOptions";
      this.lblLicenseOptions.Size = new System.Drawing.Size(84, 13);
      this.lblLicenseOptions.TabIndex = 2;
      this.lblLicenseOptions.Text = "License &options:";
      // 
      // txtCompany
      // 
      this.txtCompany.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtCompany.Location = new System.Drawing.Point(117, 23);
      this.txtCompany.Name = "txtCompany";
      this.txtCompany.Size = new System.Drawing.Size(357, 20);
      this.txtCompany.TabIndex = 1;
      // 
      // lblCompany
      // 
      this.lblCompany.AutoSize = true;
      this.lblCompany.Location = new System.Drawing.Point(8, 26);
      this.lblCompany.Name = "lblCompany";
      this.lblCompany.Size = new System.Drawing.Size(83, 13);
      this.lblCompany.TabIndex = 0;
      this.lblCompany.Text = "Company &name:";
      // 
      // tpAdfsConfig
      // 
      this.tpAdfsConfig.Controls.Add(this.pgAdfsConfig);
      this.tpAdfsConfig.Location = new System.Drawing.Point(4, 22);
      this.tpAdfsConfig.Name = "tpAdfsConfig";
      this.tpAdfsConfig.Padding = new System.Windows.Forms.Padding(3);
      this.tpAdfsConfig.Size = new System.Drawing.Size(576, 457);
      this.tpAdfsConfig.TabIndex = 3;
      this.tpAdfsConfig.Text = "ADFS";
      this.tpAdfsConfig.UseVisualStyleBackColor = true;
      // 
      // pgAdfsConfig
      // 
      this.pgAdfsConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pgAdfsConfig.BrowsableProperties = null;
      this.pgAdfsConfig.CommandsBackColor = System.Drawing.SystemColors.Control;
      this.pgAdfsConfig.HiddenAttributes = null;
      this.pgAdfsConfig.HiddenProperties = null;
      this.pgAdfsConfig.Location = new System.Drawing.Point(0, 4);
      this.pgAdfsConfig.Name = "pgAdfsConfig";
      this.pgAdfsConfig.Size = new System.Drawing.Size(572, 450);
      this.pgAdfsConfig.TabIndex = 0;
      this.pgAdfsConfig.ToolbarVisible = false;
      // 
      // tmrMsg
      // 
      this.tmrMsg.Interval = 5000;
      this.tmrMsg.Tick += new System.EventHandler(this.tmrMsg_Tick);
      // 
      // pnlWarningBox
      // 
      this.pnlWarningBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
      this.pnlWarningBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pnlWarningBox.Controls.Add(this.btnCloseWarning);
      this.pnlWarningBox.Controls.Add(this.pbWarningIcon);
      this.pnlWarningBox.Controls.Add(this.lblWarningMessage);
      this.pnlWarningBox.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnlWarningBox.Location = new System.Drawing.Point(0, 445);
      this.pnlWarningBox.Name = "pnlWarningBox";
      this.pnlWarningBox.Size = new System.Drawing.Size(584, 38);
      this.pnlWarningBox.TabIndex = 8;
      this.pnlWarningBox.Visible = false;
      // 
      // btnCloseWarning
      // 
      this.btnCloseWarning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCloseWarning.Font = new System.Drawing.Font("Marlett", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
      this.btnCloseWarning.Location = new System.Drawing.Point(545, 7);
      this.btnCloseWarning.Name = "btnCloseWarning";
      this.btnCloseWarning.Size = new System.Drawing.Size(25, 21);
      this.btnCloseWarning.TabIndex = 2;
      this.btnCloseWarning.Text = "r";
      this.btnCloseWarning.UseVisualStyleBackColor = true;
      this.btnCloseWarning.Click += new System.EventHandler(this.btnCloseWarning_Click);
      // 
      // pbWarningIcon
      // 
      this.pbWarningIcon.Image = ((System.Drawing.Image)(resources.GetObject("pbWarningIcon.Image")));
      this.pbWarningIcon.Location = new System.Drawing.Point(3, 3);
      this.pbWarningIcon.MaximumSize = new System.Drawing.Size(32, 32);
      this.pbWarningIcon.MinimumSize = new System.Drawing.Size(32, 32);
      this.pbWarningIcon.Name = "pbWarningIcon";
      this.pbWarningIcon.Size = new System.Drawing.Size(32, 32);
      this.pbWarningIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbWarningIcon.TabIndex = 1;
      this.pbWarningIcon.TabStop = false;
      // 
      // lblWarningMessage
      // 
      this.lblWarningMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblWarningMessage.Location = new System.Drawing.Point(41, 4);
      this.lblWarningMessage.Name = "lblWarningMessage";
      this.lblWarningMessage.Size = new System.Drawing.Size(498, 29);
      this.lblWarningMessage.TabIndex = 0;
      this.lblWarningMessage.Text = "Changes will not take effect until you restart Blah";
      this.lblWarningMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // frmMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(584, 483);
      this.Controls.Add(this.pnlWarningBox);
      this.Controls.Add(this.tabControl1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.KeyPreview = true;
      this.MinimumSize = new System.Drawing.Size(450, 517);
      this.Name = "frmMain";
      this.Text = "JOIN Configuration Editor";
      this.Load += new System.EventHandler(this.frmMain_Load);
      this.tabControl1.ResumeLayout(false);
      this.tpConfigEditor.ResumeLayout(false);
      this.tpConfigEditor.PerformLayout();
      this.tsMain.ResumeLayout(false);
      this.tsMain.PerformLayout();
      this.tpSetLogging.ResumeLayout(false);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.tsToolbar.ResumeLayout(false);
      this.tsToolbar.PerformLayout();
      this.tpLicenseOptions.ResumeLayout(false);
      this.tpLicenseOptions.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudDSP)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudDDirect)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudInputStation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudViewClients)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.nudUsers)).EndInit();
      this.tpAdfsConfig.ResumeLayout(false);
      this.pnlWarningBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbWarningIcon)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tpConfigEditor;
    private System.Windows.Forms.TabPage tpAdfsConfig;
    private System.Windows.Forms.ToolStrip tsMain;
    private System.Windows.Forms.ToolStripButton btnSortCategorized;
    private System.Windows.Forms.ToolStripButton btnSortAlphabetical;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
    private System.Windows.Forms.ToolStripButton btnCopy;
    private TabbedPropertyGrid pgConfig;
    private TabbedPropertyGrid pgAdfsConfig;
    private System.Windows.Forms.TabPage tpSetLogging;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.ListBox lstApplications;
    private System.Windows.Forms.ToolStrip tsToolbar;
    private System.Windows.Forms.ToolStripButton tsbOpenLogfile;
    private System.Windows.Forms.ToolStripButton tsbOpenProfiling;
    private System.Windows.Forms.PropertyGrid pgViewer;
    private System.Windows.Forms.Timer tmrMsg;
    private System.Windows.Forms.ToolStripButton tsbDeleteLogfiles;
    private System.Windows.Forms.ToolStripButton tsbDeleteProfiling;
    private System.Windows.Forms.TabPage tpLicenseOptions;
    private System.Windows.Forms.Label lblCompany;
    private System.Windows.Forms.NumericUpDown nudUsers;
    private System.Windows.Forms.Label lblUsers;
    private System.Windows.Forms.Label lblLicenseOptions;
    private System.Windows.Forms.TextBox txtCompany;
    private System.Windows.Forms.TextBox txtKey;
    private System.Windows.Forms.Label lblKey;
    private System.Windows.Forms.NumericUpDown nudDSP;
    private System.Windows.Forms.Label lblDSP;
    private System.Windows.Forms.NumericUpDown nudDDirect;
    private System.Windows.Forms.Label lblDDirect;
    private System.Windows.Forms.NumericUpDown nudInputStation;
    private System.Windows.Forms.Label lblInputStation;
    private System.Windows.Forms.NumericUpDown nudViewClients;
    private System.Windows.Forms.Label lblViewClients;
    private System.Windows.Forms.Button btnApply;
    private System.Windows.Forms.Panel pnlWarningBox;
    private System.Windows.Forms.Button btnCloseWarning;
    private System.Windows.Forms.PictureBox pbWarningIcon;
    private System.Windows.Forms.Label lblWarningMessage;
    private System.Windows.Forms.TextBox txtLicenseOptions;
    private System.Windows.Forms.ToolStripButton btnImport;
    private System.Windows.Forms.ToolStripButton btnExport;
    private System.Windows.Forms.TextBox txtModules;
    private System.Windows.Forms.Label lblModules;
    private System.Windows.Forms.Label lblPostcode;
    private System.Windows.Forms.ComboBox cmbPostcode;
    private System.Windows.Forms.ToolStripButton btnUpgradeDatabase;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripTextBox txtSearch;
    private System.Windows.Forms.ToolStripLabel lblSearch;
  }
}
