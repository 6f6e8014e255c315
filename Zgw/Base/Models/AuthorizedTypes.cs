using System;
using System.Collections.Generic;

namespace Dorneno.Zgw.Base.Models
{
    /// <summary>The types a caller may reach with some claims, each with the highest confidentiality granted.</summary>
    public class AuthorizedTypes
    {
        public bool HasAllAuthorizations { get; set; }
        public Dictionary<Uri, Vertrouwelijkheidaanduiding> TypesWithConfidentiality { get; } = new Dictionary<Uri, Vertrouwelijkheidaanduiding>();
    }
}
