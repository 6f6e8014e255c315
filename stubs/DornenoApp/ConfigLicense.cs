// Stand-in for the platform's licence (Dorneno.DornenoApp.ConfigLicense). The licence check stays
// in force: there is no key that passes, so the counts come back negative (check failed),
// CommitLicense always refuses and ADFS is not allowed.
namespace Dorneno.DornenoApp
{
    public class ConfigLicense
    {
        private readonly Config m_Config;

        public ConfigLicense(Config config) { m_Config = config; }

        public string CompanyName { get { return m_Config.GetGlobalVar("LICENSE_COMPANY"); } }
        public string LicenseKey { get { return m_Config.GetGlobalVar("LICENSE_KEY"); } }
        public int LicenseOptions { get { int i; return int.TryParse(m_Config.GetGlobalVar("LICENSE_OPTIONS"), out i) ? i : 0; } }
        public string Modules { get { return m_Config.GetGlobalVar("LICENSE_MODULES"); } }
        public string PostCode { get { return m_Config.GetGlobalVar("LICENSE_POSTCODE"); } }

        /// <summary>The counts are only known from a valid key; -1 marks the failed check.</summary>
        public int Users { get { return -1; } }
        public int ViewClients { get { return -1; } }
        public int WorkstationUsers { get { return -1; } }
        public int DornenoDirectUsers { get { return -1; } }
        public int DSPUsers { get { return -1; } }

        public bool AdfsAllowedInLicense { get { return false; } }

        /// <summary>No module is licensed without a valid key.</summary>
        public bool HasModule(string sModule) { return false; }

        /// <summary>Takes the new values; they are only stored by a CommitLicense that accepts them.</summary>
        public void SetLicense(string sCompany, string sKey, int iOptions, int iUsers, int iViewClients, int iDirectUsers, int iWorkstationUsers, int iDspUsers, string sPostcode, string sModules) { }

        /// <summary>The key cannot be verified here, so the licence is never committed.</summary>
        public bool CommitLicense() { return false; }
    }
}
