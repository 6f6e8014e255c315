// The rules the editor's jobs rest on: ini files, web.config appSettings, the logging settings per
// location, file name expansion, the configuration list and the index scripts.
using System;
using System.IO;
using System.Windows.Forms;
using DrataNo;
using Xunit;

namespace Dorneno.Tests
{
    [Collection("Editor")]
    public class EditorRuleTests
    {
        /// <summary>
        /// Each call makes a new directory; the file is only written when text is given, otherwise
        /// only its path is returned.
        /// </summary>
        private static string Temp(string sName, string sText = null)
        {
            string sDir = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            string sPath = Path.Combine(sDir, sName);
            if (sText != null) File.WriteAllText(sPath, sText);
            return sPath;
        }

        [Fact]
        public void IniFile_ReadsIgnoringCaseAndWritesInPlace()
        {
            // The text has spaces around v1, a commented Key2, and a blank line that ends section
            // One.
            string sPath = Temp("a.ini", "[One]\nKey = v1 \n; Key2=no\n\n[Two]\nKey=v2\n");
            // The section is named "one" while the file says [One], so section lookup is expected
            // to ignore case, and key lookup too, since "KEY" finds Key.
            IniFile ini = new IniFile(sPath, "one");
            Assert.Equal("v1", ini.IniReadValue("KEY"));
            Assert.Equal("dflt", ini.IniReadValue("One", "Key2", "dflt"));
            // A missing file reads as an empty string rather than throwing.
            Assert.Equal(string.Empty, new IniFile(sPath + ".none", "One").IniReadValue("Key"));
            ini.IniWriteValue("Key", "new");
            ini.IniWriteValue("Added", "");
            new IniFile(sPath, "Three").IniWriteValue("K", "3");
            // Key is replaced on its own line, Added goes after the last line of One but before
            // the blank line, and the new section Three is appended at the end of the file.
            Assert.Equal(new[] { "[One]", "Key=new", "; Key2=no", "Added=", "", "[Two]", "Key=v2", "[Three]", "K=3" }, File.ReadAllLines(sPath));
        }

