using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.ActionFilters;
using Dorneno.Zgw.Zrc.Interfaces;

namespace Dorneno.Zgw.Zrc.Web.Controllers
{
    /// <summary>
    /// API versie: 21.9.*.*
    /// </summary>
    public partial class ZakenController
    {
        /// <summary>
        /// Een lijst van BESLUITEN van een ZAAK opvragen. 
        /// 
        ///  Bij het opvragen van een lijst met BESLUITEN van een zaak, worden alle eigenschappen gefilterd op basis van autorisaties.
        /// </summary>
        /// <param name="zaak_uuid">Unique resource identifier (UUID4) for ZAAK object.</param>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{zaak_uuid}/besluiten")]
        public async Task<ICollection<ZaakBesluit>> ZaakBesluitListAsync(Guid zaak_uuid)
        {
            if (zaak_uuid == Guid.Empty)
            {
                throw new BadRequestException("Unique resource identifier for Case is missing");
            }

            //Authorize if the requesting consumer has access to perform this action on the given Case UUID
            ZrcAuthService.AuthorizeCaseReadAsync(zaak_uuid);

            return await CaseService.ZaakBesluitListAsync(zaak_uuid);
        }

        /// <summary>
        /// De details van een ZAAK-BESLUIT-RELATIE opvragen.
        /// </summary>
        /// <param name="uuid">Unique resource identifier (UUID4).</param>
        /// <param name="zaak_uuid">Unique resource identifier (UUID4) for ZAAK object.</param>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{zaak_uuid}/besluiten/{uuid}")]
        public async Task<ZaakBesluit> ZaakBesluitReadAsync(Guid uuid, Guid zaak_uuid)
        {
            if (uuid == Guid.Empty)
            {
                throw new BadRequestException("Unique resource identifier for Besluit relation is missing");
            }

            if (zaak_uuid == Guid.Empty)
            {
                throw new BadRequestException("Unique resource identifier for Case is missing");
            }

            //Authorize if the requesting consumer has access to perform this action on the given Case UUID
            ZrcAuthService.AuthorizeCaseReadAsync(zaak_uuid);

            return await CaseService.ZaakBesluitReadAsync(uuid, zaak_uuid);
        }
    }
}
