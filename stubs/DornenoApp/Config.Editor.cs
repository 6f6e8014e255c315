// Stand-in for the platform's settings object (Dorneno.DornenoApp.Config), the part the
// configuration editor shows and edits: grid properties stored as GLOBAL_VAR rows, the audit
// editors' events, feature-dependent visibility, signing-service and PDF conversion settings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using Dorneno.ADFS;
using Dorneno.SigningService.Client;
using Microsoft.Win32;

namespace Dorneno.DornenoApp
{
    public partial class Config
    {
        public delegate string ConfigAuditTypes(string sVariable, string sValue);
        public delegate string ConfigALMWarningCategories(string sVariable, string sValue);
        public delegate string ConfigAuditDbConnection(string sAuditDbConnectionString);

        public event ConfigAuditTypes OnConfigAuditTypes;
        public event ConfigALMWarningCategories OnConfigALMWarningCategories;
        public event ConfigAuditDbConnection OnConfigAuditDbConnection;

        private AdfsConfig m_Adfs;
        private ConfigLicense m_License;
        private ProviderSettings m_SigningProviderSettings;
        private string m_sAuditMode = "ON";
        private int m_iConfigUiMode;
        private static readonly HashSet<string> s_HiddenProperties = new HashSet<string>();

        static Config()
        {
            TypeDescriptor.AddProvider(new HidingProvider(TypeDescriptor.GetProvider(typeof(Config))), typeof(Config));
        }

        #region Authentication
        [Category("Authentication"), Description("Users log in with their LDAP (Active Directory) account.")]
        public bool UseLDAPAuthorization { get { return GetBool("USELDAPAUTHORIZATION", false); } set { SetAudited("USELDAPAUTHORIZATION", value ? "1" : "0"); } }

        [Category("Authentication"), Description("The LDAP domain users log in to.")]
        public string LDAPDomain { get { return GetString("LDAPDOMAIN", string.Empty); } set { SetAudited("LDAPDOMAIN", value); } }

        [Category("Authentication"), Description("An empty LDAP domain is intended (the server's own domain is used).")]
        public bool LDAPDomainIsEmptyByDesign { get { return GetBool("LDAPDOMAINISEMPTYBYDESIGN", false); } set { SetAudited("LDAPDOMAINISEMPTYBYDESIGN", value ? "1" : "0"); } }

        [Category("Authentication"), Description("Users log in through ADFS; the ADFS tab holds its settings.")]
        public bool UseAdfs { get { return GetBool("USEADFS", false); } set { SetAudited("USEADFS", value ? "1" : "0"); } }

        [Category("Authentication"), Description("Synchronize Azure Active Directory groups at login (needs ADFS).")]
        public bool UseAadSync { get { return GetBool("USEAADSYNC", false); } set { SetAudited("USEAADSYNC", value ? "1" : "0"); } }

        [Category("Authentication"), Description("Application ID for the Azure Active Directory synchronization.")]
        public string AadApplicationId { get { return GetString("AADAPPLICATIONID", string.Empty); } set { SetAudited("AADAPPLICATIONID", value); } }

        [Category("Authentication"), Description("Application secret for the Azure Active Directory synchronization."), PasswordPropertyText(true)]
        public string AadApplicationSecret { get { return GetString("AADAPPLICATIONSECRET", string.Empty); } set { SetAudited("AADAPPLICATIONSECRET", value); } }

        [Browsable(false)]
        public AdfsConfig Adfs { get { return m_Adfs ?? (m_Adfs = new AdfsConfig(this)); } }

        [Browsable(false)]
        public bool AdfsAllowedInLicense { get { return License.AdfsAllowedInLicense; } }

        [Browsable(false)]
        public bool MayUseAadSync { get { return UseAdfs && UseAadSync; } }

        public bool AadSyncSettingsAreValid() { return AadApplicationId.Length > 0 && AadApplicationSecret.Length > 0; }
        #endregion

        #region Paths and diagnostics
        [Category("Paths"), Description("Folder shared by the servers of this configuration.")]
        public string CommonPath { get { return GetString("COMMONPATH", string.Empty); } set { SetAudited("COMMONPATH", value); } }

        [Category("Paths"), Description("Folder for temporary files.")]
        public string TempPath { get { return GetString("TEMPPATH", Path.GetTempPath()); } set { SetAudited("TEMPPATH", value); } }

