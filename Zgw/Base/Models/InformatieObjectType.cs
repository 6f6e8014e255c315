using System;

namespace Dorneno.Zgw.Base.Models
{
    /// <summary>A document type as the catalogue (ZTC) describes it.</summary>
    public class InformatieObjectType
    {
        public Uri Url { get; set; }
        public string Omschrijving { get; set; }
        public Vertrouwelijkheidaanduiding Vertrouwelijkheidaanduiding { get; set; }
    }
}
