using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.Headers;
using Dorneno.Zgw.Zrc.Interfaces;

namespace Dorneno.Zgw.Zrc.Web.Controllers
{
    /// <summary>
    /// API versie: 21.9.*.*
    /// </summary>
    public partial class ZakenController
    {
        /// <summary>
        /// Lijst alle eigenschappen van een ZAAK.
        /// </summary>
        /// <param name="zaak_uuid">Unique resource identifier (UUID4) for ZAAK object.</param>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{zaak_uuid}/zaakeigenschappen")]
        public async Task<ICollection<ZaakEigenschap>> ListAsync(Guid zaak_uuid)
        {
            //Authorize if the requesting consumer has access to perform this action on the given Case UUID
            ZrcAuthService.AuthorizeCaseCustomPropertyReadAsync(zaak_uuid);

            return await CaseService.PropertyListAsync(zaak_uuid);
        }

        /// <summary>
        /// Voeg een eigenschap aan een ZAAK toe.
        /// 
        /// Alleen ZAAKTYPES die het `eigenschap` kunnen afleiden, er gemaakt kunnen worden.
        /// </summary>
        /// <param name="body">A ZaakEigenschap by example.</param>
        /// <param name="zaak_uuid">Unique resource identifier (UUID4) for ZAAK object.</param>
        /// <param name="x_NLX_Request_Application_Id">A generic application ID.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_NLX_Request_User_Id">The user ID of a user in the consuming application.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_Audit_Toelichting">An additional description to describe the usage of the request.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        [HttpPost]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{zaak_uuid}/zaakeigenschappen")]
        public async Task<IHttpActionResult> CreateAsync(ZaakEigenschap body, Guid zaak_uuid, [FromHeader("X-NLX-Request-Application-Id")] string x_NLX_Request_Application_Id = null, [FromHeader("X-NLX-Request-User-Id")] string x_NLX_Request_User_Id = null, [FromHeader("X-Audit-Toelichting")] string x_Audit_Toelichting = null)
        {
            if (body == null)
            {
                throw new BadRequestException("Request Body passed is empty");
            }

            //Authorize if the requesting consumer has access to perform this action on the Eigenschappen of CASE created from CaseType
            ZrcAuthService.AuthorizeCaseCustomPropertyCreateAsync(body.Zaak);

            var SingleResponse = await CaseService.PropertyUpdateAsync(body, zaak_uuid);

            return Created(body.Zaak, SingleResponse);
        }

        /// <summary>
        /// Een ZAAK-EIGENSCHAP opvragen.
        /// </summary>
        /// <param name="uuid">Unique resource identifier (UUID4).</param>
        /// <param name="zaak_uuid">Unique resource identifier (UUID4) for ZAAK object.</param>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{zaak_uuid}/zaakeigenschappen/{uuid}")]
        public async Task<ZaakEigenschap> ReadAsync(Guid uuid, Guid zaak_uuid)
        {
            //Authorize if the requesting consumer has access to perform this action on the given Case UUID
            ZrcAuthService.AuthorizeCaseCustomPropertyReadAsync(zaak_uuid);

            return await CaseService.PropertyReadAsync(uuid, zaak_uuid);
        }
    }
}
