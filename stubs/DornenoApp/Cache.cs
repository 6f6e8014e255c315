// Stand-in for the platform's cache holder (App.Cache): its expiring cache is the ASP.NET cache.
using System.Web;

namespace Dorneno.DornenoApp
{
    public class Cache
    {
        public System.Web.Caching.Cache ExpiringCache { get { return HttpRuntime.Cache; } }
    }
}
