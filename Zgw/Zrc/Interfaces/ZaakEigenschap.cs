using System;

namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>The value of one property (eigenschap) of the case type on a ZAAK.</summary>
    public class ZaakEigenschap
    {
        public string Url { get; set; }
        public Guid? Uuid { get; set; }
        public Uri Zaak { get; set; }
        public string Eigenschap { get; set; }
        public string Naam { get; set; }
        public string Waarde { get; set; }
    }
}
