/*
 * Turns logging on and off either through the base class or through the profiling flag of an App
 * configuration built from the admin INI. The profiling flag is used when profiling is requested
 * and that same INI supplies a settings prefix.
 */
using Dorneno.DornenoApp;


namespace DrataNo
{
    class DornenoAdmin : DornenoLogObject
    {
        private const string Const_Sec_ConfigEditor= "DornenoAdmin";
        private frmMain m_frmMain;
        private App m_da;

        private string m_sDornenoAdminIni = string.Empty;
        private string m_sSettingsPrefixName = "DbConfigSettingsPrefix";

        public DornenoAdmin(frmMain mainform)
            : base(mainform)
        {
            m_frmMain = mainform;
            m_sDornenoAdminIni = App.GetDornenoAdminIniPath();
            m_da = new App(m_sDornenoAdminIni);
            m_da.Config.AlwaysWriteGlobalConfigVar = true;
        }

        /// <summary>
        /// The App configuration's profiling flag is used only when a prefix exists. Otherwise both
        /// kinds of request fall back to the base logging switch.
        /// </summary>
        public override void EnableLogging(bool bValue, bool bUseProfiling)
        {
            if ((string.IsNullOrEmpty(DbConfigSettingsPrefix) == false) && bUseProfiling)
            {
                m_da.Config.IsProfiling = bValue;
            }
            else
            {
                base.EnableLogging(bValue, bUseProfiling);
            }
        }

        public override bool GetLoggingStatus(bool bUseProfiling)
        {
            if ((string.IsNullOrEmpty(DbConfigSettingsPrefix) == false) && bUseProfiling)
            {
                return m_da.Config.IsProfiling;
            }
            else
            {
                return base.GetLoggingStatus(bUseProfiling);
            }
        }

        /// <summary>
        /// Read again from the INI on every access, so edits to the file take effect without
        /// rebuilding this object. A null or empty value comes back as string.Empty.
        /// </summary>
        private string DbConfigSettingsPrefix
        {
            get
            {
                IniFile iniFile = new IniFile(m_sDornenoAdminIni, Const_Sec_ConfigEditor);
                string sDbConfigSettingsPrefix = iniFile.IniReadValue(m_sSettingsPrefixName);

                if ( string.IsNullOrEmpty(sDbConfigSettingsPrefix) == false)
                {
                    return sDbConfigSettingsPrefix;
                }

                return string.Empty;
            }
        }
    }
}
