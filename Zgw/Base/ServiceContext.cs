using System.Collections.Generic;
using Dorneno.DornenoApp;

namespace Dorneno.Zgw.Base
{
    /// <summary>What a service needs of one request: the configuration, the ZGW root URLs and the caller's bearer token.</summary>
    public class ServiceContext
    {
        public App App { get; set; }
        public Dictionary<string, string> ZgwUriDict { get; set; }
        public string BearerToken { get; set; }
    }
}
