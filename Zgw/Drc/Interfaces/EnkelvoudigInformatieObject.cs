/*
 * Carries a single document for output: its metadata, content, optional signing and integrity
 * details, its document type URL and whether it is locked.
 */
using System;

namespace Dorneno.Zgw.Drc.Interfaces
{
    /// <summary>A single document (enkelvoudiginformatieobject) of the Documenten API.</summary>
    public class EnkelvoudigInformatieObject
    {
        public string Url { get; set; }
        public string Identificatie { get; set; }
        public string Bronorganisatie { get; set; }
        public DateTime? Creatiedatum { get; set; }
        public string Titel { get; set; }
        /// <summary>
        /// Nullable, so a document without a level keeps null instead of taking the enum's first
        /// value.
        /// </summary>
        public EnkelvoudigInformatieObjectVertrouwelijkheidaanduiding? Vertrouwelijkheidaanduiding { get; set; }
        public string Auteur { get; set; }
        public string Taal { get; set; }
        public int Versie { get; set; }
        public DateTime BeginRegistratie { get; set; }
        public string Formaat { get; set; }
        public string Bestandsnaam { get; set; }
        public int Bestandsomvang { get; set; }
        public string Inhoud { get; set; }
        public string Beschrijving { get; set; }
        public DateTime? Ontvangstdatum { get; set; }
        public DateTime? Verzenddatum { get; set; }
        /// <summary>
        /// Ondertekening and Integriteit are nested objects that stay null unless they are set.
        /// </summary>
        public Ondertekening Ondertekening { get; set; }
        public Integriteit Integriteit { get; set; }
        public Uri Informatieobjecttype { get; set; }
        /// <summary>
        /// Only reports the lock state; the lock key itself is handed out in
        /// LockEnkelvoudigInformatieObject.
        /// </summary>
        public bool Locked { get; set; }
    }
}
