using System;

namespace Dorneno.Zgw.Base.Models
{
    /// <summary>A case type as the catalogue (ZTC) describes it.</summary>
    public class ZaakType
    {
        public Uri Url { get; set; }
        public string Omschrijving { get; set; }
        public Vertrouwelijkheidaanduiding Vertrouwelijkheidaanduiding { get; set; }
    }
}
