// Stand-in for the platform's settings object (Dorneno.DornenoApp.Config). Every setting is a
// GLOBAL_VAR row named <SettingsPrefix>_<name>; the grid-visible properties read and write them.
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;

namespace Dorneno.DornenoApp
{
    public partial class Config
    {
        private readonly App m_App;
        private string m_sSettingsPrefix = string.Empty;

        public Config(App app)
        {
            m_App = app;
        }

        [Browsable(false)]
        public App App { get { return m_App; } }

        /// <summary>Raised when the settings prefix changes, so views re-read the settings.</summary>
        public event EventHandler SettingsPrefixChanged;

        [Browsable(false)]
        public string SettingsPrefix
        {
            get { return m_sSettingsPrefix; }
            set
            {
                m_sSettingsPrefix = value ?? string.Empty;
                if (SettingsPrefixChanged != null)
                    SettingsPrefixChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>When off, a setting is only written if its row already exists.</summary>
        [Browsable(false)]
        public bool AlwaysWriteGlobalConfigVar { get; set; }

        /// <summary>The value of setting sName under the current prefix; an empty string when absent.</summary>
        public string GetGlobalVar(string sName)
        {
            DataTable dt = m_App.DataConn.Query("SELECT SESSION_VALUE FROM GLOBAL_VAR WHERE SESSION_VARIABLE = @p0", FullName(sName));
            return dt.Rows.Count == 0 ? string.Empty : Convert.ToString(dt.Rows[0][0]);
        }

        /// <summary>Writes a setting under its full name (prefix included).</summary>
        public void SetGlobalConfigVar(string sFullName, string sValue)
        {
            int iRows = m_App.DataConn.Execute("UPDATE GLOBAL_VAR SET SESSION_VALUE = @p1 WHERE SESSION_VARIABLE = @p0", sFullName, sValue);
            if (iRows == 0 && AlwaysWriteGlobalConfigVar)
                m_App.DataConn.Execute("INSERT INTO GLOBAL_VAR (SESSION_VARIABLE, SESSION_VALUE) VALUES (@p0, @p1)", sFullName, sValue);
        }

        private string FullName(string sName) { return m_sSettingsPrefix + "_" + sName; }

        protected string GetString(string sName, string sDefault)
        {
            string s = GetGlobalVar(sName);
            return s.Length == 0 ? sDefault : s;
        }

        protected void SetString(string sName, string sValue) { SetGlobalConfigVar(FullName(sName), sValue ?? string.Empty); }

        protected bool GetBool(string sName, bool bDefault)
        {
            string s = GetGlobalVar(sName);
            return s.Length == 0 ? bDefault : (s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase));
        }

        protected int GetInt(string sName, int iDefault)
        {
            int i;
            return int.TryParse(GetGlobalVar(sName), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : iDefault;
        }
    }
}