        [Fact]
        public void AppSettingsReader_SetsRemovesAndFollowsTheFileAttribute()
        {
            // The file attribute sends appSettings reads and writes to user.config in the same
            // directory.
            string sPath = Temp("web.config", "<configuration><appSettings file=\"user.config\" /></configuration>");
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(sPath), "user.config"), "<appSettings><add key=\"a'b\" value=\"1\" /></appSettings>");
            AppSettingsReader asr = new AppSettingsReader(sPath);
            Assert.Equal("1", asr.GetValue("a'b"));
            Assert.EndsWith("user.config", asr.DocName);
            // Keys containing both kinds of quote must still be written, and found again when
            // user.config is opened directly.
            Assert.True(asr.SetValue("x\"y'z", "2"));
            Assert.Equal("2", new AppSettingsReader(asr.DocName).GetValue("x\"y'z"));
            Assert.True(asr.removeElement("a'b"));
            // A second remove finds nothing and returns false.
            Assert.False(asr.removeElement("a'b"));
            // A config with no appSettings element still accepts a value.
            string sBare = Temp("bare.config", "<configuration />");
            Assert.True(new AppSettingsReader(sBare).SetValue("k", "v"));
            Assert.Equal("v", new AppSettingsReader(sBare).GetValue("k"));
        }

        [Fact]
        public void LogObject_EnableDisableMovesThePathPerLocation()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                string sIni = Temp("app.ini"), sWeb = Temp("web.config", "<configuration><appSettings /></configuration>");
                DornenoLogObject ini = new DornenoLogObject(main) { SettingsLocation = "ini", LogfileDefault = "/tmp/d.log", ApplicationRestartRequired = false };
                ini.LogfileSettings = new DornenoLogObject.InifileSettings { Filename = sIni, Section = "Log", Value = "Path", Type = "string" };
                // Enabling writes the default path into the ini value Path.
                ini.LoggingEnabled = true;
                Assert.Equal("/tmp/d.log", new IniFile(sIni, "Log").IniReadValue("Path"));
                Assert.False(ini.LogFilePathReadonly);
                ini.LoggingEnabled = false;
                // Disabling moves the path to the key Path-disabled and makes the path read-only,
                // while LogFilePath still reports it.
                Assert.Equal("/tmp/d.log", new IniFile(sIni, "Log").IniReadValue("Path-disabled"));
                Assert.True(ini.LogFilePathReadonly);
                Assert.Equal("/tmp/d.log", ini.LogFilePath);

                DornenoLogObject web = new DornenoLogObject(main) { SettingsLocation = "webconfig", LogfileDefault = "/tmp/w.log", ApplicationRestartRequired = false };
                web.LogfileSettings = new DornenoLogObject.WebConfigSettings { Filename = sWeb, ValueName = "Log", Type = "string", Path = "" };
                web.LoggingEnabled = true;
                web.LoggingEnabled = false;
                // For web.config, disabling empties Log and keeps the path in Log-disabled, and
                // enabling again moves it back.
                Assert.Equal("", new AppSettingsReader(sWeb).GetValue("Log"));
                Assert.Equal("/tmp/w.log", new AppSettingsReader(sWeb).GetValue("Log-disabled"));
                web.LoggingEnabled = true;
                Assert.Equal("/tmp/w.log", new AppSettingsReader(sWeb).GetValue("Log"));
                // With a bool setting, enabling writes "true" instead of a path, and the path is
                // read-only.
                web.LogfileSettings = new DornenoLogObject.WebConfigSettings { Filename = sWeb, ValueName = "On", Type = "bool", Path = "/tmp/b.log" };
                web.LoggingEnabled = true;
                Assert.Equal("true", new AppSettingsReader(sWeb).GetValue("On"));
                Assert.True(web.LogFilePathReadonly);

                // Without a settings location logging counts as enabled, profiling is not
                // possible, and asking for the status throws.
                DornenoLogObject none = new DornenoLogObject(main) { LogfileSettings = new DornenoLogObject.NoLocation_Settings { Path = "/tmp/n.log" } };
                Assert.True(none.LoggingEnabled);
                Assert.False(none.ProfilingPossible);
                Assert.Throws<NotSupportedException>(() => none.GetLoggingStatus(true));
            }
        }

        [Fact]
        public void LogObject_PathValidationSuffixNewestMatchAndOpenFile()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                Label lbl = EditorKit.Find<Label>(main, "lblWarningMessage");
                string sLog = Temp("app.log"), sDir = Path.GetDirectoryName(sLog), sIni = Path.Combine(sDir, "app.ini");
                DornenoLogObject dlo = new DornenoLogObject(main) { SettingsLocation = "ini", LogfileRequires = "filename", Logfile_Suffix = "_*", ApplicationRestartRequired = false };
                dlo.LogfileSettings = new DornenoLogObject.InifileSettings { Filename = sIni, Section = "Log", Value = "Path", Type = "string" };
                // A file in a directory that does not exist is refused with a warning in the
                // label.
                dlo.LogFilePath = Path.Combine(sDir, "missing", "x.log");
                Assert.Contains("requires a filename, in an existing directory", lbl.Text);
                // A name without an extension is not stored, so Path stays empty.
                dlo.LogFilePath = Path.Combine(sDir, "noext");
                Assert.Equal(string.Empty, new IniFile(sIni, "Log").IniReadValue("Path"));
                dlo.LogFilePath = sLog;
                Assert.Equal(sLog, new IniFile(sIni, "Log").IniReadValue("Path"));
                // No log file exists yet, so opening is not offered.
                Assert.False(dlo.OpenFileEnabled(false));
                File.WriteAllText(Path.Combine(sDir, "app_1.log"), "old");
                File.SetLastWriteTime(Path.Combine(sDir, "app_1.log"), DateTime.Now.AddHours(-1));
                File.WriteAllText(Path.Combine(sDir, "app_2.log"), "new");
                // With the suffix "_*", the newest matching file is chosen: app_1.log was dated an
                // hour back, so app_2.log wins, while true as the second argument returns the base
                // path.
                Assert.Equal(Path.Combine(sDir, "app_2.log"), dlo.InternalLogfile(false, false));
                Assert.Equal(sLog, dlo.InternalLogfile(false, true));
                Assert.True(dlo.OpenFileEnabled(false));
                dlo.Logfile_Suffix = "-yyyyMMdd";
                // A date pattern as the suffix is expanded with today's date.
                Assert.Equal(Path.Combine(sDir, "app-" + DateTime.Now.ToString("yyyyMMdd") + ".log"), dlo.InternalLogfile(false, false));
                Assert.True(dlo.OpenFileEnabled(false));
                // When only a directory is required, a file path is refused.
                dlo.LogfileRequires = "directory";
                dlo.LogFilePath = sLog;
                Assert.Contains("requires an existing directory", lbl.Text);
            }
        }

        [Fact]
        public void ParseFilename_ExpandsTheKnownNames()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                string sTemp = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
                // %TEMP% is replaced by the temp path without its trailing separator.
                Assert.Equal(sTemp + "/a.log", main.ParseFilename("%TEMP%/a.log"));
                Assert.Equal(Path.Combine(kit.Dir, "LogFiles") + "/b.log", main.ParseFilename("%LOGFILESPATH%/b.log"));
                // %DECOSTEMPPATH% keeps the separator, so "c.ini" follows it directly.
                Assert.Equal(Path.GetTempPath() + "c.ini", main.ParseFilename("%DECOSTEMPPATH%c.ini"));
                // %COMMONPATH% stays as it is until the configuration has a CommonPath; get_Da is
                // the getter of a non-public property, reached through Call.
                Assert.Equal("%COMMONPATH%/d", main.ParseFilename("%COMMONPATH%/d"));
                ((Dorneno.DornenoApp.App)EditorKit.Call(main, "get_Da")).Config.CommonPath = kit.Dir;
                Assert.Equal(kit.Dir + "/d", main.ParseFilename("%COMMONPATH%/d"));
            }
        }

        [Fact]
        public void SelectedConfiguration_ComesFromTheLastParentheses()
        {
            // SERVER's description itself contains "(old)", so the list entry has two pairs of
            // parentheses.
            using (EditorKit kit = new EditorKit("[DornenoAdmin]\nACTIVECONFIG=SERVER\n[Config List]\nCONFIG=SERVER|B\n[SERVER]\nDESCRIPTION=Main (old) office\nCONNECT=dorneno.db\n[B]\nDESCRIPTION=No db\nCONNECT=b.db\n"))
            {
                frmLogin login = new frmLogin();
                string[] selected = new string[3];
                kit.OnDialog = f =>
                {
                    ComboBox cmb = EditorKit.Find<ComboBox>(f, "cmbConfiguration");
                    // Reading SelectedConfiguration after each selection is expected to give an
                    // empty string for the first entry, SERVER for the second, from its last
                    // parentheses and not from "(old)", and B for the third.
                    for (int i = 0; i < 3; i++) { cmb.SelectedIndex = i; selected[i] = login.SelectedConfiguration; }
                    f.Close();
                };
                login.ShowDialog();
                Assert.Equal(new[] { "", "SERVER", "B" }, selected);
            }
        }

        [Fact]
        public void ProcessIndexScripts_ReturnsTheFailedLines()
        {
            using (EditorKit kit = new EditorKit())
            {
                frmMain main = kit.Main();
                // The null is the slot for the failed lines, which the method hands back through
                // args.
                object[] args = { "CREATE INDEX IX_A ON GLOBAL_VAR (SESSION_VALUE);\r\nCREATE INDEX IX_B ON NO_TABLE (X);\r\n\r\nDROP INDEX IX_NONE;", null };
                EditorKit.Call(main, "ProcessIndexScripts", args);
                // IX_A is created, the blank line is skipped, and both failing lines come back,
                // each followed by a newline.
                Assert.Equal("CREATE INDEX IX_B ON NO_TABLE (X);" + Environment.NewLine + "DROP INDEX IX_NONE;" + Environment.NewLine, args[1]);
                Assert.Equal(1L, kit.Sql("SELECT COUNT(*) FROM sqlite_master WHERE name = 'IX_A'"));
            }
        }
    }
}
