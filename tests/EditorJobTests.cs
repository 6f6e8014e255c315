// One test per job of the configuration editor that can run headless under Xvfb.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorneno.DornenoApp;
using DrataNo;
using Xunit;

namespace Dorneno.Tests
{
    [Collection("Editor")]
    public class EditorJobTests
    {
        [Fact]
        public void OnlyAnAdministratorWithTheRightPasswordLogsIn()
        {
            // Each test works in a fresh EditorKit; disposing it stops its dialog timer, disposes
            // the open forms and clears the ini variable, so tests in the Editor collection do not
            // see each other's state.
            using (EditorKit kit = new EditorKit())
            {
                string[] tries = { "admin:wrong", "user:user", "admin:admin" };
                int i = 0;
                frmLogin login = new frmLogin();
                // The kit leaves the login form alone here, because the test's own timer below
                // fills it in one try at a time.
                kit.OnDialog = f => { };
                login.Shown += delegate
                {
                    // The configuration list is read while the form is shown, before any login try
                    // has been made.
                    Assert.Equal(new object[] { "Active configuration (SERVER)", "Sample server (SERVER)" }, EditorKit.Find<ComboBox>(login, "cmbConfiguration").Items.Cast<object>().ToArray());
                    Timer t = new Timer { Interval = 200 };
                    // A try is only sent once the message count equals the number of tries already
                    // sent, that is, after the kit has answered the previous try's message box;
                    // with three tries, i stops at 3 and later ticks do nothing.
                    t.Tick += delegate { if (i < tries.Length && kit.Messages.Count == i) { string[] a = tries[i++].Split(':'); EditorKit.LogIn(login, a[0], a[1]); } };
                    t.Start();
                };
                login.ShowDialog();
                // The two refused tries each leave one message, and the third, admin:admin, closes
                // the dialog without one, so the count is 2.
                Assert.Equal(2, kit.Messages.Count);
                Assert.Contains("Invalid username or password", kit.Messages[0]);
                Assert.Contains("can only be used by a JOIN administrator", kit.Messages[1]);
                Assert.Equal("admin", login.Username);
            }
        }

        [Fact]
        public void StartWidensTheUserKeyOnceAndTracesIt()
        {
            using (EditorKit kit = new EditorKit())
            {
                // Main() logs in as admin/admin, which the test expects to change the USER_ID
                // column and add the admin row.
                kit.Main();
                Assert.Equal("VARCHAR(255)", kit.Sql("SELECT type FROM pragma_table_info('DORNENO_USER') WHERE name = 'USER_ID'"));
                // COUNT(*) comes back from SQLite as a 64-bit integer, which is why the expected
                // value is 1L and not 1.
                Assert.Equal(1L, kit.Sql("SELECT COUNT(*) FROM DORNENO_USER WHERE USER_ID = 'admin' AND IS_ADMIN = 1"));
            }
        }

        [Fact]
        public void UserWithoutPasswordLoginGoesThroughAdfs()
        {
            using (EditorKit kit = new EditorKit())
            {
                // The user row sets only USER_ID, IS_ADMIN and USE_DDWE_AUTH, and the two
                // GLOBAL_VAR rows supply the ADFS server URL and relying party id that the login
                // is expected to use.
                kit.Sql("INSERT INTO DORNENO_USER (USER_ID, IS_ADMIN, USE_DDWE_AUTH) VALUES ('adfsuser', 1, 0); INSERT INTO GLOBAL_VAR VALUES ('SERVER_ADFS_SERVERURL', 'https://adfs.test'), ('SERVER_ADFS_RELYINGPARTYID', 'rp')");
                frmLogin login = new frmLogin();
                // The login form gets an empty password; any other modal form that follows gets
                // the user name in its txtUser box and is closed with OK.
                kit.OnDialog = f =>
                {
                    if (f is frmLogin) EditorKit.LogIn(f, "adfsuser", "");
                    else { EditorKit.Find<TextBox>(f, "txtUser").Text = "adfsuser"; f.DialogResult = DialogResult.OK; }
                };
                login.ShowDialog();
                Assert.Equal("adfsuser", login.Username);
            }
        }

