/*
 * Compared with the creation shape, it adds Link, the receipt and sending dates and the Lock key.
 * It also holds confidentiality as a non-nullable enum.
 */
using System;

namespace Dorneno.Zgw.Drc.Interfaces
{
    /// <summary>An update of a document under its lock; new content (Inhoud, base64) becomes a new version.</summary>
    public class EnkelvoudigInformatieObjectWithLockData
    {
        public string Url { get; set; }
        public string Identificatie { get; set; }
        public string Bronorganisatie { get; set; }
        public DateTime? Creatiedatum { get; set; }
        public string Titel { get; set; }
        /// <summary>
        /// Not nullable, so a request that leaves the level out reads as openbaar, the enum's first
        /// member.
        /// </summary>
        public EnkelvoudigInformatieObjectWithLockDataVertrouwelijkheidaanduiding Vertrouwelijkheidaanduiding { get; set; }
        public string Auteur { get; set; }
        public string Taal { get; set; }
        public int Versie { get; set; }
        public DateTime BeginRegistratie { get; set; }
        public string Formaat { get; set; }
        public string Bestandsnaam { get; set; }
        public int Bestandsomvang { get; set; }
        public string Inhoud { get; set; }
        public Uri Link { get; set; }
        public string Beschrijving { get; set; }
        public DateTime? Ontvangstdatum { get; set; }
        /// <summary>
        /// A DateTimeOffset, while Ontvangstdatum is a DateTime, so only the sending date keeps an
        /// offset.
        /// </summary>
        public DateTimeOffset? Verzenddatum { get; set; }
        public string Informatieobjecttype { get; set; }
        /// <summary>
        /// Must hold the key that a lock answer returned.
        /// </summary>
        public string Lock { get; set; }
    }
}
