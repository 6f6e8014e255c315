/*
 * Runs a login dialog that first picks an admin configuration and then authenticates the user
 * against it, either locally (password or LDAP) or through ADFS. Loading the form fills the
 * configuration list from the admin ini file, plus the customer list on an online server, and
 * selecting an entry rebuilds the application object that every later check reads. The chosen
 * configuration decides whether the ADFS link and the local group box are offered. On a successful
 * login, Username holds the user's name and the form closes. After Cancel, Username is empty.
 * Showing the form, or choosing another configuration, can start an Azure Active Directory group
 * synchronization.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dorneno.ML.Config;

namespace DrataNo
{
    public class frmLogin : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblConfig;
        private System.Windows.Forms.ComboBox cmbConfiguration;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.LinkLabel llADFS;
        private System.Windows.Forms.GroupBox gbxLocalLogin;
        private System.Windows.Forms.TextBox txtPassword;        
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblUser;
        private Dorneno.DornenoApp.App m_App = null;
        private System.Windows.Forms.TextBox txtStatus;
        /// <summary>
        /// Set when the ADFS dialog ends with Error or throws. While it is set,
        /// UserMustUseAdfsLogin stops forcing ADFS, so local login stays possible. It is cleared at
        /// the start of each ADFS attempt and on every configuration change.
        /// </summary>
        private bool m_bAdfsException = false;
        /// <summary>
        /// Guards AadSync so it runs at most once until UpdateAdfsLinkLabel clears the flag for an
        /// ADFS-enabled configuration. It starts false, so the Shown event can trigger the first
        /// sync.
        /// </summary>
        private bool m_bAadSyncDone = false;
        /// <summary>
        /// Stays false until Load has finished, so the SelectedIndexChanged raised by Load's own
        /// SelectedIndex assignment skips the ADFS refresh and the sync.
        /// </summary>
        private bool m_bFormLoaded = false;

        // m_sUsername is returned by Username
        private string m_sUsername = null;
        /// <summary>
        /// Filled on a successful login with the same value SelectedConfiguration would return at
        /// that moment.
        /// </summary>
        private string m_sConfiguration = null;

        public frmLogin()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public Dorneno.DornenoApp.App Application 
        {
            get
            {
                // Creation is lazy and not cached on failure. If CreateDornenoApp returns null,
                // every later access tries again, and callers must handle null.
                if (m_App == null)
                    m_App = CreateDornenoApp(this.SelectedConfiguration);
                return m_App;
            }
            set { m_App = value; }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            btnOk = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            lblConfig = new System.Windows.Forms.Label();
            cmbConfiguration = new System.Windows.Forms.ComboBox();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            llADFS = new System.Windows.Forms.LinkLabel();
            gbxLocalLogin = new System.Windows.Forms.GroupBox();
            txtPassword = new System.Windows.Forms.TextBox();
            txtUser = new System.Windows.Forms.TextBox();
            lblPassword = new System.Windows.Forms.Label();
            lblUser = new System.Windows.Forms.Label();
            txtStatus = new System.Windows.Forms.TextBox();
            gbxLocalLogin.SuspendLayout();
            SuspendLayout();
            // 
            // btnOk
            // 
            btnOk.Location = new System.Drawing.Point(286, 178);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(69, 21);
            btnOk.TabIndex = 5;
            btnOk.Text = "&OK";
            btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(361, 178);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(69, 21);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "&Cancel";
            btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblConfig
            // 
            lblConfig.AutoSize = true;
            lblConfig.Location = new System.Drawing.Point(13, 15);
            lblConfig.Name = "lblConfig";
            lblConfig.Size = new System.Drawing.Size(72, 13);
            lblConfig.TabIndex = 7;
            lblConfig.Text = "Con&figuration:";
            // 
            // cmbConfiguration
            // 
            cmbConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            cmbConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbConfiguration.FormattingEnabled = true;
            cmbConfiguration.Location = new System.Drawing.Point(101, 12);
            cmbConfiguration.Name = "cmbConfiguration";
            cmbConfiguration.Size = new System.Drawing.Size(310, 21);
            cmbConfiguration.TabIndex = 8;
            cmbConfiguration.SelectedIndexChanged += new System.EventHandler(this.cmbConfiguration_SelectedIndexChanged);
            // 
            // llADFS
            // 
            llADFS.AutoSize = true;
            llADFS.Location = new System.Drawing.Point(13, 51);
            llADFS.Name = "llADFS";
            llADFS.Size = new System.Drawing.Size(89, 13);
            llADFS.TabIndex = 9;
            llADFS.TabStop = true;
            llADFS.Text = "Log in with ADFS";
            llADFS.Visible = false;
            llADFS.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llADFS_LinkClicked);
            // 
            // gbxLocalLogin
            // 
            gbxLocalLogin.Controls.Add(txtPassword);
            gbxLocalLogin.Controls.Add(txtUser);
            gbxLocalLogin.Controls.Add(lblPassword);
            gbxLocalLogin.Controls.Add(lblUser);
            gbxLocalLogin.Location = new System.Drawing.Point(7, 84);
            gbxLocalLogin.Name = "gbxLocalLogin";
            gbxLocalLogin.Size = new System.Drawing.Size(423, 78);
            gbxLocalLogin.TabIndex = 4;
            gbxLocalLogin.TabStop = false;
            gbxLocalLogin.Text = "Log in using local password verification";
            // 
            // txtPassword
            // 
            txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            txtPassword.Location = new System.Drawing.Point(94, 45);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new System.Drawing.Size(310, 20);
            txtPassword.TabIndex = 4;
            // 
            // txtUser
            // 
            txtUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            txtUser.Location = new System.Drawing.Point(94, 19);
            txtUser.Name = "txtUser";
            txtUser.Size = new System.Drawing.Size(310, 20);
            txtUser.TabIndex = 2;
            txtUser.Leave += new System.EventHandler(this.txtUser_Leave);
            // 
            // lblPassword
            // 
            lblPassword.AutoSize = true;
            lblPassword.Location = new System.Drawing.Point(6, 48);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new System.Drawing.Size(56, 13);
            lblPassword.TabIndex = 3;
            lblPassword.Text = "&Password:";
            // 
            // lblUser
            // 
            lblUser.AutoSize = true;
            lblUser.Location = new System.Drawing.Point(6, 22);
            lblUser.Name = "lblUser";
            lblUser.Size = new System.Drawing.Size(63, 13);
            lblUser.TabIndex = 1;
            lblUser.Text = "&User Name:";
            // 
            // txtStatus
            // 
            txtStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtStatus.Location = new System.Drawing.Point(16, 182);
            txtStatus.Name = "txtStatus";
            txtStatus.ReadOnly = true;
            txtStatus.Size = new System.Drawing.Size(263, 13);
            txtStatus.TabIndex = 10;
            txtStatus.Text = "Synchronizing AAD groups ...";
            txtStatus.Visible = false;
            // 
            // frmLogin
            // 
            AcceptButton = btnOk;
            BackColor = System.Drawing.SystemColors.Control;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(442, 211);
            Controls.Add(txtStatus);
            Controls.Add(gbxLocalLogin);
            Controls.Add(llADFS);
            Controls.Add(cmbConfiguration);
            Controls.Add(lblConfig);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmLogin";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "JOIN Configuration Editor - Login";
            Load += new System.EventHandler(this.frmLogin_Load);
            Shown += new System.EventHandler(this.frmLogin_Shown);
            gbxLocalLogin.ResumeLayout(false);
            gbxLocalLogin.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        /// <summary>
        /// Reading Application here may create the application object. If it stays null, the click
        /// does nothing except clear the password.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (Application != null)
                {
                    // Users who are bound to ADFS get the ADFS dialog instead of a local password
                    // check. The getter also clears the password box as a side effect.
                    if (UserMustUseAdfsLogin)
                        llADFS_LinkClicked(this, null);
                    else if (Application.User.Login(txtUser.Text, txtPassword.Text) == Dorneno.ADFS.LoginResult.Success)
                    {
                        // the user must be an admin user
                        if (!Application.User.IsAdminUser(false))
                            ShowAdminUserWarning(this);
                        else
                        {
                            m_sUsername = txtUser.Text;
                            m_sConfiguration = this.GetSelectedConfiguration();
                            this.Close();
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "Invalid username or password", "Login", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                MessageBox.Show(this, ex.Message, "Login", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // clear password field if we couldn't login
            if (m_sUsername == null || m_sUsername.Length <= 0)
                txtPassword.Text = "";
        }

        /// <summary>
        /// Both the local path and the ADFS path use this, so the two give the same message for
        /// non-admin users.
        /// </summary>
        public static void ShowAdminUserWarning(Form frmOwner)
        {
            MessageBox.Show(frmOwner, "This application can only be used by a JOIN administrator", "Login", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
     
        /// <summary>
        /// The configuration key is taken from the trailing parentheses of the entry text. For
        /// example, "Main (SALES)" yields "SALES" and "A (b) (c)" yields "c". Entries without a
        /// closing parenthesis, such as a bare online customer name, are returned unchanged.
        /// </summary>
        private string GetSelectedConfiguration()
        {
            string sRetval = string.Empty;
            string sSelected = (string)cmbConfiguration.SelectedItem;

            // In local mode index 0 is always the "Active configuration" entry, so it yields an
            // empty string and CreateDornenoApp falls back to the ini's default section. In online
            // mode every entry, including index 0, is a real customer, so index 0 is accepted.
            if (cmbConfiguration.SelectedIndex >= 1 || Dorneno.DornenoApp.ConfigDornenoOnline.IsDornenoOnlineServer)
            {
                if (sSelected != null && sSelected.Length > 0)
                {
                    sRetval = sSelected;
                    if (sSelected.EndsWith(")"))
                    {
                        sRetval = sSelected.Substring(sSelected.LastIndexOf("(") + 1);
                        sRetval = sRetval.Substring(0, sRetval.LastIndexOf(")"));
                    }
                }
            }

            return sRetval;
        }

        // propertys
        // 
        // GetUserData
        public string Username
        {
            // Null until a login succeeds, and set to an empty string by Cancel.
            get { return m_sUsername; }
        }

        // SelectedConfiguration
        public string SelectedConfiguration
        {
            // Recomputed from the combo box on every read rather than cached.
            get { return GetSelectedConfiguration(); }
        }

        #region Load event

        #region Form Load
        /// <summary>
        /// On an online server the combo is owner-drawn so that each highlighted entry can show its
        /// full text as a tooltip. Setting index 0 raises SelectedIndexChanged, which builds the
        /// application object. It needs at least one entry; in local mode the active-configuration
        /// entry supplies it.
        /// </summary>
        private void frmLogin_Load(object sender, System.EventArgs e)
        {
            if (Dorneno.DornenoApp.ConfigDornenoOnline.IsDornenoOnlineServer)
            {
                cmbConfiguration.DrawMode = DrawMode.OwnerDrawFixed;
                cmbConfiguration.DrawItem += new DrawItemEventHandler(cmbConfiguration_DrawItem);
                cmbConfiguration.DropDownClosed += new EventHandler(cmbConfiguration_DropDownClosed);
            }
            cmbConfiguration.Items.AddRange(GetAdminConfigurations());
            cmbConfiguration.SelectedIndex = 0;

            // Called directly here because the SelectedIndexChanged raised above skipped it while
            // m_bFormLoaded was false.
            this.UpdateAdfsLinkLabel();
            m_bFormLoaded = true;
        }

        private void cmbConfiguration_DropDownClosed(object sender, EventArgs e)
        {
            // Hides the tooltip shown for the highlighted item, so it does not remain after the
            // list closes.
            toolTip1.Hide(cmbConfiguration);
        }

        private void cmbConfiguration_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Use DrawMode.OwnerDrawFixed for ToolTip on ComboBoxItem

            if (e.Index < 0) return;

            string s = cmbConfiguration.GetItemText(cmbConfiguration.Items[e.Index]);
            e.DrawBackground();
            using (SolidBrush br = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(s, e.Font, br, e.Bounds);
            }
            // The tooltip is placed at the bottom-right of the highlighted item's bounds.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                toolTip1.Show(s, cmbConfiguration, e.Bounds.Right, e.Bounds.Bottom);
            }
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// In local mode, the list is the "Active configuration (x)" entry followed by "description
        /// (section)" for each section in the "Config List" CONFIG value that has a DESCRIPTION. In
        /// online mode it starts with the customer names. Each ini section whose CONNECT DATABASE=
        /// value is a listed customer replaces that bare name with "description (database)". On any
        /// outer exception, whatever was collected so far is returned.
        /// </summary>
        private string[] GetAdminConfigurations()
        {
            ArrayList alConfigs = new ArrayList();

            try
            {
                bool bIsOnlineServer = Dorneno.DornenoApp.ConfigDornenoOnline.IsDornenoOnlineServer;
                string[] arrCustomers = null;

                if (bIsOnlineServer)
                {
                    arrCustomers = Dorneno.DornenoApp.ConfigDornenoOnline.ListCustomers(Dorneno.DornenoApp.ConfigDornenoOnline.CustomerAppType.JOIN);
                    alConfigs.AddRange(arrCustomers);
                }

                IniFile ini = new IniFile(Dorneno.DornenoApp.App.GetDornenoAdminIniPath());
                if (ini != null)
                {
                    if (!bIsOnlineServer)
                    {
                        string sActiveConfig = ini.IniReadValue("DornenoAdmin", "ACTIVECONFIG", "DornenoAdmin");
                        alConfigs.Add("Active configuration (" + sActiveConfig + ")");
                    }

                    // If the CONFIG key is missing, the default "|" splits into two empty strings,
                    // which the length check skips.
                    string[] sConfigList = ini.IniReadValue("Config List", "CONFIG", "|").Split(new char[] { '|' });
                    foreach (string sConfig in sConfigList)
                    {
                        // Errors are caught per section, so one unreadable section does not drop
                        // the rest.
                        try
                        {
                            if (sConfig.Length > 0)
                            {
                                string sDescription = ini.IniReadValue(sConfig, "DESCRIPTION", string.Empty);
                                if (sDescription.Length > 0)
                                {
                                    if (bIsOnlineServer)
                                    {
                                        // For example, if the customers are {"A","B"} and a
                                        // section has DESCRIPTION "Main" and CONNECT
                                        // "SERVER=x;DATABASE=A", then "A" is removed and "Main
                                        // (A)", leaving {"B","Main (A)"}. A database that is not a
                                        // customer leaves the list unchanged.
                                        string[] connects = ini.IniReadValue(sConfig, "CONNECT", string.Empty).Split(new char[] { ';' });
                                        foreach (string connect in connects)
                                        {
                                            if (connect.StartsWith("DATABASE="))
                                            {
                                                string sDatabase = connect.Substring("DATABASE=".Length);
                                                if (Array.IndexOf(arrCustomers, sDatabase) < 0)
                                                    break;
                                                if (alConfigs.Contains(sDatabase))
                                                    alConfigs.Remove(sDatabase);
                                                sDescription += " (" + sDatabase + ")";
                                                // Two sections with the same description and
                                                // database produce a single entry.
                                                if (alConfigs.Contains(sDescription)) 
                                                    break;
                                                alConfigs.Add(sDescription);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        alConfigs.Add(sDescription + " (" + sConfig + ")");
                                    }
                                }
                            }
                        }
                        catch { }
                    }

                    // Only the online list is sorted; the local list keeps index 0 as the
                    // active-configuration entry that GetSelectedConfiguration relies on.
                    if (bIsOnlineServer)
                        alConfigs.Sort();
                }
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
            }

            return (string[])alConfigs.ToArray(typeof(string));
        }
        #endregion

        #region Private member functions

        /// <summary>
        /// An empty section means the default. Online, the customer is chosen by
        /// GetNextDornenoOnlineCustomer; locally, the ini's default section is used. Exceptions are
        /// only traced, so the result may be null or, if setup failed partway, an object that is
        /// not fully configured.
        /// </summary>
        private Dorneno.DornenoApp.App CreateDornenoApp(string sSection)
        {
            Dorneno.DornenoApp.App app = null;

            try
            {
                if (Dorneno.DornenoApp.ConfigDornenoOnline.IsDornenoOnlineServer)
                {
                    string sDBName = sSection;
                    if (sSection == null || sSection.Length == 0)
                        Dorneno.DornenoApp.ConfigDornenoOnline.GetNextDornenoOnlineCustomer(ref app, ref sDBName);
                    else
                        Dorneno.DornenoApp.ConfigDornenoOnline.ConnectDornenoOnlineCustomerApp(ref app, sDBName);
                }
                else
                {
                    if (sSection != null && sSection.Length > 0)
                        app = new Dorneno.DornenoApp.App(Dorneno.DornenoApp.App.GetDornenoAdminIniPath(), sSection);
                    else
                        app = new Dorneno.DornenoApp.App(Dorneno.DornenoApp.App.GetDornenoAdminIniPath());
                }

                app.Config.AlwaysWriteGlobalConfigVar = true;
                app.Config.SetPropertyConverterDornenoApp();
                app.Config.SetDateFieldForRemainingDaysDornenoApp();
                // The "SERVER" prefix is applied only when the configuration has none of its own.
                if (app.Config.SettingsPrefix.Length == 0)
                    app.Config.SettingsPrefix = "SERVER";
                app.IsAdminApp = true;
                app.AppId = "ConfigEditor";
                app.Config.SetBAG2FeaturePropertyAttributes();
                app.Config.SetZGWFeaturePropertyAttributes();
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
            }

            return app;
        }

        private Dorneno.DornenoApp.App CreateDornenoApp() { return CreateDornenoApp(string.Empty); }

        #endregion

        #endregion

        /// <summary>
        /// The button's DialogResult closes the dialog. The empty string tells callers that the
        /// login was cancelled rather than never completed.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            m_sUsername = string.Empty;
        }

        private void cmbConfiguration_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each selection replaces the current application object, so the ADFS settings, LDAP
            // checks and user lookups all follow the newly chosen configuration.
            m_App = CreateDornenoApp(this.SelectedConfiguration);
            if (m_bFormLoaded)
            {
                // A previous ADFS error belongs to the old configuration, so forced ADFS is
                // evaluated again for the new one.
                m_bAdfsException = false;
                UpdateAdfsLinkLabel();
                AadSync();
            }
        }

        /// <summary>
        /// With ADFS valid and licensed, the local group is enabled only when ADFS allows fallback
        /// or LDAP is usable. For example, with ADFS on, no fallback and LDAP on, the text is "Log
        /// in using LDAP authentication" and the group stays enabled. With ADFS on, no fallback and
        /// no LDAP, the group is disabled and shows the ADFS-only text.
        /// </summary>
        private void UpdateAdfsLinkLabel()
        {
            if (Application != null && !Application.DataConn.DatabaseConnectionError)
            {
                bool bUseLDAP = this.UseLDAP;
                bool bUseADFS = Application.Config.UseAdfs && Application.Config.Adfs.Valid && Application.Config.AdfsAllowedInLicense;
                if (bUseADFS)
                {
                    llADFS.Visible = true;
                    // Re-arms AadSync for a configuration that uses ADFS.
                    m_bAadSyncDone = false;
                    gbxLocalLogin.Enabled = Application.Config.Adfs.AllowLoginFallback || bUseLDAP;
                }
                else
                {
                    llADFS.Visible = false;
                    gbxLocalLogin.Enabled = true;
                }

                string sInfo = (bUseADFS && !Application.Config.Adfs.AllowLoginFallback) ? string.Empty : "local password verification";
                if (bUseLDAP)
                {
                    if (sInfo.Length > 0)
                        sInfo += " or LDAP authentication";
                    else
                        sInfo = "LDAP authentication";
                }

                if (sInfo.Length == 0)
                    sInfo = "This configuration only allows ADFS log-in";
                else
                    sInfo = "Log in using " + sInfo;

                gbxLocalLogin.Text = sInfo;
            }
            else // database connection error
            {
                gbxLocalLogin.Text = "Database connection error";
                llADFS.Visible = false;
            }
        }

        /// <summary>
        /// LDAP counts as usable only if LDAP authorization is on and either a domain is set or an
        /// empty domain is marked as intended.
        /// </summary>
        private bool UseLDAP { get { return Application != null && Application.Config.UseLDAPAuthorization && (Application.Config.LDAPDomainIsEmptyByDesign || !string.IsNullOrEmpty(Application.Config.LDAPDomain)); } }

        /// <summary>
        /// Also called from the OK button and txtUser_Leave with null event arguments, which this
        /// method does not read.
        /// </summary>
        private void llADFS_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                m_bAdfsException = false;

                using Dorneno.ADFS.Forms.AdfsLoginForm frm = new Dorneno.ADFS.Forms.AdfsLoginForm(@"/AdfsLoginResult.ashx");
                frm.Config = Application.Config.Adfs;
                frm.PrefillUserName = txtUser.Text;
                frm.ShowDialog(this);

                Dorneno.ADFS.LoginResult result = frm.Result;
                // Success needs two stages: the ADFS dialog must succeed, and then the returned
                // identity must be accepted by the application's user check.
                if (result == Dorneno.ADFS.LoginResult.Success)
                    result = Application.User.VerifyUserLogin(frm.UserData, false, false);

                if (result == Dorneno.ADFS.LoginResult.Success)
                {
                    m_sUsername = frm.UserData.JoinUserName;
                    m_sConfiguration = this.GetSelectedConfiguration();
                    this.Close();
                }
                else
                {
                    switch (result)
                    {
                    case Dorneno.ADFS.LoginResult.Error:
                        m_bAdfsException = true;
                        // When ADFS was the only way in, an ADFS error re-enables local login so
                        // that the configuration can still be reached and corrected.
                        if (!gbxLocalLogin.Enabled)
                        {
                            gbxLocalLogin.Enabled = true;
                            MessageBox.Show(this, "Please log in locally and correct ADFS configuration.", 
                                               "ADFS Login Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        break;
                    case Dorneno.ADFS.LoginResult.FailureUnknownDDWEUser:
                    case Dorneno.ADFS.LoginResult.FailureNotUniqueDDWEUser:
                        MessageBox.Show(this, "User not yet known in application.", "ADFS Login", 
                                               MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    case Dorneno.ADFS.LoginResult.FailureNoAvailableUsers:
                        MessageBox.Show(this, "User account locked.", "ADFS Login", 
                                               MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    case Dorneno.ADFS.LoginResult.FailureUserMustBelongToDDOSGroup:
                        ShowAdminUserWarning(this);
                        break;
                    }
                }                
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                m_bAdfsException = true;
            }
        }

        /// <summary>
        /// True only when an application object exists, LDAP is not usable, no ADFS error has
        /// occurred, the typed name matches a known user, and UseDDWEAuthentication returns false
        /// for that user. In that case the password is cleared. Lookup failures are traced and
        /// count as false.
        /// </summary>
        private bool UserMustUseAdfsLogin
        {
            get 
            {
                try
                {
                    string sUserId;
                    if (Application != null && !UseLDAP && !m_bAdfsException && 
                        Dorneno.DornenoDoc.DornenoUser.FindUserByName(Application, txtUser.Text, out sUserId) && 
                        !Application.User.UseDDWEAuthentication(sUserId, true))
                    {
                        txtPassword.Text = string.Empty;
                        return true;
                    }
                }
                catch (Exception ex) { Trace.Write(ex); }
                return false;
            }
        }

        /// <summary>
        /// Leaving the user-name field opens the ADFS dialog at once for users who must use it,
        /// before OK is pressed.
        /// </summary>
        private void txtUser_Leave(object sender, EventArgs e)
        {
            if (UserMustUseAdfsLogin)
                llADFS_LinkClicked(this, null);
        }

        private void frmLogin_Shown(object sender, EventArgs e)
        {
            AadSync();
        }

        /// <summary>
        /// Configures the web proxy first, so the certificate update and the group sync run with
        /// it. A failed signing-certificate update is only traced as a warning and does not stop
        /// the sync.
        /// </summary>
        private void AadSync()
        {
            if (!m_bAadSyncDone && Application != null && Application.Config.MayUseAadSync)
            {
                m_bAadSyncDone = true;

                Application.Config.ConfigureWebProxy();

                if (Application.Config.UseAdfs)
                {
                    Dorneno.ADFS.AdfsSigningCertUpdateResult result = Application.Config.Adfs.UpdateAdfsSigningCertificate();
                    if (result != Dorneno.ADFS.AdfsSigningCertUpdateResult.Ok && result != Dorneno.ADFS.AdfsSigningCertUpdateResult.NoUpdateNeeded)
                    {
                        if (Dorneno.ADFS.AdfsConfig.ApplicationRunsAsAdministrator)
                        {
                            Trace.WriteLine(string.Format("UpdateAdfsSigningCertificate returned {0}. Please check user permissions.", result), "WARNING");
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("UpdateAdfsSigningCertificate returned {0}. Please run JOIN Configuration Editor as administrator.", result), "WARNING");
                        }
                    }
                }

                if (Application.Config.MayUseAadSync)
                {
                    txtStatus.Visible = true;
                    // Lets the status text paint before the synchronous group sync blocks the UI
                    // thread.
                    System.Windows.Forms.Application.DoEvents();
                    Cursor.Current = Cursors.WaitCursor;

                    Exception ex = null;
                    // pass null as UserIdentity because the current user might be an ordinary user in the ADFS group
                    using (Dorneno.DornenoDoc.AdfsSync aadSync = new Dorneno.DornenoDoc.AdfsSync(Application, null))
                    {
                        if (Application.Config.AadSyncSettingsAreValid())
                            ex = aadSync.SyncAadGroups(false);
                    }

                    Cursor.Current = Cursors.Default;
                    if (ex != null)
                    {
                        MessageBox.Show("Azure Active Directory synchronization failed with this error:\r\n" + ex.Message + "\r\n\r\nPlease check Application ID, Application secret and application permissions.",
                                        "JOIN Configuration Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }

            // Runs on every call, including when the sync was skipped, so the status line is never
            // left visible.
            txtStatus.Visible = false;
        }
    }
}
