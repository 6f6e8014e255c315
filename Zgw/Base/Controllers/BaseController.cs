using System.Collections.Generic;
using System.Web.Http;
using Dorneno.DornenoApp;

namespace Dorneno.Zgw.Base.Controllers
{
    /// <summary>
    /// Base of the API controllers: builds, once per request, the ServiceContext the services are
    /// started with - the configuration of DornenoAdmin.ini (setting dornenoAdminIni, else the
    /// platform's default), the ZGW root URLs and the caller's bearer token.
    /// </summary>
    public class BaseController : ApiController
    {
        private ServiceContext m_ServiceContext;

        protected ServiceContext ServiceContext
        {
            get
            {
                if (m_ServiceContext == null)
                {
                    string iniPath = ZgwSettings.GetPath("dornenoAdminIni");
                    var auth = Request?.Headers?.Authorization;
                    m_ServiceContext = new ServiceContext
                    {
                        App = new App(iniPath.Length > 0 ? iniPath : App.GetDornenoAdminIniPath()),
                        ZgwUriDict = new Dictionary<string, string>
                        {
                            { "zrcRootUri", ZgwSettings.Get("zrcRootUri") },
                            { "drcRootUri", ZgwSettings.Get("drcRootUri") },
                            { "zaaktypenUrl", ZgwSettings.Get("zaaktypenUrl") },
                        },
                        BearerToken = auth != null && string.Equals(auth.Scheme, "Bearer", System.StringComparison.OrdinalIgnoreCase) ? auth.Parameter : null,
                    };
                }
                return m_ServiceContext;
            }
        }
    }
}
