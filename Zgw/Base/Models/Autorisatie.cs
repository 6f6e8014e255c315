using System.Collections.Generic;

namespace Dorneno.Zgw.Base.Models
{
    /// <summary>
    /// Scopes a client holds in one component, for one case type (Zaaktype) or document type
    /// (Informatieobjecttype), up to a confidentiality level.
    /// </summary>
    public class Autorisatie
    {
        public string Component { get; set; }
        public List<string> Scopes { get; set; } = new List<string>();
        public string Zaaktype { get; set; }
        public string Informatieobjecttype { get; set; }
        public Vertrouwelijkheidaanduiding MaxVertrouwelijkheidaanduiding { get; set; }
    }
}