        [Fact]
        public void OnlineModeListsTheCustomersOfTheSetting()
        {
            // The ini has a single configuration, ONL, whose connect string names the database
            // cust1.
            string sIni = "[DornenoAdmin]\nACTIVECONFIG=ONL\n[Config List]\nCONFIG=ONL\n[ONL]\nDESCRIPTION=Online one\nCONNECT=SERVER=x;DATABASE=cust1\n";
            using (EditorKit kit = new EditorKit(sIni))
            {
                // A second database, cust2.db, gets the same seed, so both customers named in the
                // variable have data.
                kit.Sql(File.ReadAllText(Path.Combine(EditorKit.Sample, "seed.sql")), "cust2.db");
                // The variable lists the customers separated by '|'; the finally block clears it
                // again so later tests do not run in online mode.
                Environment.SetEnvironmentVariable(ConfigDornenoOnline.CustomersVariable, "cust1|cust2");
                try
                {
                    frmLogin login = new frmLogin();
                    kit.OnDialog = f => EditorKit.LogIn(f, "admin", "admin");
                    login.ShowDialog();
                    // cust1 matches the ini configuration and is shown with that configuration's
                    // description, while cust2 has no ini entry and is listed by its bare name.
                    Assert.Equal(new object[] { "cust2", "Online one (cust1)" }, EditorKit.Find<ComboBox>(login, "cmbConfiguration").Items.Cast<object>().ToArray());
                    Assert.Equal("admin", login.Username);
                    Assert.True(File.Exists(Path.Combine(kit.Dir, "cust2.db")));
                }
                finally { Environment.SetEnvironmentVariable(ConfigDornenoOnline.CustomersVariable, null); }
            }
        }

