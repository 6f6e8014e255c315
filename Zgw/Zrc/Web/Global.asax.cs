using System.Web;
using System.Web.Http;

namespace Dorneno.Zgw.Zrc.Web
{
    /// <summary>The start of the case-registration Web API app.</summary>
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
