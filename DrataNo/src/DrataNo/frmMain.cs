/*
 * Hosts the configuration editor window. The constructor logs in first, either from an access
 * token on the command line when elevated or through a login dialog, and stores the resulting App
 * in m_da; only then are the controls built. On load, the App's Config object is bound to the
 * tabbed property grid while auditing is suspended. Config callbacks are wired to small modal
 * dialogs that hand back edited strings. The Logging tab is fed from an embedded XML resource,
 * parsed into log objects keyed by internal name, with %...% path placeholders expanded by
 * ParseFilename. Tabs load again on each selection, and most handlers write exceptions to Trace
 * instead of showing them.
 */
using Dorneno.ADFS;
using Dorneno.ADFS.Forms;
using Dorneno.DornenoApp;
using Dorneno.Diagnostics;
using Dorneno.DornenoDoc;
using Dorneno.DornenoDoc.Orm;
using Dorneno.SigningService.Client;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace DrataNo
{
  public partial class frmMain : System.Windows.Forms.Form
  {
    /// <summary>
    /// Shared App instance for the whole form. ShowLogin sets it from the token path or the login
    /// dialog, and Da creates it lazily otherwise. The upgrade, index-script and description
    /// methods read m_da directly, so they rely on it already being set.
    /// </summary>
    private Dorneno.DornenoApp.App m_da;
    private Dorneno.DornenoApp.App Da
    {
      get
      {
        // On first access with no App yet, one is created for an empty section. That means the
        // default ini section or, on an online server, the next customer.
        if (m_da == null)
        {
          m_da = CreateDornenoApp();
        }
        
        return m_da;
      }
    }

    /// <summary>
    /// Builds an App for a configuration section. On an online server, an empty section asks
    /// GetNextDornenoOnlineCustomer for one, and a named section connects that customer's app.
    /// Otherwise the admin ini path is used, with or without the section. An exception is traced,
    /// and the method returns whatever da holds at that point: null if construction failed, or the
    /// partly configured instance if a later step failed.
    /// </summary>
    private Dorneno.DornenoApp.App CreateDornenoApp(string sSection)
    {
      Dorneno.DornenoApp.App da = null;

      try
      {
        if (Dorneno.DornenoApp.ConfigDornenoOnline.IsDornenoOnlineServer)
        {
          // Copied because the online calls take the section by ref, so the caller's sSection is
          // never changed.
          string sSectionParam = sSection;
          if (sSection == null || sSection.Length == 0)
          {
            Dorneno.DornenoApp.ConfigDornenoOnline.GetNextDornenoOnlineCustomer(ref da, ref sSectionParam);
          }
          else
          {
            Dorneno.DornenoApp.ConfigDornenoOnline.ConnectDornenoOnlineCustomerApp(ref da, sSectionParam);
          }
        }
        else
        {
          if (sSection != null && sSection.Length > 0)
          {
            da = new Dorneno.DornenoApp.App(Dorneno.DornenoApp.App.GetDornenoAdminIniPath(), sSection);
          }
          else
          {
            da = new Dorneno.DornenoApp.App(Dorneno.DornenoApp.App.GetDornenoAdminIniPath());
          }
        }

        //Config Editor uses this feature. Because of this we can add/update always ini's keys, and not only when it exists.
        da.Config.AlwaysWriteGlobalConfigVar = true;
        da.Config.SetPropertyConverterDornenoApp();

        // An empty prefix falls back to "SERVER", so after this method the config always has a
        // non-empty settings prefix to read and write with.
        if (da.Config.SettingsPrefix.Length == 0)
        {
          da.Config.SettingsPrefix = "SERVER";
        }

        // Marks the App as the admin application with a fixed AppId, regardless of which branch
        // created it.
        da.IsAdminApp = true;
        da.AppId = "ConfigEditor";
      }
            catch (Exception ex)
            {
                Trace.Write(ex);
            }

            return da;
    }

    /// <summary>
    /// Parameterless form used by Da; the empty section selects the default or next-customer path
    /// in the overload above.
    /// </summary>
    private Dorneno.DornenoApp.App CreateDornenoApp()
    {
      return this.CreateDornenoApp(string.Empty);
    }
    #region Log application management
    /// <summary>
    /// Log objects keyed by their InternalName, which is the NAME element. LoadAllApplications
    /// clears and refills it, and the list box looks entries up by its selected NAME value.
    /// </summary>
    private Hashtable m_alLogObjects = new Hashtable();

        #endregion


        #region Class constructors & destructors
        /// <summary>
        /// The order matters. Login comes first, then the user-table key check, and only then
        /// InitializeComponent. An empty user name or any exception in the first two steps ends the
        /// process with exit code 1 before a window is created.
        /// </summary>
        public frmMain()
        {
            try
            {
        string sSection;
        string sUsername = ShowLogin(out sSection);
        if (sUsername == null || sUsername == string.Empty)
        {
          System.Environment.Exit(1);
        }

        //COL-5315: Updates all log tables to use long users now.
        string sMessage;
        // If the user table's primary key has not been updated yet, the update runs here. An empty
        // returned error message counts as success; either outcome is only traced.
        if (!Da.DataConn.DornenoUserPrimaryKeyIsUpdated(out sMessage))
        {
          string errMsg = Da.DataConn.DornenoUserPrimaryKeyUpdate(sMessage);
          if (errMsg.Length == 0)
          {
            System.Diagnostics.Trace.WriteLine("Updated primary key of user table for long user name support.");
          }
          else
          {
            System.Diagnostics.Trace.WriteLine("Failed to update primary key of user table: " + errMsg);
          }
        }
      }
            catch (Exception ex)
            {
                Trace.Write(ex);
                System.Environment.Exit(1);
            }

      InitializeComponent();

            // The EndsWith guard keeps the suffix from being appended twice.
            if (AdfsConfig.ApplicationRunsAsAdministrator && !this.Text.EndsWith(" (Administrator)"))
            {
                this.Text += " (Administrator)";
            }


            // Wired here rather than in the designer file; the handler persists settings at exit.
            this.FormClosing += new FormClosingEventHandler(frmMain_FormClosing);
        }
    #endregion
    /// <summary>
    /// Every exit copies the PDF conversion settings to the registry. ADFS settings are saved only
    /// if AdfsConfigValueChanged set the flag. Exceptions are swallowed so a failing save cannot
    /// stop the window from closing.
    /// </summary>
    private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
    {
      try
      {
        Da.Config.CopyPdfConversionSettingsToRegistry();

        // ADFS setttings can be changed from external tools. For this reason they are not cached. However we will save any changes
        // that were made at exit.
        if (m_bAdfsSettingsChanged)
        {
          Da.Config.Adfs.SaveConfig();
        }
      }
      catch { }
    }
    #region App Login
    //UI Prompts
    private string ShowLogin(out string sSection)
    {
            // The token path applies only to an elevated process. The command line must carry the
            // section at index 1 and a token at index 2 (index 0 is the executable). If the token
            // validates and the user is an unlocked admin, the user name is returned without any
            // dialog. Every other outcome falls through to the login dialog.
            try
            {
                if (AdfsConfig.ApplicationRunsAsAdministrator)
                {
                    string[] commandLine = System.Environment.GetCommandLineArgs();
                    string username;
                    if (commandLine.Length >= 3 && Dorneno.AccessToken.Validate(commandLine[1], commandLine[2], out username, true, 300))
                    {
                        sSection = commandLine[1];
                        m_da = CreateDornenoApp(sSection);
                        m_da.User = new DornenoUser(m_da, username);

                        if (m_da.User.IsAdminUser(false) && !m_da.User.IsAccountLocked())
                        {
                            // IndexOf greater than 0 finds "UseAdfs" in any argument after the
                            // executable path and turns ADFS on for this session.
                            if (Array.IndexOf(commandLine, "UseAdfs") > 0)
                            {
                                m_da.Config.UseAdfs = true;
                            }

                            return username;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
            }


            // Reset because the token path may have assigned the section before it failed.
            sSection = string.Empty;
      frmLogin fl = new frmLogin();
      fl.ShowDialog();

      sSection = fl.SelectedConfiguration;
      // The dialog's App replaces m_da, including any App built during a failed token attempt.
      this.m_da = fl.Application;

      // A null or empty name here makes the constructor exit the process.
      return fl.Username;
    }
    #endregion
    private void frmMain_Load(object sender, System.EventArgs e)
    {
      Dorneno.DornenoApp.Config conf = this.Da.Config;

      // The log applications are loaded before the config grid is bound.
      LoadAllApplications();

      // SuspendAuditing returns the previous mode, which the finally block restores.
      // Begin/EndConfigUiMode bracket the grid's first read of every property, so that read
      // happens in UI mode with auditing off. Both are undone even if binding throws.
      string prevMode = conf.SuspendAuditing();

      conf.BeginConfigUiMode();

      try
      {
        pgConfig.SelectedObject = conf;
        pgConfig.Refresh();
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
      finally
      {
        conf.EndConfigUiMode();

        conf.ResumeAuditing(prevMode);
      }

      // Subscribed only after the initial binding and refresh are done.
      pgConfig.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgConfig_PropertyValueChanged);

      // Some settings only need to be verbose when they are actually changed.
      // That's why we subscribe to the itemschanged event of collections on this form's code-behind.
      ConfigGoogleMapsApi.GoogleMapsApiKeyCollectionEditor.ItemsChanged += new EventHandler(this.GoogleMapsApiKeyCollectionEditor_ItemsChanged);
      ConfigBarcode.BarcodeWatcherCollectionEditor.ItemsChanged += new EventHandler(this.BarcodeWatcherCollectionEditor_ItemsChanged);

      // OnInitialized may be raised off the UI thread. The handler therefore goes through Invoke,
      // which blocks the caller until the grid refresh has run on the UI thread.
      conf.SigningServiceProviderSettings.OnInitialized += SigingServiceProviderSettings_OnInitialized;

      this.pgConfig.SetDescriptionLines(5);

      // The ADFS tab appears only when ADFS is switched on and the license allows it.
      this.ShowAdfsTab(conf.UseAdfs && conf.AdfsAllowedInLicense);

      // Config raises these callbacks when one of its values needs a dedicated editor. Each
      // handler returns the edited string, or the original value on cancel or error.
      conf.OnConfigAuditTypes += new Dorneno.DornenoApp.Config.ConfigAuditTypes(OnConfigAuditTypes);
      conf.OnConfigALMWarningCategories += new Dorneno.DornenoApp.Config.ConfigALMWarningCategories(OnConfigALMWarningCategories);
      conf.OnConfigAuditDbConnection += new Dorneno.DornenoApp.Config.ConfigAuditDbConnection(OnConfigAuditDbConnection);

      conf.EnableActionableMessageSettings();
    }

    private void SigingServiceProviderSettings_OnInitialized(ProviderSettings sender)
    {
      // Called when a request finishes and does not happen often.
      this.Invoke(new Action(RefreshSigningServiceSettings));
    }

    /// <summary>
    /// Updates the signing-service properties before refreshing, so the grid shows the new values.
    /// </summary>
    private void RefreshSigningServiceSettings()
    {
      this.Da.Config.UpdateSigningServiceConfigProperties();
      this.pgConfig.Refresh();
    }

    /// <summary>
    /// Returns the edited connection string only when the dialog ends with OK. Cancel or any
    /// exception returns the input unchanged.
    /// </summary>
    private string OnConfigAuditDbConnection(string sAuditDbConnectionString)
    {
      try
      {
        frmConfigAuditDbConnection frm = new frmConfigAuditDbConnection();

        frm.DornenoApp = this.Da;

        frm.ConnectionString = sAuditDbConnectionString;

        if (frm.ShowDialog() == DialogResult.OK)
        {
          return frm.ConnectionString;
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      return sAuditDbConnectionString;
    }

    private string OnConfigAuditTypes(string sVariable, string sValue)
    {
      try
      {
        frmConfigAuditTypes frm = new frmConfigAuditTypes();

        frm.ConfigVariable = sVariable;
        // The dialog title comes from the resource key "CONFIGAUDITTYPES_" plus the variable name;
        // for variable X the key is "CONFIGAUDITTYPES_X". A blank result keeps the form's own
        // title.
        string title = this.Da.LoadString("CONFIGAUDITTYPES_" + sVariable);
        if (!string.IsNullOrWhiteSpace(title))
        {
          frm.Text = title;
        }

        frm.DornenoApp = this.Da;

        frm.AuditTypes = sValue;

        if (frm.ShowDialog() == DialogResult.OK)
        {
          return frm.AuditTypes;
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      return sValue;
    }

    /// <summary>
    /// Same pattern as OnConfigAuditTypes, with titles looked up under the
    /// "CONFIGALMWARNINGCATEGORIES_" prefix.
    /// </summary>
    private string OnConfigALMWarningCategories(string sVariable, string sValue)
    {
      try
      {
        frmConfigALMWarningCategories frm = new frmConfigALMWarningCategories();

        frm.ConfigVariable = sVariable;
        string title = this.Da.LoadString("CONFIGALMWARNINGCATEGORIES_" + sVariable);
        if (!string.IsNullOrWhiteSpace(title))
        {
          frm.Text = title;
        }

        frm.DornenoApp = this.Da;

        frm.ALMWarningCategories = sValue;

        if (frm.ShowDialog() == DialogResult.OK)
        {
          return frm.ALMWarningCategories;
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      return sValue;
    }

    private void BarcodeWatcherCollectionEditor_ItemsChanged(object sender, EventArgs e)
    {
      // A specific item in the collection has been changed, let the grid-view update it's own variables for SettingsPrefix.
      this.pgConfig.Refresh();
    }

    private void GoogleMapsApiKeyCollectionEditor_ItemsChanged(object sender, EventArgs e)
    {
      // A specific item in the collection has been changed, let the grid-view update it's own variables for SettingsPrefix.
      this.pgConfig.Refresh();
    }

    /// <summary>
    /// Warns before LDAP changes that could lock the user out, and reverts them when the user
    /// answers No. UseLDAPAuthorization warns only when it goes from false to true while a domain
    /// is set. LDAPDomain warns only while LDAP is on and the trimmed old value differs from the
    /// new one, ignoring case. UseAdfs shows or hides the ADFS tab.
    /// </summary>
    private void pgConfig_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
    {
      if (e.ChangedItem != null)
      {
        string sWarningMessage = string.Empty;
        object oldValue = e.OldValue;

        switch (e.ChangedItem.PropertyDescriptor.Name)
        {
          case "UseLDAPAuthorization":
            // oldValue is cast directly to bool, so this case relies on the property being a
            // non-null bool.
            if ((bool)oldValue == false && Da.Config.LDAPDomain.Length > 0)
            {
              sWarningMessage = "If you change this property to true";
            }
            break;
          case "LDAPDomain":
            if (Da.Config.LDAPDomain.Length > 0 &&
              Da.Config.UseLDAPAuthorization && 
              string.Compare(DornenoGlobal.ConvertNullAndTrim(oldValue), Da.Config.LDAPDomain, true) != 0)
            {
              sWarningMessage = "If you change this property";
            }
            break;
          case "UseAdfs":
            // For a bool toggle the new value is the negation of the old one. If it was false
            // before, the tab is now shown.
            this.ShowAdfsTab(!((bool)oldValue));
            break;
        }

        if (sWarningMessage.Length > 0)
        {
          // Both warning prefixes are completed by the same sentence. Answering No restores the
          // previous value for the two LDAP properties only.
          if (MessageBox.Show(sWarningMessage + ", and have not configured LDAP authentication properly, you will not be able to log back into this application.\r\n\r\nAre you sure you want to change this property?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
          {
            // Set property back to old value
            switch (e.ChangedItem.PropertyDescriptor.Name)
            {
              case "UseLDAPAuthorization":
                Da.Config.UseLDAPAuthorization = false;
                break;
              case "LDAPDomain":
                Da.Config.LDAPDomain = DornenoGlobal.ConvertNullAndTrim(oldValue);
                break;
            }

          }
        }
      }
    }
    #region ADFS stuff
    /// <summary>
    /// Adds the ADFS page if it is missing. Only the first time, while the grid has no selected
    /// object, does it bind Config.Adfs with filtering off and subscribe the change and test
    /// handlers. Removing the page keeps that binding, so showing it again never subscribes twice.
    /// </summary>
    private void ShowAdfsTab(bool bShow)
    {
      try
      {
        if (bShow)
        {
          // Just in case
          if (!this.tabControl1.Controls.Contains(this.tpAdfsConfig))
          {
            this.tabControl1.Controls.Add(this.tpAdfsConfig);
          }

          if (this.pgAdfsConfig.SelectedObject == null)
          {
            this.pgAdfsConfig.NoFilter = true;
            this.pgAdfsConfig.SelectedObject = Da.Config.Adfs;
            this.pgAdfsConfig.PropertyValueChanged += new PropertyValueChangedEventHandler(this.AdfsConfigValueChanged);
            this.Da.Config.Adfs.OnTestConfig += new AdfsConfigTest(OnAdfsTestConfig);
          }
        }
        else if (!bShow && this.tabControl1.Controls.Contains(this.tpAdfsConfig))
        {
          this.tabControl1.Controls.Remove(this.tpAdfsConfig);
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Runs the ADFS login form in test mode against the config passed as sender. A successful
    /// authentication maps to ConfigurationOk and CanceledByUser maps to AutomaticFormRedirect. Any
    /// other form result maps to UserCancel, and an exception also returns AutomaticFormRedirect.
    /// </summary>
    private AdfsConfigTestResult OnAdfsTestConfig(object sender)
    {
      try
      {
        DornenoGlobal.GetCultureInfoFromLanguage("NL");
        // Create with a dummy onloginresponsepath to prevent the call back app to be available in the home folder.
        AdfsLoginForm form = new AdfsLoginForm("/AdfsLoginResult.ashx")
          {
            Config = (AdfsConfig)sender, TestMode = true
        };
        form.ShowDialog(this);
        switch (form.Result)
        {
          case LoginResult.UserSuccessfulAuthenticated:
            return AdfsConfigTestResult.ConfigurationOk;
          case LoginResult.CanceledByUser:
            return AdfsConfigTestResult.AutomaticFormRedirect;
        }
        return AdfsConfigTestResult.UserCancel;
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      return AdfsConfigTestResult.AutomaticFormRedirect;
    }

    /// <summary>
    /// Set by AdfsConfigValueChanged and read in frmMain_FormClosing to decide whether the ADFS
    /// config is saved at exit.
    /// </summary>
    private bool m_bAdfsSettingsChanged = false;
    private void AdfsConfigValueChanged(object s, PropertyValueChangedEventArgs e)
    {
      // Force a refresh on all grids because there are dependant properties.
      this.pgAdfsConfig.Refresh();

      // Make sure we apply the configuration changes on ADFS configuration at application exit. It is 
      // possible that the change is not noticed in the keydown eventhandler because of cultureinfo.
      this.m_bAdfsSettingsChanged = true;
    }

    #endregion

    /// <summary>
    /// The two sort buttons are kept mutually exclusive by setting both Checked flags on each
    /// click.
    /// </summary>
    private void btnSortCategorized_Click(object sender, EventArgs e)
    {
      this.pgConfig.PropertySort = PropertySort.CategorizedAlphabetical;
      this.btnSortCategorized.Checked = true;
      this.btnSortAlphabetical.Checked = false;
    }

    private void btnSortAlphabetical_Click(object sender, EventArgs e)
    {
      this.pgConfig.PropertySort = PropertySort.Alphabetical;
      this.btnSortCategorized.Checked = false;
      this.btnSortAlphabetical.Checked = true;
    }

    /// <summary>
    /// Copies every setting from one prefix to another. If any GLOBAL_VAR row already uses the
    /// target prefix, the user must confirm the overwrite first. The LIKE query selects the source
    /// rows, and only variables starting with the source prefix followed by "_" are copied, with
    /// the prefix swapped. For example, with From "SERVER" and To "TEST", "SERVER_LOGLEVEL" becomes
    /// "TEST_LOGLEVEL", while "SERVERX_A" matches the LIKE but is skipped.
    /// </summary>
    private void btnCopy_Click(object sender, EventArgs e)
    {
      frmCopy fc = new frmCopy();

      fc.App = this.Da;

      if (fc.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
      {
        int count = this.Da.DataConn.SqlFirstNum("SELECT COUNT(*) FROM GLOBAL_VAR WHERE SESSION_VARIABLE LIKE " + this.Da.DataConn.SqlEncode(fc.To + "%"));
        if (count > 0)
        {
          if (MessageBox.Show("Are you sure that you want to overwrite all " + fc.To + " settings with " + fc.From + " settings?", "Copy Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
          {
            return;
          }
        }

        try
        {
          DataSet ds = new DataSet();

          this.Da.DataConn.SqlQuery("SELECT * FROM GLOBAL_VAR WHERE SESSION_VARIABLE LIKE " + this.Da.DataConn.SqlEncode(fc.From + "%"), ds, "GLOBAL_VAR");

          if (ds.Tables.Count > 0)
          {
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
              string sSessionVariable = DornenoGlobal.ConvertNullAndTrim(dr["SESSION_VARIABLE"]);
              string sSessionValue = DornenoGlobal.ConvertNullAndTrim(dr["SESSION_VALUE"]);

              if (sSessionVariable.StartsWith(fc.From + "_"))
              {
                // Substring keeps the underscore: "SERVER_LOGLEVEL".Substring(6) is "_LOGLEVEL".
                this.Da.Config.SetGlobalConfigVar(fc.To + sSessionVariable.Substring(fc.From.Length), sSessionValue);
              }
            }

            // Throw prefix changed event
            this.Da.Config.SettingsPrefix = fc.To;

            // The grid is refreshed after the prefix switch so it shows the copied values under
            // the new prefix.
            this.pgConfig.Refresh();
          }
        }
        catch (Exception ex)
        {
          Trace.Write(ex);
          MessageBox.Show(this, "Copying the settings failed: " + ex.Message, "Copy Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    /// <summary>
    /// Reads the embedded "DrataNo.xmlApplications.xml" and turns each non-comment child of the
    /// DECOSLOG root into a log object. The same document is then loaded into a DataSet, whose
    /// first table is bound to the list sorted by DESCRIPTION. If the resource is missing, nothing
    /// is cleared or rebound. A failing node is traced and skipped without stopping the others.
    /// </summary>
    private void LoadAllApplications()
    {
      try
      {
        Stream strmXml = Assembly.GetExecutingAssembly().GetManifestResourceStream("DrataNo.xmlApplications.xml");

        XmlDocument xmldocApps = new XmlDocument();

        if (strmXml != null)
        {
          xmldocApps.Load(strmXml);
          strmXml.Dispose();

          // Cleared because this runs on every Logging tab selection, and Hashtable.Add throws on
          // a key that is already present.
          m_alLogObjects.Clear();

          foreach (XmlNode xmlnodeApp in xmldocApps["DECOSLOG"].ChildNodes)
          {
            try
            {
              // If the node is of type comment, just ignore it...
              if (xmlnodeApp.NodeType == XmlNodeType.Comment) continue;

              string classname = string.Empty;
              if (xmlnodeApp["CLASSNAME"] != null)
              {
                classname = xmlnodeApp["CLASSNAME"].InnerText;
              }

              DornenoLogObject oDornenoLogObject = this.GetLogObjectbyClassName(classname);
              if (oDornenoLogObject != null)
              {
                oDornenoLogObject.InternalName = xmlnodeApp["NAME"].InnerText;
                oDornenoLogObject.ExternalName = xmlnodeApp["DESCRIPTION"].InnerText;

                if (xmlnodeApp["NORESTARTAPP"] != null)
                {
                  // "1" means no restart is required and any other text means one is. Without the
                  // element, the object's own default stays.
                  oDornenoLogObject.ApplicationRestartRequired = (xmlnodeApp["NORESTARTAPP"].InnerText == "1") ? false : true;
                }

                // First try to load the log file
                if (NodeContainsChild(xmlnodeApp, "LOGFILE"))
                {
                  XmlNode xnLogfile = xmlnodeApp["LOGFILE"];
                  oDornenoLogObject = LoadLogfileNode(xnLogfile, oDornenoLogObject, false);
                }

                if (NodeContainsChild(xmlnodeApp, "PROFILING"))
                {
                  XmlNode xnProfiling = xmlnodeApp["PROFILING"];
                  // Set before loading the PROFILING node; an app without that node is marked as
                  // not allowing profiling.
                  oDornenoLogObject.ProfilingPossible = true;
                  oDornenoLogObject = LoadLogfileNode(xnProfiling, oDornenoLogObject, true);
                }
                else
                {
                  oDornenoLogObject.ProfilingPossible = false;
                }

                // A duplicate NAME makes Add throw; the per-node catch skips that entry, so the
                // first one wins.
                m_alLogObjects.Add(oDornenoLogObject.InternalName, oDornenoLogObject);
              }
            }
            catch (Exception ex)
            {
              Trace.Write(ex);
            }
          }

          DataSet ds = new DataSet();

          // ReadXml infers the tables from the XML, and Tables[0] is expected to hold the
          // per-application rows. The list binds through the table's DefaultView, so the
          // DESCRIPTION sort applies.
          ds.ReadXml(new XmlNodeReader(xmldocApps));

          ds.Tables[0].DefaultView.Sort = "DESCRIPTION ASC";

          lstApplications.DataSource = ds.Tables[0];

          lstApplications.DisplayMember = "DESCRIPTION";
          // NAME is the value so that SelectedValue matches the keys in m_alLogObjects.
          lstApplications.ValueMember = "NAME";
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Fills either the profiling members or the logfile members of the same object from
    /// identically named child elements. The suffix is SEPARATOR followed by SUFFIX: "_" and "prof"
    /// give "_prof", and a missing SEPARATOR gives just "prof". An exception leaves the object
    /// partly filled, and it is still returned.
    /// </summary>
    private DornenoLogObject LoadLogfileNode(XmlNode xnNode, DornenoLogObject dlo, bool bCheckProfiling)
    {

      string sLocation = string.Empty;
      try
      {
        if (xnNode.Attributes["location"] != null)
        {
          sLocation = xnNode.Attributes["location"].InnerText;
        }

        if (bCheckProfiling)
        {
          dlo.ProfilingSettingsLocation = sLocation;

          if (xnNode["REQUIRES"] != null)
          {
            dlo.ProfilingRequires = xnNode["REQUIRES"].InnerText;
          }

          if (xnNode["DEFAULT"] != null)
          {
            dlo.ProfilingDefault = ParseFilename(xnNode["DEFAULT"].InnerText);
          }

          if (xnNode["USERSPECIFIC"] != null)
          {
            dlo.ProfileUserSpecific = ((xnNode["USERSPECIFIC"].InnerText == "1") ? true : false);
          }

          if (xnNode["SUFFIX"] != null)
          {
            string sSeparator = xnNode["SEPARATOR"] == null ? string.Empty : xnNode["SEPARATOR"].InnerText;

            dlo.Profiling_Suffix = sSeparator + xnNode["SUFFIX"].InnerText;
          }

          dlo.ProfilingSettings = GetLocationSettings(xnNode, sLocation);
        }
        else
        {
          dlo.SettingsLocation = sLocation;

          if (xnNode["REQUIRES"] != null)
          {
            dlo.LogfileRequires = xnNode["REQUIRES"].InnerText;
          }

          if (xnNode["DEFAULT"] != null)
          {
            dlo.LogfileDefault = ParseFilename(xnNode["DEFAULT"].InnerText);
          }

          if (xnNode["USERSPECIFIC"] != null)
          {
            dlo.LogfileUserSpecific = ((xnNode["USERSPECIFIC"].InnerText == "1") ? true : false);
          }

          if (xnNode["SUFFIX"] != null)
          {
            string sSeparator = xnNode["SEPARATOR"] == null ? string.Empty : xnNode["SEPARATOR"].InnerText;

            dlo.Logfile_Suffix = sSeparator + xnNode["SUFFIX"].InnerText;
          }

          dlo.LogfileSettings = GetLocationSettings(xnNode, sLocation);
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      return dlo;
    }

    /// <summary>
    /// The XmlNode indexer returns the first child element with that name, or null, which gives
    /// false here.
    /// </summary>
    private bool NodeContainsChild(XmlNode xnLogObject, string sChildNode)
    {
      try
      {
        if (xnLogObject[sChildNode] != null)
        {
          return true;
        }
      }
      catch { }

      return false;
    }

    /// <summary>
    /// The location name is matched case-insensitively. Registry locations need KEY, VALUE and
    /// TYPE; ini files need FILENAME, VALUE, SECTION and TYPE; webconfig needs VALUENAME and TYPE;
    /// any other value, including an empty one, needs PATH. A missing required element throws, and
    /// the method returns null. Each result is a boxed struct of the matching settings type.
    /// </summary>
    private object GetLocationSettings(XmlNode xnLogfileNode, string sSettingsLocation)
    {
      try
      {
        switch (sSettingsLocation.ToLower())
        {
          case "registry":
          case "reg":
            DornenoLogObject.RegistrySettings rs;

            rs.Key = xnLogfileNode["KEY"].InnerText;
            rs.Value = xnLogfileNode["VALUE"].InnerText;
            rs.Type = xnLogfileNode["TYPE"].InnerText;

            return rs;
          case "inifile":
          case "ini":
            DornenoLogObject.InifileSettings iniset;

            iniset.Filename = ParseFilename(xnLogfileNode["FILENAME"].InnerText);
            iniset.Value = xnLogfileNode["VALUE"].InnerText;
            iniset.Section = xnLogfileNode["SECTION"].InnerText;
            iniset.Type = xnLogfileNode["TYPE"].InnerText;

            return iniset;
          case "webconfig":
            DornenoLogObject.WebConfigSettings wcs;

            wcs.Filename = ParseFilename(GetWebConfigFile(xnLogfileNode));
            // PATH is optional for webconfig only and becomes an empty string when absent.
            wcs.Path = (xnLogfileNode["PATH"] == null) ? string.Empty : ParseFilename(xnLogfileNode["PATH"].InnerText);
            wcs.ValueName = xnLogfileNode["VALUENAME"].InnerText;
            wcs.Type = xnLogfileNode["TYPE"].InnerText;

            return wcs;
          default:
            DornenoLogObject.NoLocation_Settings nos;

            nos.Path = ParseFilename(xnLogfileNode["PATH"].InnerText);

            return nos;
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      return null;
    }

    /// <summary>
    /// An explicit FILENAME wins. Otherwise KEY and REGVALUE name a registry value holding a
    /// folder, and the result is that folder joined with "web.config" only if the folder exists.
    /// Every other case returns an empty string.
    /// </summary>
    private string GetWebConfigFile(XmlNode xnLogfile)
    {
      if (xnLogfile["FILENAME"] != null)
      {
        return xnLogfile["FILENAME"].InnerText;
      }
      else if (xnLogfile["KEY"] != null)
      {
        object oRegValue = Microsoft.Win32.Registry.GetValue(xnLogfile["KEY"].InnerText, xnLogfile["REGVALUE"].InnerText, null);
        if (oRegValue != null)
        {
          string sFolder = (string)oRegValue;
          if (Directory.Exists(sFolder))
          {
            return Path.Combine(sFolder, "web.config");
          }
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// Reads the App Paths entry for DornenoAdmin.exe, preferring its "path" value. Failing that,
    /// it uses the default value, the full exe path, with the file name removed:
    /// "C:\Admin\DornenoAdmin.exe" becomes "C:\Admin\", then "C:\Admin". A missing key yields an
    /// empty string.
    /// </summary>
    private string GetDornenoAdminPath()
    {
      string path = string.Empty;

      using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\DornenoAdmin.exe"))
      {
        if (rk != null)
        {
          path = (string)rk.GetValue("path", string.Empty);

          if (String.IsNullOrEmpty(path))
          {
            string fullFilePath = (string)rk.GetValue(string.Empty);

            path = fullFilePath.Replace(Path.GetFileName(fullFilePath), string.Empty);
          }
        }
      }

      // Regkey gives a path with a trailingslash
      if (path.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        path = path.Substring(0, path.Length - 1);
      }

      return path;
    }

    /// <summary>
    /// Expands the known placeholders in a path. The presence check upper-cases the string, but
    /// Replace is case-sensitive, so only tokens written in upper case are actually substituted. An
    /// exception returns the string as substituted so far.
    /// </summary>
    public string ParseFilename(string sFilename)
    {
      string s = sFilename;

      //variables
      const string DECOSADMINPATH = "%DECOSADMINPATH%";
      const string COMMONPATH = "%COMMONPATH%";
      const string DECOSTEMPPATH = "%DECOSTEMPPATH%";
      const string TEMPPATH = "%TEMP%";
      const string WINDIR = "%WINDIR%";
      const string LOGFILESPATH = "%LOGFILESPATH%";
      const string ASPPATH = "%ASPPATH%";

      try
      {
        #region DECOSADMINPATH
        if (s.ToUpper().Contains(DECOSADMINPATH))
        {
          string path = GetDornenoAdminPath();
          if (!String.IsNullOrEmpty(path))
          {
            // If the admin path is empty or does not exist, the token stays in the string
            // unchanged; COMMONPATH below behaves the same.
            if (Directory.Exists(path))
            {
              s = s.Replace(DECOSADMINPATH, path);
            }
          }
        }
        #endregion

        #region COMMONPATH
        if (s.ToUpper().Contains(COMMONPATH))
        {
          string path = string.Empty;
          path = Da.Config.CommonPath;

          if (!string.IsNullOrEmpty(path))
          {
            if (Directory.Exists(path))
            {
              s = s.Replace(COMMONPATH, path);
            }
          }
        }
        #endregion

        #region DECOSTEMPPATH
        if (s.ToUpper().Contains(DECOSTEMPPATH))
        {
          string path = string.Empty;

          path = Da.Config.TempPath;

          // Falls back to the system temp path, which keeps its trailing separator, unlike the
          // %TEMP% branch below.
          if (!Directory.Exists(path))
          {
            path = Path.GetTempPath();
          }

          s = s.Replace(DECOSTEMPPATH, path);
        }
        #endregion

        #region TEMPPATH
        if (s.ToUpper().Contains(TEMPPATH))
        {
          string path = Path.GetTempPath();

          //We want to remove the last separator
          if (path.EndsWith(Path.DirectorySeparatorChar.ToString()))
          {
            // The separator is stripped so a template like "%TEMP%\app.log" with temp "C:\Temp\"
            // gives "C:\Temp\app.log", not a doubled separator.
            path = path.Substring(0, path.Length - 1);
          }

          s = s.Replace(TEMPPATH, path);
        }
        #endregion

        #region WINDIR
        if (s.ToUpper().Contains(WINDIR))
        {
          string path = System.Environment.GetEnvironmentVariable("SystemRoot");

          // If SystemRoot is not set, path is null and string.Replace removes the token.
          s = s.Replace(WINDIR, path);
        }
        #endregion

        #region LOGFILESPATH
        if (s.ToUpper().Contains(LOGFILESPATH))
        {
          string path = Da.Config.LogFilesPath;

          // An empty configured log path falls back to the admin path joined with "LogFiles".
          if (path.Length == 0)
          {
            path = DornenoGlobal.AssemblePath(GetDornenoAdminPath(), "LogFiles");
          }

          s = s.Replace(LOGFILESPATH, path);
        }
        #endregion

        #region ASPPATH
        if (s.ToUpper().Contains(ASPPATH))
        {
          string path = Da.Config.IndexAspPath;
          s = s.Replace(ASPPATH, path);
        }
        #endregion
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      return s;
    }


    /// <summary>
    /// Type.GetType only resolves names from this assembly, mscorlib, or assembly-qualified names;
    /// unresolved or empty names fall back to DornenoLogObject. The chosen type must have a
    /// constructor taking this form as its only argument, or null is returned.
    /// </summary>
    private DornenoLogObject GetLogObjectbyClassName(string sClassName)
    {
      try
      {
        Type classType = Type.GetType(sClassName);
        //If it fails we get the decoslogobject
        if (classType == null)
        {
          classType = Type.GetType("DrataNo.DornenoLogObject");
        }

        return (DornenoLogObject)Activator.CreateInstance(classType, new Object[] { this });
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      return null;
    }

    /// <summary>
    /// For a user-specific log, or a file that does not exist, a list of log files is shown, built
    /// from InternalLogfile(false, true). An existing single file is opened directly.
    /// </summary>
    private void tsbOpenLogfile_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (this.m_dloSelected != null)
        {
          string sLogfile = this.m_dloSelected.InternalLogfile(false, false);
          if (this.m_dloSelected.LogfileUserSpecific || !File.Exists(sLogfile))
          {
            frmLogfileList fl = new frmLogfileList(m_dloSelected.InternalLogfile(false, true));
            fl.ShowDialog();
          }
          else if (File.Exists(sLogfile))
          {
            OpenLog(sLogfile);
          }
          else
          {
            string sWarning = string.Format("Logfile {0} for {1} could not be found.", sLogfile, m_dloSelected.ExternalName);
            this.ShowWarning(sWarning);
          }
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Files over 10485760 bytes (10 MiB) open in WordPad when its App Paths entry is found.
    /// Anything else goes to the shell's default handler, which shows its own error dialog on
    /// failure. FileInfo.Length throws for a missing file, which the callers catch.
    /// </summary>
    private void OpenLog(string sFile)
    {
      FileInfo fi = new FileInfo(sFile);
      if (fi.Length > 10485760)
      {
        string wordPadPath = string.Empty;
        Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WORDPAD.EXE");
        if (rk != null)
        {
          wordPadPath = rk.GetValue(string.Empty, string.Empty).ToString();
          // Strips spaces, quotes, tabs and newlines, because the registry default value may hold
          // a quoted path.
          wordPadPath = wordPadPath.Trim(" \"\t\n".ToCharArray());
          rk.Close();
        }

        if (!string.IsNullOrEmpty(wordPadPath))
        {
          Process.Start(wordPadPath, "\"" + sFile + "\"");
          return;
        }
      }

      Process.Start(new ProcessStartInfo(sFile) { ErrorDialog = true });
    }

    /// <summary>
    /// Same flow as tsbOpenLogfile_Click, using the profiling file and ProfileUserSpecific.
    /// </summary>
    private void tsbOpenProfiling_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (this.m_dloSelected != null)
        {
          string sLogfile = this.m_dloSelected.InternalLogfile(true, false);
          if (this.m_dloSelected.ProfileUserSpecific || !File.Exists(sLogfile))
          {
            frmLogfileList fl = new frmLogfileList(m_dloSelected.InternalLogfile(true, true));
            fl.ShowDialog();
          }
          else if (File.Exists(sLogfile))
          {
            OpenLog(sLogfile);
          }
          else
          {
            string sWarning = string.Format("Profiling logfile {0} for {1} could not be found.", sLogfile, m_dloSelected.ExternalName);
            this.ShowWarning(sWarning);
          }
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Each call replaces the banner text, so only the last of several warnings stays visible.
    /// tmrMsg_Tick hides the panel after the timer interval.
    /// </summary>
    public void ShowWarning(string sMessage)
    {
      this.lblWarningMessage.Text = sMessage;
      this.tmrMsg.Start();
      this.pnlWarningBox.Visible = true;
    }

    /// <summary>
    /// Null until an application with a known name is selected; the toolbar handlers check it
    /// before use.
    /// </summary>
    private DornenoLogObject m_dloSelected;
    private void lstApplications_SelectedValueChanged(object sender, System.EventArgs e)
    {
      try
      {
        string sApplicationName = string.Empty;

        // Only string values are used; any other SelectedValue leaves sApplicationName empty, which matches
        // no entry.
        if (lstApplications.SelectedValue.GetType() == typeof(string))
        {
          sApplicationName = (string)lstApplications.SelectedValue;
        }

        // We would use pgViewer.SelectedObject = lstApplications.SelectedValue but since we're using a ListBox with selectedValueChanged only a "string" will be returned
        if (m_alLogObjects.ContainsKey(sApplicationName))
        {
          this.m_dloSelected = (DornenoLogObject)m_alLogObjects[sApplicationName];

          this.pgViewer.SelectedObject = this.m_dloSelected;

          // The open and delete buttons for each file kind follow whether that file can be opened.
          bool bLogEnabled = this.m_dloSelected.OpenFileEnabled(false);
          bool bProfileEnabled = this.m_dloSelected.OpenFileEnabled(true);

          this.tsbOpenLogfile.Enabled = bLogEnabled;
          this.tsbDeleteLogfiles.Enabled = bLogEnabled;
          this.tsbOpenProfiling.Enabled = bProfileEnabled;
          this.tsbDeleteProfiling.Enabled = bProfileEnabled;
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Replays the selection handler with null arguments to rebind the viewer and recompute the
    /// button states, for example after log files are deleted.
    /// </summary>
    public void ForceUpdatePropGrid()
    {
      this.lstApplications_SelectedValueChanged(null, null);
    }

    /// <summary>
    /// Stopping the timer makes each warning a one-shot. The close button reuses this handler so
    /// both paths hide the panel the same way.
    /// </summary>
    private void tmrMsg_Tick(object sender, EventArgs e)
    {
      this.pnlWarningBox.Visible = false;
      this.tmrMsg.Stop();
    }

    private void btnCloseWarning_Click(object sender, EventArgs e)
    {
      this.tmrMsg_Tick(null, null);
    }

    private void tsbDeleteLogfiles_Click(object sender, EventArgs e)
    {
      if (this.m_dloSelected != null)
      {
        this.RemoveLogfiles(false);
      }
    }

    private void tsbDeleteProfiling_Click(object sender, EventArgs e)
    {
      if (this.m_dloSelected != null)
      {
        this.RemoveLogfiles(true);
      }
    }

    /// <summary>
    /// Deletes the files that sit beside the active log and share its name stem and extension. For
    /// "C:\Logs\app.log" the filter is "app*.log" in "C:\Logs", top directory only. The prompt
    /// shows the count and defaults to No. A file that fails to delete is traced and skipped, and
    /// the viewer is refreshed afterwards. An empty directory name skips everything, including the
    /// prompt.
    /// </summary>
    private void RemoveLogfiles(bool bUseProfilingFiles)
    {
      try
      {
        string sActiveLogfilePath = this.m_dloSelected.InternalLogfile(bUseProfilingFiles, true);

        string sDir = Path.GetDirectoryName(sActiveLogfilePath);

        if (!string.IsNullOrEmpty(sDir))
        {
          string sFilenameFilter = Path.GetFileNameWithoutExtension(sActiveLogfilePath) + "*" + Path.GetExtension(sActiveLogfilePath);

          string[] sFilesToDelete = Directory.GetFiles(sDir, sFilenameFilter, SearchOption.TopDirectoryOnly);

          if (MessageBox.Show("This will remove " + sFilesToDelete.Length + " file(s) from " + sDir + "." + Environment.NewLine + "Do you want to continue?", "Remove logfiles", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
          {
            foreach (string sFile in sFilesToDelete)
            {
              try
              {
                File.Delete(sFile);
              }
              catch (Exception ex)
              {
                Trace.Write(ex);
              }
            }

            this.ForceUpdatePropGrid();
          }
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Load license info into text boxes
    /// </summary>
    private void LoadLicenseSettings()
    {
      try
      {
        // Caches the license object that btnApply_Click writes to; it stays null until this tab
        // has loaded at least once.
        this.m_configLicense = Da.Config.License;

        txtCompany.Text = m_configLicense.CompanyName;
        txtKey.Text = m_configLicense.LicenseKey;

        txtLicenseOptions.Text = m_configLicense.LicenseOptions.ToString();
        txtModules.Text = m_configLicense.Modules;

        LoadPostcodeOptions();
        LoadLicenseUsers();

        // Here tab visibility follows UseAdfs alone, without the license check used in
        // frmMain_Load.
        this.ShowAdfsTab(Da.Config.UseAdfs);
        Da.Config.EnableActionableMessageSettings();
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Load the postcode options into a combo box, sets the selected value to the value in the stored license
    /// </summary>
    private void LoadPostcodeOptions()
    {
      try
      {
        // The combo is a drop-down list, so only these four codes can be chosen: "", "P", "B" and
        // "N".
        PostcodeOption neutralOption = new PostcodeOption("Default", "");
        PostcodeOption postnlOption = new PostcodeOption("PostNL/Cendris", "P");
        PostcodeOption bagOption = new PostcodeOption("BAG", "B");
        PostcodeOption denOption = new PostcodeOption("No", "N");

        PostcodeOption[] postcodeOptions = { neutralOption, postnlOption, bagOption, denOption };
        this.cmbPostcode.DataSource = postcodeOptions;
        this.cmbPostcode.DisplayMember = "DisplayName";
        this.cmbPostcode.ValueMember = "Value";

        // The selection is matched against each option's Value, the code stored in the license.
        this.cmbPostcode.SelectedValue = this.m_configLicense.PostCode;
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Load license user options into nud
    /// </summary>
    private void LoadLicenseUsers()
    {
      try
      {
        int iNumberofUsers = m_configLicense.Users;
        int iNumberofViewClients = m_configLicense.ViewClients;
        int iNumberofInputStations = m_configLicense.WorkstationUsers;
        int iNumberofDDirect = m_configLicense.DornenoDirectUsers;
        int iNumberofDSP = m_configLicense.DSPUsers;

        // A negative count marks a failed license check, so a warning is shown and the control
        // keeps its previous value. This also avoids assigning a value below the NumericUpDown's
        // default minimum of 0, which would throw.
        if (iNumberofUsers < 0)
        {
          this.ShowWarning("License check on number of users failed.");
        }
        else
        {
          nudUsers.Value = (decimal)iNumberofUsers;
        }

        if (iNumberofViewClients < 0)
        {
          this.ShowWarning("License check on number of View clients failed.");
        }
        else
        {
          nudViewClients.Value = (decimal)iNumberofViewClients;
        }

        if (iNumberofInputStations < 0)
        {
          this.ShowWarning("License check on number of Workstation users failed.");
        }
        else
        {
          nudInputStation.Value = (decimal)iNumberofInputStations;
        }

        if (iNumberofDDirect < 0)
        {
          this.ShowWarning("License check on number of JOIN Now users failed.");
        }
        else
        {
          nudDDirect.Value = (decimal)iNumberofDDirect;
        }

        if (iNumberofDSP < 0)
        {
          this.ShowWarning("License check on number of DSP users failed.");
        }
        else
        {
          nudDSP.Value = (decimal)iNumberofDSP;
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }
    }

    /// <summary>
    /// Stays null until the License tab has loaded once; btnApply_Click does nothing while it is
    /// null.
    /// </summary>
    private Dorneno.DornenoApp.ConfigLicense m_configLicense;

    /// <summary>
    /// Each selection reloads its tab. Values typed on the License tab and not applied are replaced
    /// when that tab is selected again.
    /// </summary>
    private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
    {
      string sTabName = e.TabPage.Name;

      switch (sTabName)
      {
        case "tpSetLogging":
          this.LoadAllApplications();
          break;
        case "tpLicenseOptions":
          this.LoadLicenseSettings();
          break;
        case "tpAdfsConfig":
          this.pgAdfsConfig.Refresh();
          break;
      }
    }

    private void btnApply_Click(object sender, EventArgs e)
    {
      // The options box must contain an integer for Int32.Parse. The counts are passed in the
      // order SetLicense expects, which puts the JOIN Direct count before the workstation count,
      // unlike the on-screen order. After the commit, the stored values are reloaded so the form
      // shows what was actually saved.
      if (this.m_configLicense != null)
      {
        string sPostcode = string.Empty;
        if (this.cmbPostcode.SelectedValue != null)
        {
          sPostcode = this.cmbPostcode.SelectedValue.ToString();
        }

        this.m_configLicense.SetLicense(txtCompany.Text, txtKey.Text, Int32.Parse(txtLicenseOptions.Text), (int)nudUsers.Value, (int)nudViewClients.Value, (int)nudDDirect.Value, (int)nudInputStation.Value, (int)nudDSP.Value, sPostcode, txtModules.Text);

        if (m_configLicense.CommitLicense())
        {
          this.ShowWarning("License has been updated.");
        }
        else
        {
          this.ShowWarning("License data is invalid.");
        }

        LoadLicenseSettings();

      }
    }

    #region Import/Export
    private void btnExport_Click(object sender, EventArgs e)
    {
      try
      {
        // Exports whatever object the grid is showing, cast to Config. The static m_App must be
        // set before each import or export call.
        Config config = (Config)pgConfig.SelectedObject;

        using (SaveFileDialog saveFileDialog = new SaveFileDialog())
        {
          saveFileDialog.Title = "Export settings";
          saveFileDialog.Filter = "XML files|*.xml|All files|*.*";
          if (saveFileDialog.ShowDialog() == DialogResult.OK)
          {
            ConfigImportExport.m_App = Da;
            ConfigImportExport.ExportSettings(config, saveFileDialog.FileName);
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex);
      }
    }

    private void btnImport_Click(object sender, EventArgs e)
    {
      try
      {
        // The grid is rebound and refreshed even when the dialog is cancelled.
        Config config = Da.Config;
        using (OpenFileDialog openFileDialog = new OpenFileDialog())
        {
          openFileDialog.Title = "Import settings";
          openFileDialog.Filter = "XML files|*.xml|All files|*.*";
          if (openFileDialog.ShowDialog() == DialogResult.OK)
          {
            ConfigImportExport.m_App = this.Da;
            ConfigImportExport.ImportSettings(config, openFileDialog.FileName);
            // Refresh Property Grid because setting may have been changed
          }
        }
        pgConfig.SelectedObject = config;
        pgConfig.Refresh();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex);
      }
    }
    #endregion

    /// <summary>
    /// Runs the version upgrade, then asks for the index scripts that still need to run. If there
    /// are any, the command timeout is raised to 2700 and the scripts are shown for confirmation
    /// before they run. Failed statements are shown again in a loop until they all succeed or the
    /// user cancels. The -1 marker lets the finally block restore the timeout only if it was
    /// changed.
    /// </summary>
    private void btnUpgradeDatabase_Click(object sender, EventArgs e)
    {
      if (MessageBox.Show("Upgrading the database may take several minutes, during which the application may not respond." + Environment.NewLine + "Are you sure you want to upgrade your database right now?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        int iOriginalCommandTimeout = -1;
        try
        {
          m_da.DataConn.UpgradeDbVersion();

          string verifyIndexesScripts = this.m_da.DataConn.VerifyIndexes();
          string failedIndexesScripts = string.Empty;
          if (!string.IsNullOrEmpty(verifyIndexesScripts))
          {
            iOriginalCommandTimeout = this.m_da.DataConn.CommandTimeout;
            this.m_da.DataConn.CommandTimeout = 2700;

            frmUpgrade indexForm = new frmUpgrade();
            indexForm.txtSql.Text = verifyIndexesScripts;

            if (indexForm.ShowDialog() == DialogResult.OK)
            {
              ProcessIndexScripts(verifyIndexesScripts, out failedIndexesScripts);
            }

            if (!string.IsNullOrEmpty(failedIndexesScripts))
            {
              frmUpgrade fIdxFailed = new frmUpgrade();
              ((Label)fIdxFailed.Controls["lblIntro"]).Text = "Index creation/drop failed for:";

              while (!string.IsNullOrEmpty(failedIndexesScripts))
              {
                fIdxFailed.txtSql.Text = failedIndexesScripts;
                if (fIdxFailed.ShowDialog() == DialogResult.OK)
                {
                  ProcessIndexScripts(failedIndexesScripts, out failedIndexesScripts);
                }
                else
                {
                  break;
                }
              }

            }
          }

          MessageBox.Show("Finished upgrade", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
          Trace.Write(ex);
        }
        finally
        {
          if (iOriginalCommandTimeout != -1 && m_da.DataConn.CommandTimeout != iOriginalCommandTimeout)
          {
            m_da.DataConn.CommandTimeout = iOriginalCommandTimeout;
          }
        }
      }
    }

    /// <summary>
    /// Runs one statement per line, with parameter parsing disabled and restored afterwards. A
    /// statement counts as failed when the connection's SqlExceptions counter rises during it.
    /// Trailing ";" and "\r" are trimmed: "CREATE INDEX a ON t(c);\r" becomes "CREATE INDEX a ON
    /// t(c)". Failures are collected with ";" and a newline so the output can be passed straight
    /// back in. Empty lines run nothing and never count as failures.
    /// </summary>
    private void ProcessIndexScripts(string sVerifyIndexScript, out string sFailedIndexScript)
    {
      int iSqlExceptionsBefore = 0;

      sFailedIndexScript = string.Empty;
      bool bOldParameterMode = m_da.Config.DisableSqlParameterParsing;
      m_da.Config.DisableSqlParameterParsing = true;

      foreach (string sLine in sVerifyIndexScript.Split("\n".ToCharArray()))
      {
        iSqlExceptionsBefore = m_da.DataConn.SqlExceptions;

        string sScript = sLine.TrimEnd(";\r".ToCharArray());
        if (!string.IsNullOrEmpty(sScript))
        {
          m_da.DataConn.SqlExec(sScript);
        }

        if (m_da.DataConn.SqlExceptions > iSqlExceptionsBefore)
        {
          sFailedIndexScript += sScript + ";" + Environment.NewLine;
        }
      }

      m_da.Config.DisableSqlParameterParsing = bOldParameterMode;
    }

    /// <summary>
    /// When a property's live Description attribute differs from the text the grid's descriptor
    /// holds, the non-public SetStatusBox method is called through reflection to show the current
    /// text. If that method is not found, the help box is left as it is.
    /// </summary>
    private void pgConfig_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
    {
      GridItem item = e.NewSelection;
      if (item != null && item.PropertyDescriptor != null)
      {
        string currentHelpText = GetCurrentPropertyDescription(item.PropertyDescriptor.Name);

        if (currentHelpText != null)
        {
          if (currentHelpText != item.PropertyDescriptor.Description)
          {
            // There is a bug in .net/propertygrid regarding resetting the helktext after changing to a dynamic description.
            // this method is not fully optimized and all events are triggered, but this involves minimal work. To write this solution again
            // without reflection would even require even more work. 
            MethodInfo infoMethod = pgConfig.GetType().GetMethod("SetStatusBox", BindingFlags.NonPublic | BindingFlags.Instance);
            if (infoMethod != null)
            {
              infoMethod.Invoke(pgConfig, new object[] { item.PropertyDescriptor.DisplayName, currentHelpText });
            }
          }
        }
      }
    }

    private string GetCurrentPropertyDescription(string sPropertyName)
    {
      // Looks the attribute up on Config's type. An unknown property or a missing
      // DescriptionAttribute returns null, and the caller then does nothing.
      PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.m_da.Config.GetType())[sPropertyName];
      if (descriptor != null)
      {
        DescriptionAttribute attribute = (DescriptionAttribute)descriptor.Attributes[typeof(DescriptionAttribute)];
        if (attribute != null)
        {
          return attribute.Description;
        }
      }

      return null;
    }

    private void txtSearch_TextChanged(object sender, EventArgs e)
    {
      // Filters the grid on every keystroke with the full current search text.
      pgConfig.FilterProperties(this.txtSearch.Text);
    }

    private class LicenseOptionItem
    {
      private string m_sLicenseName;
      private int m_iValue;

      /// <summary>
      /// The name is returned so that list controls without a DisplayMember show the license name.
      /// </summary>
      public override string ToString()
      {
        return LicenseName;
      }

      public string LicenseName
      {
        get
        {
          return m_sLicenseName;
        }
        set
        {
          m_sLicenseName = value;
        }
      }

      public int Value
      {
        get
        {
          return m_iValue;
        }
        set
        {
          m_iValue = value;
        }
      }

      public LicenseOptionItem()
      {
      }
    }

    /// <summary>
    /// The properties must stay public because the postcode combo binds to DisplayName and Value by
    /// name through reflection.
    /// </summary>
    private class PostcodeOption
    {
      private string m_sDisplayName;
      private string m_sValue;

      public string DisplayName
      {
        get
        {
          return m_sDisplayName;
        }
        set
        {
          m_sDisplayName = value;
        }
      }

      public string Value
      {
        get
        {
          return m_sValue;
        }
        set
        {
          m_sValue = value;
        }
      }

      public PostcodeOption(string name, string value)
      {
        DisplayName = name;
        Value = value;
      }
    }
  }
}
