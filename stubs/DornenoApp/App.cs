// Stand-in for the platform's application object (Dorneno.DornenoApp.App): one configuration of
// DornenoAdmin.ini, its SQLite database (the section's CONNECT value, beside the ini file) and
// the folder of stored files beside that database.
using System;
using System.Collections.Generic;
using System.IO;

namespace Dorneno.DornenoApp
{
    public partial class App
    {
        /// <summary>Environment variable that points at DornenoAdmin.ini; without it the file beside the program is used.</summary>
        public const string IniPathVariable = "DORNENO_ADMIN_INI";

        public App(string sIniPath) : this(sIniPath, null) { }

        public App(string sIniPath, string sSection)
        {
            IniPath = sIniPath;
            if (string.IsNullOrEmpty(sSection))
                sSection = ReadIni(sIniPath, "DornenoAdmin", "ACTIVECONFIG");
            if (string.IsNullOrEmpty(sSection) || string.IsNullOrEmpty(ReadIni(sIniPath, sSection, "CONNECT")))
                throw new ArgumentException("Configuration '" + sSection + "' is not found in " + sIniPath);
            Section = sSection;
            Connect(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sIniPath)), ReadIni(sIniPath, sSection, "CONNECT")));
        }

        /// <summary>Opens the database and the settings of the configuration named by IniPath and Section.</summary>
        private void Connect(string sDatabasePath)
        {
            DatabasePath = sDatabasePath;
            FilesPath = Path.ChangeExtension(DatabasePath, null) + "_files";
            DataConn = new DataConn(this);
            Config = new Config(this);
            Config.SettingsPrefix = ReadIni(IniPath, Section, "SETTINGSPREFIX");
            User = new User(this);
        }

        public string IniPath { get; private set; }
        public string Section { get; private set; }
        public string DatabasePath { get; private set; }
        public string FilesPath { get; private set; }
        public DataConn DataConn { get; private set; }
        public Config Config { get; private set; }
        public User User { get; set; }
        public bool IsAdminApp { get; set; }
        public string AppId { get; set; }

        public static string GetDornenoAdminIniPath()
        {
            string sPath = Environment.GetEnvironmentVariable(IniPathVariable);
            if (string.IsNullOrEmpty(sPath))
                sPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DornenoAdmin.ini");
            return sPath;
        }

        /// <summary>Reads one key of an ini file; an empty string when the file, section or key is absent.</summary>
        internal static string ReadIni(string sPath, string sSection, string sKey)
        {
            if (!File.Exists(sPath))
                return string.Empty;
            string sCurrent = null;
            foreach (string sRaw in File.ReadAllLines(sPath))
            {
                string sLine = sRaw.Trim();
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                    sCurrent = sLine.Substring(1, sLine.Length - 2);
                else if (sCurrent != null && string.Equals(sCurrent, sSection, StringComparison.OrdinalIgnoreCase) && sLine.Contains("="))
                {
                    int i = sLine.IndexOf('=');
                    if (string.Equals(sLine.Substring(0, i).Trim(), sKey, StringComparison.OrdinalIgnoreCase))
                        return sLine.Substring(i + 1).Trim();
                }
            }
            return string.Empty;
        }
    }
}