        [Category("Paths"), Description("Folder of the log files; empty is LogFiles beside DornenoAdmin.ini.")]
        public string LogFilesPath { get { return GetString("LOGFILESPATH", Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_App.IniPath)), "LogFiles")); } set { SetAudited("LOGFILESPATH", value); } }

        [Category("Paths"), Description("Folder of the web client.")]
        public string IndexAspPath { get { return GetString("INDEXASPPATH", string.Empty); } set { SetAudited("INDEXASPPATH", value); } }

        [Category("Diagnostics"), Description("Writes profiling information of the server.")]
        public bool IsProfiling { get { return GetBool("ISPROFILING", false); } set { SetAudited("ISPROFILING", value ? "1" : "0"); } }

        [Category("Diagnostics"), Description("Address of the web proxy for outgoing requests; empty for none.")]
        public string ProxyAddress { get { return GetString("PROXYADDRESS", string.Empty); } set { SetAudited("PROXYADDRESS", value); } }

        /// <summary>When on, SQL text is run as it is, without parameter markers.</summary>
        [Browsable(false)]
        public bool DisableSqlParameterParsing { get; set; }

        public void ConfigureWebProxy()
        {
            if (ProxyAddress.Length > 0)
                WebRequest.DefaultWebProxy = new WebProxy(ProxyAddress);
        }
        #endregion

        #region Auditing
        [Category("Auditing"), Description("Event types that are written to the audit log."), Editor(typeof(AuditEditor), typeof(UITypeEditor))]
        public string AuditTypes { get { return GetString("AUDITTYPES", string.Empty); } set { SetAudited("AUDITTYPES", value); } }

        [Category("Auditing"), Description("ALM warning categories that are reported."), Editor(typeof(AuditEditor), typeof(UITypeEditor))]
        public string ALMWarningCategories { get { return GetString("ALMWARNINGCATEGORIES", string.Empty); } set { SetAudited("ALMWARNINGCATEGORIES", value); } }

        [Category("Auditing"), Description("Connection string of the audit database; empty is this database."), Editor(typeof(AuditEditor), typeof(UITypeEditor))]
        public string AuditDbConnection { get { return GetString("AUDITDBCONNECTION", string.Empty); } set { SetAudited("AUDITDBCONNECTION", value); } }

        /// <summary>Stops writing audit lines; returns the mode to hand to ResumeAuditing.</summary>
        public string SuspendAuditing()
        {
            string sPrev = m_sAuditMode;
            m_sAuditMode = "SUSPENDED";
            return sPrev;
        }

        public void ResumeAuditing(string sPrevMode) { m_sAuditMode = sPrevMode; }

        public void BeginConfigUiMode() { m_iConfigUiMode++; }

        public void EndConfigUiMode() { if (m_iConfigUiMode > 0) m_iConfigUiMode--; }

        /// <summary>Writes a setting; while auditing is on (and no UI binding runs) the change is traced.</summary>
        private void SetAudited(string sName, string sValue)
        {
            if (m_sAuditMode == "ON" && m_iConfigUiMode == 0 && AuditTypes.Split(',').Contains("CONFIG"))
                Trace.WriteLine("Setting " + FullName(sName) + " changed to '" + sValue + "'", "AUDIT");
            SetString(sName, sValue);
        }

        private class AuditEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.Modal; }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                Config config = context == null ? null : context.Instance as Config;
                if (config == null)
                    return value;
                string sValue = Convert.ToString(value);
                switch (context.PropertyDescriptor.Name)
                {
                    case "AuditTypes":
                        return config.OnConfigAuditTypes == null ? value : config.OnConfigAuditTypes("AUDITTYPES", sValue);
                    case "ALMWarningCategories":
                        return config.OnConfigALMWarningCategories == null ? value : config.OnConfigALMWarningCategories("ALMWARNINGCATEGORIES", sValue);
                    default:
                        return config.OnConfigAuditDbConnection == null ? value : config.OnConfigAuditDbConnection(sValue);
                }
            }
        }
        #endregion

        #region Collections
        [Category("Integration"), Description("Google Maps API keys per domain."), Editor(typeof(ConfigGoogleMapsApi.GoogleMapsApiKeyCollectionEditor), typeof(UITypeEditor))]
        public List<ConfigGoogleMapsApi> GoogleMapsApiKeys
        {
            get { return ConfigGoogleMapsApi.Parse(GetString("GOOGLEMAPSAPIKEYS", string.Empty)); }
            set { SetAudited("GOOGLEMAPSAPIKEYS", ConfigGoogleMapsApi.Format(value)); }
        }

        [Category("Integration"), Description("Folders watched for scanned documents with barcodes."), Editor(typeof(ConfigBarcode.BarcodeWatcherCollectionEditor), typeof(UITypeEditor))]
        public List<ConfigBarcode> BarcodeWatchers
        {
            get { return ConfigBarcode.Parse(GetString("BARCODEWATCHERS", string.Empty)); }
            set { SetAudited("BARCODEWATCHERS", ConfigBarcode.Format(value)); }
        }
        #endregion

        #region Actionable messages, signing, PDF conversion
        [Category("Actionable messages"), Description("Send e-mail with actionable messages (buttons) to Outlook.")]
        public bool UseActionableMessages { get { return GetBool("USEACTIONABLEMESSAGES", false); } set { SetAudited("USEACTIONABLEMESSAGES", value ? "1" : "0"); EnableActionableMessageSettings(); } }

        [Category("Actionable messages"), Description("Originator ID registered for actionable messages.")]
        public string ActionableMessageOriginator { get { return GetString("ACTIONABLEMESSAGEORIGINATOR", string.Empty); } set { SetAudited("ACTIONABLEMESSAGEORIGINATOR", value); } }

        /// <summary>The actionable message details are shown only while the feature is on.</summary>
        public void EnableActionableMessageSettings() { SetHidden("ActionableMessageOriginator", !UseActionableMessages); }

        [Category("Signing"), Description("Address of the signing service; a change asks it for its providers.")]
        public string SigningServiceUrl
        {
            get { return GetString("SIGNINGSERVICEURL", string.Empty); }
            set { SetAudited("SIGNINGSERVICEURL", value); SigningServiceProviderSettings.Initialize(value); }
        }

        [Category("Signing"), SigningProvidersDescription, ReadOnly(true)]
        public string SigningServiceProviders { get; private set; }

        [Browsable(false)]
        public ProviderSettings SigningServiceProviderSettings { get { return m_SigningProviderSettings ?? (m_SigningProviderSettings = new ProviderSettings(this)); } }

        public void UpdateSigningServiceConfigProperties()
        {
            SigningServiceProviders = string.Join(", ", SigningServiceProviderSettings.Providers);
            s_sSigningAnswer = SigningServiceProviderSettings.ServiceUrl + " answered at " + DateTime.Now.ToString("HH:mm:ss");
        }

        private static string s_sSigningAnswer;

        /// <summary>The description tells when the signing service last answered, so it changes while the grid shows it.</summary>
        private class SigningProvidersDescriptionAttribute : DescriptionAttribute
        {
            public override string Description { get { return "Providers the signing service offers (" + (s_sSigningAnswer ?? "no answer yet") + ")."; } }
        }

        [Category("PDF conversion"), Description("Program that converts documents to PDF.")]
        public string PdfConverterPath { get { return GetString("PDFCONVERTERPATH", string.Empty); } set { SetAudited("PDFCONVERTERPATH", value); } }

        [Category("PDF conversion"), Description("Seconds a PDF conversion may take.")]
        public int PdfConversionTimeout { get { return GetInt("PDFCONVERSIONTIMEOUT", 120); } set { SetString("PDFCONVERSIONTIMEOUT", value.ToString()); } }

        /// <summary>The conversion service reads its settings from HKLM\SOFTWARE\Dorneno\PdfConversion.</summary>
        public void CopyPdfConversionSettingsToRegistry()
        {
            const string sKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Dorneno\PdfConversion";
            Registry.SetValue(sKey, "ConverterPath", PdfConverterPath);
            Registry.SetValue(sKey, "Timeout", PdfConversionTimeout, RegistryValueKind.DWord);
        }
        #endregion

        #region Licence and feature visibility
        [Browsable(false)]
        public ConfigLicense License { get { return m_License ?? (m_License = new ConfigLicense(this)); } }

        [Category("BAG2"), Description("Address of the BAG2 (addresses and buildings) service.")]
        public string Bag2ServiceUrl { get { return GetString("BAG2SERVICEURL", string.Empty); } set { SetAudited("BAG2SERVICEURL", value); } }

        /// <summary>App whose settings the type converters of the properties read.</summary>
        [Browsable(false)]
        public static App PropertyConverterApp { get; private set; }

        public void SetPropertyConverterDornenoApp() { PropertyConverterApp = m_App; }

        /// <summary>Date fields that count remaining days are read from this app's settings, as the converters do.</summary>
        public void SetDateFieldForRemainingDaysDornenoApp() { PropertyConverterApp = m_App; }

        public void SetBAG2FeaturePropertyAttributes() { SetCategoryHidden("BAG2", !License.HasModule("BAG2")); }

        public void SetZGWFeaturePropertyAttributes() { SetCategoryHidden("ZGW", !License.HasModule("ZGW")); }

        private static void SetHidden(string sProperty, bool bHidden)
        {
            lock (s_HiddenProperties)
            {
                if (bHidden) s_HiddenProperties.Add(sProperty); else s_HiddenProperties.Remove(sProperty);
            }
            TypeDescriptor.Refresh(typeof(Config));
        }

        private static void SetCategoryHidden(string sCategory, bool bHidden)
        {
            foreach (PropertyInfo pi in typeof(Config).GetProperties())
            {
                CategoryAttribute ca = (CategoryAttribute)Attribute.GetCustomAttribute(pi, typeof(CategoryAttribute));
                if (ca != null && ca.Category == sCategory)
                    SetHidden(pi.Name, bHidden);
            }
        }

        /// <summary>Leaves the hidden properties out of what the grid and TypeDescriptor see.</summary>
        private class HidingProvider : TypeDescriptionProvider
        {
            public HidingProvider(TypeDescriptionProvider parent) : base(parent) { }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance) { return new HidingDescriptor(base.GetTypeDescriptor(objectType, instance)); }
        }

        private class HidingDescriptor : CustomTypeDescriptor
        {
            public HidingDescriptor(ICustomTypeDescriptor parent) : base(parent) { }

            public override PropertyDescriptorCollection GetProperties() { return Filter(base.GetProperties()); }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) { return Filter(base.GetProperties(attributes)); }

            private static PropertyDescriptorCollection Filter(PropertyDescriptorCollection pdc)
            {
                lock (s_HiddenProperties)
                    return new PropertyDescriptorCollection(pdc.Cast<PropertyDescriptor>().Where(pd => !s_HiddenProperties.Contains(pd.Name)).ToArray());
            }
        }
        #endregion
    }
}