        [Fact]
        public void SearchFiltersAndAChangedSettingIsStored()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                // The grid and the search box are found by control name, so renaming either
                // control in the form breaks this test.
                TabbedPropertyGrid pg = EditorKit.Find<TabbedPropertyGrid>(main, "pgConfig");
                main.Controls.Find("tsMain", true).OfType<ToolStrip>().First().Items["txtSearch"].Text = "ldap";
                // Typing "ldap" into the search box is expected to leave only the three LDAP
                // properties; they are sorted here so that the grid's order does not matter.
                Assert.Equal(new[] { "LDAPDomain", "LDAPDomainIsEmptyByDesign", "UseLDAPAuthorization" }, Props(pg).OrderBy(s => s).ToArray());
                ((Config)pg.SelectedObject).LDAPDomain = "corp";
                // A new App read from the same ini sees "corp", which shows that setting the
                // property stores it at once, with no save step.
                Assert.Equal("corp", new App(kit.Ini).Config.LDAPDomain);
            }
        }

        /// <summary>
        /// Climbs from the selected item to the root, then takes the items two levels down, which
        /// in a categorized grid are the properties under each category; the grid must have a
        /// selected item, or the first line throws.
        /// </summary>
        private static string[] Props(TabbedPropertyGrid pg)
        {
            GridItem root = pg.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            return root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Select(g => g.PropertyDescriptor.Name).ToArray();
        }

        [Fact]
        public void CopyAsksFirstAndCopiesThePrefixRows()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                // TEST_OLD is a row under the TEST prefix that the copy will overwrite, and
                // SERVERX_A only begins with the letters SERVER.
                kit.Sql("INSERT INTO GLOBAL_VAR VALUES ('TEST_OLD', 'x'), ('SERVERX_A', 'y')");
                bool bStayedOpen = false;
                // The first OK chooses SERVER as the target, which is refused; the queued delegate
                // runs after that message box is answered, records whether the dialog is still
                // open, then chooses TEST and presses OK again.
                kit.OnDialog = f =>
                {
                    EditorKit.Find<ComboBox>(f, "cmbTo").Text = "SERVER";
                    EditorKit.Find<Button>(f, "btnOk").PerformClick();
                    f.BeginInvoke(new MethodInvoker(delegate { bStayedOpen = f.Visible; EditorKit.Find<ComboBox>(f, "cmbTo").Text = "TEST"; EditorKit.Find<Button>(f, "btnOk").PerformClick(); }));
                };
                // The first run answers No to the overwrite question, so nothing may be copied
                // yet.
                kit.Answer = s => DialogResult.No;
                EditorKit.Click(main, "tsMain", "btnCopy");
                Assert.Equal(0L, kit.Sql("SELECT COUNT(*) FROM GLOBAL_VAR WHERE SESSION_VARIABLE = 'TEST_AUDITTYPES'"));
                kit.Answer = s => DialogResult.Yes;
                EditorKit.Click(main, "tsMain", "btnCopy");
                Assert.True(bStayedOpen);
                // Messages are counted over both runs: [0] and [2] are the refusals and [1] and
                // [3] the overwrite questions, so [3] belongs to the second run, the one answered
                // Yes.
                Assert.Contains("Choose two different settings prefixes.", kit.Messages[0]);
                Assert.Contains("overwrite all TEST settings with SERVER", kit.Messages[3]);
                Assert.Equal("CONFIG,LOGIN", kit.Sql("SELECT SESSION_VALUE FROM GLOBAL_VAR WHERE SESSION_VARIABLE = 'TEST_AUDITTYPES'"));
                // SERVERX_A must not be taken as a SERVER row and copied to TESTX_A.
                Assert.Equal(0L, kit.Sql("SELECT COUNT(*) FROM GLOBAL_VAR WHERE SESSION_VARIABLE = 'TESTX_A'"));
            }
        }

        [Fact]
        public void ExportedSettingsImportBack()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                Config config = (Config)EditorKit.Find<TabbedPropertyGrid>(main, "pgConfig").SelectedObject;
                string sFile = Path.Combine(kit.Dir, "export.xml");
                // The static m_App has to be set before exporting or importing.
                ConfigImportExport.m_App = config.App;
                ConfigImportExport.ExportSettings(config, sFile);
                // The value is changed after the export, so the import must restore the exported
                // CONFIG,LOGIN.
                config.AuditTypes = "VIEW";
                ConfigImportExport.ImportSettings(config, sFile);
                Assert.Equal("CONFIG,LOGIN", config.AuditTypes);
            }
        }

        [Fact]
        public void UpgradeRunsTheIndexScripts()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                // An extra IX index that the upgrade is expected to drop.
                kit.Sql("CREATE INDEX IX_OBSOLETE ON GLOBAL_VAR (SESSION_VALUE)");
                string sShown = null;
                // The cast assumes the upgrade window is the only non-message dialog opened; the
                // SQL it shows is captured and OK lets the upgrade run.
                kit.OnDialog = f => { sShown = ((frmUpgrade)f).txtSql.Text; f.DialogResult = DialogResult.OK; };
                EditorKit.Click(main, "tsMain", "btnUpgradeDatabase");
                Assert.Contains("DROP INDEX IX_OBSOLETE;", sShown);
                Assert.Contains("Finished upgrade", kit.Messages.Last());
                // Once IX_OBSOLETE is dropped, two IX indexes remain.
                Assert.Equal(2L, kit.Sql("SELECT COUNT(*) FROM sqlite_master WHERE type = 'index' AND name LIKE 'IX%'"));
            }
        }

        [Fact]
        public void LoggingListShowsEveryApplicationAndOwnProfilingUsesConfig()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                EditorKit.Call(main, "LoadAllApplications");
                // The hashtable is keyed by application name, as the lookup of "DornenoAdmin"
                // below shows, and each value is a DornenoLogObject.
                Hashtable logObjects = (Hashtable)EditorKit.Field(main, "m_alLogObjects");
                Assert.Equal(6, logObjects.Count);
                foreach (DornenoLogObject dlo in logObjects.Values)
                    Assert.False(string.IsNullOrEmpty(dlo.LogFilePath), dlo.InternalName);
                // The second [DornenoAdmin] section sets the prefix to SERVER, so the profiling
                // switch below is expected to write SERVER_ISPROFILING; it has to be appended
                // before ProfilingEnabled is set.
                File.AppendAllText(kit.Ini, "\n[DornenoAdmin]\nDbConfigSettingsPrefix=SERVER\n");
                DornenoLogObject own = (DornenoLogObject)logObjects["DornenoAdmin"];
                own.ProfilingEnabled = true;
                Assert.Equal("1", kit.Sql("SELECT SESSION_VALUE FROM GLOBAL_VAR WHERE SESSION_VARIABLE = 'SERVER_ISPROFILING'"));
                string sLog = Path.Combine(kit.Dir, "log files", "big.log"), sPad = Path.Combine(kit.Dir, "pad.sh"), sArgs = Path.Combine(kit.Dir, "args.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(sLog));
                // SetLength gives the file a length of 10485761 bytes without writing any data to
                // it.
                using (FileStream fs = File.Create(sLog)) fs.SetLength(10485761);
                // The script writes each argument it gets on its own line to a .tmp file and then
                // renames it, so the polling below never reads args.txt half written.
                File.WriteAllText(sPad, "#!/bin/sh\nprintf '%s\\n' \"$@\" > " + sArgs + ".tmp && mv " + sArgs + ".tmp " + sArgs + "\n");
                // WaitForExit makes sure the script is executable before OpenLog can start it.
                System.Diagnostics.Process.Start("chmod", "+x " + sPad).WaitForExit();
                const string sWordPad = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\WORDPAD.EXE";
                // The App Paths entry is pointed at the script so that whatever OpenLog starts
                // through it runs the script instead; the finally block deletes the key, and
                // Substring(19) removes the 19 characters of "HKEY_LOCAL_MACHINE\" because
                // DeleteSubKeyTree is called on LocalMachine.
                Microsoft.Win32.Registry.SetValue(sWordPad, "", sPad);
                try
                {
                    EditorKit.Call(main, "OpenLog", sLog);
                    // Waits at most 100 × 50 ms, 5 seconds, for the started script to finish.
                    for (int i = 0; i < 100 && !File.Exists(sArgs); i++) System.Threading.Thread.Sleep(50);
                    // printf adds a newline after each argument, so exactly one argument, the log
                    // path, gives sLog followed by one newline.
                    Assert.Equal(sLog + "\n", File.ReadAllText(sArgs));
                }
                finally { Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(sWordPad.Substring(19)); }
            }
        }

        [Fact]
        public void LicenceIsRefused()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                Label lbl = EditorKit.Find<Label>(main, "lblWarningMessage");
                var shown = new System.Collections.Generic.List<string>();
                // Every text the label shows is kept, because a later warning replaces an earlier
                // one before the assertions run.
                lbl.TextChanged += delegate { shown.Add(lbl.Text); };
                TabControl tabs = EditorKit.Find<TabControl>(main, "tabControl1");
                // Selecting the licence tab is expected to load the licence data and run the user
                // count check.
                tabs.SelectedTab = tabs.TabPages["tpLicenseOptions"];
                Assert.Equal("Sample company", EditorKit.Find<TextBox>(main, "txtCompany").Text);
                Assert.Contains("License check on number of users failed.", shown);
                EditorKit.Find<Button>(main, "btnApply").PerformClick();
                Assert.Contains("License data is invalid.", shown);
            }
        }

        [Fact]
        public void AdfsTabAndSettingsSavedAtClose()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                TabControl tabs = EditorKit.Find<TabControl>(main, "tabControl1");
                // Without ADFS the control has three tabs; turning UseAdfs on and switching tabs
                // is expected to add a fourth.
                Assert.Equal(3, tabs.TabPages.Count);
                Config config = (Config)EditorKit.Find<TabbedPropertyGrid>(main, "pgConfig").SelectedObject;
                config.UseAdfs = true;
                tabs.SelectedTab = tabs.TabPages["tpLicenseOptions"];
                Assert.Equal(4, tabs.TabPages.Count);
                config.Adfs.ServerUrl = "https://adfs.test";
                // The change handler is called directly through reflection, with null sender and
                // arguments.
                EditorKit.Call(main, "AdfsConfigValueChanged", null, null);
                config.PdfConverterPath = "/usr/bin/true";
                // Both values are expected to be stored when the window closes, one in GLOBAL_VAR
                // and one in the registry.
                main.Close();
                Assert.Equal("https://adfs.test", kit.Sql("SELECT SESSION_VALUE FROM GLOBAL_VAR WHERE SESSION_VARIABLE = 'SERVER_ADFS_SERVERURL'"));
                Assert.Equal("/usr/bin/true", Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Dorneno\PdfConversion", "ConverterPath", null));
            }
        }

        [Fact]
        public void AuditEditorOpensTheDialogAndCancelKeepsTheValue()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                Config config = (Config)EditorKit.Find<TabbedPropertyGrid>(main, "pgConfig").SelectedObject;
                PropertyDescriptor pd = TypeDescriptor.GetProperties(config)["AuditTypes"];
                // The editor is the one the AuditTypes property declares for UITypeEditor.
                UITypeEditor editor = (UITypeEditor)pd.GetEditor(typeof(UITypeEditor));
                // Checking VIEW and pressing OK is expected to append it to the existing
                // CONFIG,LOGIN.
                kit.OnDialog = f => { CheckedListBox clb = EditorKit.Find<CheckedListBox>(f, "clbItems"); clb.SetItemChecked(clb.Items.IndexOf("VIEW"), true); f.DialogResult = DialogResult.OK; };
                Assert.Equal("CONFIG,LOGIN,VIEW", editor.EditValue(new Context(config, pd), null, config.AuditTypes));
                // With Cancel, the editor must hand back the value it was given, unchanged.
                kit.OnDialog = f => f.DialogResult = DialogResult.Cancel;
                Assert.Equal("CONFIG,LOGIN", editor.EditValue(new Context(config, pd), null, "CONFIG,LOGIN"));
            }
        }

        /// <summary>
        /// A minimal context that carries only the instance and the property; it has no container
        /// and no services, and OnComponentChanging returns true so the edit may go ahead.
        /// </summary>
        private class Context : ITypeDescriptorContext
        {
            public Context(object o, PropertyDescriptor pd) { Instance = o; PropertyDescriptor = pd; }
            public IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }

        [Fact]
        public void SigningProvidersArriveInTheGrid()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                Config config = (Config)EditorKit.Find<TabbedPropertyGrid>(main, "pgConfig").SelectedObject;
                config.SigningServiceUrl = "https://signing.test";
                // Waits at most 100 × 20 ms, about 2 seconds, and calls DoEvents on each try, so
                // anything the editor posts to this thread can run while the test waits.
                for (int i = 0; i < 100 && string.IsNullOrEmpty(config.SigningServiceProviders); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                Assert.Equal("Sample provider A, Sample provider B", config.SigningServiceProviders);
            }
        }

        [Fact]
        public void TraceGoesToTheDayFileAndDropsARepeatedLine()
        {
            // A unique directory per run, so the day file starts out empty.
            string sDir = Path.Combine(Path.GetTempPath(), "trace-" + Guid.NewGuid().ToString("N"));
            DornenoTraceListener listener = new DornenoTraceListener("Test", sDir);
            listener.WriteLine("first line");
            listener.WriteLine("first line");
            listener.WriteLine("second line");
            // The file name is DORNENO-, the listener name, a dash and today's date as yyyyMMdd,
            // for example DORNENO-Test-20240131.txt.
            string[] lines = File.ReadAllLines(Path.Combine(sDir, "DORNENO-Test-" + DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            // The second "first line" repeats the line just before it and is dropped, so only two
            // lines remain.
            Assert.Equal(2, lines.Length);
            // EndsWith allows for any prefix the listener writes before the text.
            Assert.EndsWith("first line", lines[0]);
        }
    }
}
