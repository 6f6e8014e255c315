using System;

namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>The result of a ZAAK: one of its case type's result types.</summary>
    public class Resultaat
    {
        public string Url { get; set; }
        public Guid? Uuid { get; set; }
        public string Zaak { get; set; }
        public string Resultaattype { get; set; }
        public string Toelichting { get; set; }
    }
}
