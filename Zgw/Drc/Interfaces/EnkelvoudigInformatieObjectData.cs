/*
 * Unlike EnkelvoudigInformatieObject, it keeps Url as a Uri, keeps confidentiality and document
 * type as plain strings, and has no signing, integrity, receipt, sending or lock fields.
 */
using System;

namespace Dorneno.Zgw.Drc.Interfaces
{
    /// <summary>A new document with its content as base64 (Inhoud); answered with its stored values.</summary>
    public class EnkelvoudigInformatieObjectData
    {
        public Uri Url { get; set; }
        public string Identificatie { get; set; }
        public string Bronorganisatie { get; set; }
        public DateTime? Creatiedatum { get; set; }
        public string Titel { get; set; }
        /// <summary>
        /// Free text that is not checked against the confidentiality enum here.
        /// </summary>
        public string Vertrouwelijkheidaanduiding { get; set; }
        public string Auteur { get; set; }
        public string Taal { get; set; }
        /// <summary>
        /// An int, so a request that leaves it out reads as 0.
        /// </summary>
        public int Versie { get; set; }
        public DateTime BeginRegistratie { get; set; }
        public string Formaat { get; set; }
        public string Bestandsnaam { get; set; }
        public int Bestandsomvang { get; set; }
        public string Inhoud { get; set; }
        public string Beschrijving { get; set; }
        public string Informatieobjecttype { get; set; }
    }
}
