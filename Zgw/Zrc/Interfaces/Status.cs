using System;

namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>The status of a ZAAK: one of its case type's status types.</summary>
    public class Status
    {
        public string Url { get; set; }
        public Guid? Uuid { get; set; }
        public string Zaak { get; set; }
        public string Statustype { get; set; }
        public DateTime? DatumStatusGezet { get; set; }
        public string Statustoelichting { get; set; }
    }
}
