using System;

namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>The relation of a ZAAK to a decision (BESLUIT).</summary>
    public class ZaakBesluit
    {
        public string Url { get; set; }
        public Guid? Uuid { get; set; }
        public string Besluit { get; set; }
    }
}
