// Stand-in for the platform's Azure AD group synchronisation (Dorneno.DornenoDoc.AdfsSync). There
// is no Azure AD to reach: the sync finds no groups, traces that and reports no error.
using System;
using System.Diagnostics;
using System.Security.Principal;
using Dorneno.DornenoApp;

namespace Dorneno.DornenoDoc
{
    public class AdfsSync : IDisposable
    {
        private readonly App m_App;

        public AdfsSync(App app, IIdentity userIdentity) { m_App = app; }

        /// <summary>Returns the error of the sync, null when it succeeded.</summary>
        public Exception SyncAadGroups(bool bForce)
        {
            Trace.WriteLine("AAD sync (stand-in) for application " + m_App.Config.AadApplicationId + ": no groups to synchronize");
            return null;
        }

        public void Dispose() { }
    }
}
