/*
 * The JSON shape of a ZAAK, which ZaakMapper fills from a case folder and writes back to one.
 */
using System;
using Dorneno.Zgw.Base.Models;

namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>A ZAAK (case) of the Zaken API.</summary>
    public class Zaak
    {
        public string Url { get; set; }
        /// <summary>
        /// Uuid is the case folder's ItemKey read as a Guid, and it is also the last segment of
        /// Url.
        /// </summary>
        public Guid? Uuid { get; set; }
        public string Identificatie { get; set; }
        public string Bronorganisatie { get; set; }
        public string Omschrijving { get; set; }
        public string Toelichting { get; set; }
        public string Zaaktype { get; set; }
        public DateTime? Registratiedatum { get; set; }
        public string VerantwoordelijkeOrganisatie { get; set; }
        public DateTime? Startdatum { get; set; }
        public DateTime? Einddatum { get; set; }
        public DateTime? EinddatumGepland { get; set; }
        public DateTime? UiterlijkeEinddatumAfdoening { get; set; }
        public DateTime? Publicatiedatum { get; set; }
        /// <summary>
        /// The nullable enums stay null when the mapped field's text does not parse as a member
        /// name.
        /// </summary>
        public Vertrouwelijkheidaanduiding? Vertrouwelijkheidaanduiding { get; set; }
        /// <summary>
        /// Status and Resultaat are URLs under the case's own uuid, and each is null when its
        /// mapped field is empty.
        /// </summary>
        public string Status { get; set; }
        public string Resultaat { get; set; }
        public Archiefnominatie? Archiefnominatie { get; set; }
        public Archiefstatus? Archiefstatus { get; set; }
        public DateTime? Archiefactiedatum { get; set; }
    }
}
