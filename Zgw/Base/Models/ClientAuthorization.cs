using System.Collections.Generic;

namespace Dorneno.Zgw.Base.Models
{
    /// <summary>One client of the client authorizations file: its secret and what it may do.</summary>
    public class ClientAuthorization
    {
        public string ClientId { get; set; }
        public string Secret { get; set; }
        public bool HeeftAlleAutorisaties { get; set; }
        public List<Autorisatie> Autorisaties { get; set; } = new List<Autorisatie>();
    }
}
