// Stand-in for the sign-in library (Dorneno.ADFS): plain ADFS settings kept as GLOBAL_VAR rows
// (ADFS_*), a test hook and the login form. No identity provider is contacted.
using System;
using System.ComponentModel;
using System.Security.Principal;
using Dorneno.DornenoApp;

namespace Dorneno.ADFS
{
    public enum AdfsConfigTestResult { ConfigurationOk, UserCancel, AutomaticFormRedirect }

    public enum AdfsSigningCertUpdateResult { Ok, NoUpdateNeeded, Failed }

    public delegate AdfsConfigTestResult AdfsConfigTest(object sender);

    /// <summary>What a finished ADFS login knows about the user.</summary>
    public class AdfsUserData
    {
        public string JoinUserName { get; set; }
    }

    public class AdfsConfig
    {
        private readonly Config m_Config;

        public AdfsConfig(Config config)
        {
            m_Config = config;
            Load();
        }

        /// <summary>True when the program runs with administrator rights (root under Mono).</summary>
        public static bool ApplicationRunsAsAdministrator
        {
            get { return Environment.OSVersion.Platform == PlatformID.Unix ? Environment.UserName == "root" : new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
        }

        public event AdfsConfigTest OnTestConfig;

        [Category("ADFS"), Description("Address of the ADFS server.")]
        public string ServerUrl { get; set; }

        [Category("ADFS"), Description("Identifier of this application at the ADFS server.")]
        public string RelyingPartyId { get; set; }

        [Category("ADFS"), Description("Users may also log in with a local password.")]
        public bool AllowLoginFallback { get; set; }

        [Category("ADFS"), Description("Runs the ADFS login in test mode."), Editor(typeof(AdfsTestEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string TestConfiguration { get { return LastTestResult; } set { } }

        [Browsable(false)]
        public string LastTestResult { get; private set; }

        [Browsable(false)]
        public bool Valid { get { return !string.IsNullOrEmpty(ServerUrl) && !string.IsNullOrEmpty(RelyingPartyId); } }

        private void Load()
        {
            ServerUrl = m_Config.GetGlobalVar("ADFS_SERVERURL");
            RelyingPartyId = m_Config.GetGlobalVar("ADFS_RELYINGPARTYID");
            AllowLoginFallback = m_Config.GetGlobalVar("ADFS_ALLOWFALLBACK") == "1";
        }

        /// <summary>Writes the settings under the current settings prefix.</summary>
        public void SaveConfig()
        {
            string sPrefix = m_Config.SettingsPrefix + "_";
            m_Config.SetGlobalConfigVar(sPrefix + "ADFS_SERVERURL", ServerUrl ?? string.Empty);
            m_Config.SetGlobalConfigVar(sPrefix + "ADFS_RELYINGPARTYID", RelyingPartyId ?? string.Empty);
            m_Config.SetGlobalConfigVar(sPrefix + "ADFS_ALLOWFALLBACK", AllowLoginFallback ? "1" : "0");
        }

        /// <summary>Raises OnTestConfig; the handler runs the login form in test mode.</summary>
        public AdfsConfigTestResult TestConfig()
        {
            AdfsConfigTestResult result = OnTestConfig != null ? OnTestConfig(this) : AdfsConfigTestResult.UserCancel;
            LastTestResult = result.ToString();
            return result;
        }

        /// <summary>There is no ADFS server to fetch a certificate from.</summary>
        public AdfsSigningCertUpdateResult UpdateAdfsSigningCertificate() { return Valid ? AdfsSigningCertUpdateResult.NoUpdateNeeded : AdfsSigningCertUpdateResult.Failed; }

        private class AdfsTestEditor : System.Drawing.Design.UITypeEditor
        {
            public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return System.Drawing.Design.UITypeEditorEditStyle.Modal; }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                AdfsConfig config = context.Instance as AdfsConfig;
                return config == null ? value : config.TestConfig().ToString();
            }
        }
    }
}
