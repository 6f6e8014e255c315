using System.Collections.Generic;
using Dorneno.DornenoApp;

namespace Dorneno.Zgw.Base.Services
{
    public class BaseApiService : IBaseApiService
    {
        public App App { get; protected set; }

        /// <summary>The ZGW root URLs: zrcRootUri, drcRootUri, zaaktypenUrl.</summary>
        public Dictionary<string, string> zgwUriDict { get; protected set; }

        protected ServiceContext Context { get; private set; }

        public virtual void InitServiceFromController(ServiceContext serviceContext)
        {
            Context = serviceContext;
            App = serviceContext.App;
            zgwUriDict = serviceContext.ZgwUriDict;
        }
    }
}
