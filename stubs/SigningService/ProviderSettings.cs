// Stand-in for the signing service client (Dorneno.SigningService.Client.ProviderSettings). There is
// no signing service here: a request for the providers runs on a worker thread, reads the provider
// list kept in the setting SIGNINGSERVICE_PROVIDERS and raises OnInitialized when it is done.
using System;
using System.Linq;
using System.Threading;
using Dorneno.DornenoApp;

namespace Dorneno.SigningService.Client
{
    public delegate void ProviderSettingsInitialized(ProviderSettings sender);

    public class ProviderSettings
    {
        private readonly Config m_Config;

        public ProviderSettings(Config config)
        {
            m_Config = config;
            Providers = new string[0];
        }

        public event ProviderSettingsInitialized OnInitialized;

        public string[] Providers { get; private set; }

        public string ServiceUrl { get; private set; }

        /// <summary>Asks the service at sUrl for its providers; OnInitialized is raised on the worker thread.</summary>
        public void Initialize(string sUrl)
        {
            ServiceUrl = sUrl;
            new Thread(() =>
            {
                Providers = string.IsNullOrEmpty(sUrl) ? new string[0] : m_Config.GetGlobalVar("SIGNINGSERVICE_PROVIDERS").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                ProviderSettingsInitialized handler = OnInitialized;
                if (handler != null)
                    handler(this);
            }) { IsBackground = true }.Start();
        }
    }
}
