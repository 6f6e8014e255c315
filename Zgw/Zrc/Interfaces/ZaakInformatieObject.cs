/*
 * Carries one case-document link as settable properties; the case and the document are Uri values,
 * while the link's own Url is text.
 */
using System;

namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>The link of a ZAAK to a document (informatieobject).</summary>
    public class ZaakInformatieObject
    {
        public string Url { get; set; }
        public Guid? Uuid { get; set; }
        public Uri Informatieobject { get; set; }
        public Uri Zaak { get; set; }
        public string Titel { get; set; }
        public string Beschrijving { get; set; }
        /// <summary>
        /// Nullable, so an unset date stays null instead of a default date.
        /// </summary>
        public DateTime? Registratiedatum { get; set; }
    }
}
