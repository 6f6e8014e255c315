using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.ActionFilters;
using Dorneno.Zgw.Zrc.Headers;
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Services;
using Dorneno.Zgw.Zrc.Services.Interface;

namespace Dorneno.Zgw.Zrc.Web.Controllers
{
    /// <summary>
    /// API versie: 21.9.*.*
    /// </summary>
    [Microsoft.Web.Http.ApiVersion("1.0")]
    public partial class ZakenController : ZrcBaseController, IZaakController, IZaakeigenschapController, IZaakbesluitController
    {
        private readonly IZaakService m_Svc;
        private IZaakService CaseService
        {
            get
            {
                if (m_Svc.App == null)
                {
                    m_Svc.InitServiceFromController(ServiceContext);
                }

                return m_Svc;
            }
        }
        private readonly IZRCAuthorizationService _zrcAuthSvc;
        private IZRCAuthorizationService ZrcAuthService
        {
            get
            {
                if (_zrcAuthSvc.App == null)
                {
                    _zrcAuthSvc.InitServiceFromController(ServiceContext);
                }

                return _zrcAuthSvc;
            }
        }

        public ZakenController(IZaakService svc, IZRCAuthorizationService authSvc)
        {
            m_Svc = svc;
            _zrcAuthSvc = authSvc;
        }

        /// <summary>
        /// Maak een ZAAK aan.
        /// Op dit moment kan alleen de indicatie `deelzaak` nog niet gezet worden. Dit wordt een latere versie.
        /// </summary>
        /// <param name="body">A Zaak by example.</param>
        /// <param name="accept_Crs">Indicates the content-crs that is expected by the consumer. Het antwoord bevat een Content-Crs header met de waarde die in deze header als Accept-Crs is meegegeven.</param>
        /// <param name="content_Crs">Indicates the crs of the provided content.</param>
        /// <param name="x_NLX_Request_Application_Id">A generic application ID.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_NLX_Request_User_Id">The user ID of a user in the consuming application.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_Audit_Toelichting">An additional description to describe the usage of the request.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        [HttpPost]
        [Route("zrcapi/v{api-version:apiVersion}/zaken")]
        public async Task<IHttpActionResult> CreateAsync(Zaak body, InjectedAcceptCrs accept_Crs, InjectedContentCrs content_Crs, [FromHeader("X-NLX-Request-Application-Id")] string x_NLX_Request_Application_Id = null, [FromHeader("X-NLX-Request-User-Id")] string x_NLX_Request_User_Id = null, [FromHeader("X-Audit-Toelichting")] string x_Audit_Toelichting = null)
        {
            ValidateRequiredHeaders(accept_Crs, content_Crs);

            if (body == null)
            {
                throw new BadRequestException("Object details are missing.");
            }

            if (string.IsNullOrEmpty(body.Zaaktype))
            {
                throw new BadRequestException("No zaaktype provided.");
            }

            //Authorize the requesting consumer to be able to perform the action in TCS that creates the CASE based on the given CaseType.
            await ZrcAuthService.AuthorizeCaseCreateAsync(body.Zaaktype);

            Zaak SingleResponse = await CaseService.CreateAsync(body);
            return Created(SingleResponse.Url, SingleResponse);
        }

        /// <summary>
        /// De details van een ZAAK opvragen.
        /// </summary>
        /// <param name="accept_Crs">Indicates the content-crs that is expected by the consumer. Het antwoord bevat een Content-Crs header met de waarde die in deze header als Accept-Crs is meegegeven.</param>
        /// <param name="content_Crs">Indicates the crs of the provided content.</param>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{uuid}")]
        public async Task<Zaak> ReadAsync(InjectedAcceptCrs accept_Crs, InjectedContentCrs content_Crs, Guid uuid)
        {
            ValidateRequiredHeaders(accept_Crs, content_Crs);

            //Authorize if the requesting consumer has access to perform this action based on the CASE related to the given Case UUID
            ZrcAuthService.AuthorizeCaseReadAsync(uuid);

            return await CaseService.ReadAsync(uuid);
        }

        /// <summary>
        /// Werk een ZAAK in zijn geheel bij
        /// 
        /// Als de `vertrouwelijkheidaanduiding` van een zaak verhoogt wordt, dan mogen gerelateerde objecten en informatieobjecten de aanduiding niet verlagen.
        /// </summary>
        /// <param name="body">A Zaak by example.</param>
        /// <param name="uuid"></param>
        /// <param name="accept_Crs">Indicates the content-crs that is expected by the consumer. Het antwoord bevat een Content-Crs header met de waarde die in deze header als Accept-Crs is meegegeven.</param>
        /// <param name="content_Crs">Indicates the crs of the provided content.</param>
        /// <param name="x_NLX_Request_Application_Id">A generic application ID.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_NLX_Request_User_Id">The user ID of a user in the consuming application.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_Audit_Toelichting">An additional description to describe the usage of the request.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        [HttpPut]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{uuid}")]
        public async Task<Zaak> UpdateAsync(Zaak body, Guid uuid, InjectedAcceptCrs accept_Crs, InjectedContentCrs content_Crs, [FromHeader("X-NLX-Request-Application-Id")] string x_NLX_Request_Application_Id = null, [FromHeader("X-NLX-Request-User-Id")] string x_NLX_Request_User_Id = null, [FromHeader("X-Audit-Toelichting")] string x_Audit_Toelichting = null)
        {
            ValidateRequiredHeaders(accept_Crs, content_Crs);
            if (body == null)
            {
                throw new BadRequestException("Object details are missing.");
            }

            ZrcAuthService.AuthorizeCaseUpdateAsync(uuid, false);

            // Put requests are always handled as whole updates.
            return await CaseService.UpdateAsync(body, uuid, false);
        }

        /// <summary>
        /// Werk één of meerdere velden van een ZAAK bij
        /// 
        /// Als de `vertrouwelijkheidaanduiding` van een zaak verhoogt wordt, dan mogen gerelateerde objecten en informatieobjecten de aanduiding niet verlagen.
        /// </summary>
        /// <param name="body">A Zaak by example.</param>
        /// <param name="uuid"></param>
        /// <param name="accept_Crs">Indicates the content-crs that is expected by the consumer. Het antwoord bevat een Content-Crs header met de waarde die in deze header als Accept-Crs is meegegeven.</param>
        /// <param name="content_Crs">Indicates the crs of the provided content.</param>
        /// <param name="x_NLX_Request_Application_Id">A generic application ID.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_NLX_Request_User_Id">The user ID of a user in the consuming application.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_Audit_Toelichting">An additional description to describe the usage of the request.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        [HttpPatch]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{uuid}")]
        public async Task<Zaak> PartialUpdateAsync(Zaak body, Guid uuid, InjectedAcceptCrs accept_Crs, InjectedContentCrs content_Crs, [FromHeader("X-NLX-Request-Application-Id")] string x_NLX_Request_Application_Id = null, [FromHeader("X-NLX-Request-User-Id")] string x_NLX_Request_User_Id = null, [FromHeader("X-Audit-Toelichting")] string x_Audit_Toelichting = null)
        {
            ValidateRequiredHeaders(accept_Crs, content_Crs);
            if (body == null)
            {
                throw new BadRequestException("Object details are missing.");
            }

            ZrcAuthService.AuthorizeCaseUpdateAsync(uuid, false);

            // Patch requests are always handled as partial updates.
            return await CaseService.UpdateAsync(body, uuid, true);
        }

        /// <summary>
        /// Verwijder een ZAAK uit een ZAAKregistratiecomponent.
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="x_NLX_Request_Application_Id">A generic application ID.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_NLX_Request_User_Id">The user ID of a user in the consuming application.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        /// <param name="x_Audit_Toelichting">An additional description to describe the usage of the request.<br><br>[More info](/API-specification/1.0.0/common-patterns.html#conventions)</param>
        [HttpDelete]
        [Route("zrcapi/v{api-version:apiVersion}/zaken/{uuid}")]
        public async Task DeleteAsync(Guid uuid, [FromHeader("X-NLX-Request-Application-Id")] string x_NLX_Request_Application_Id = null, [FromHeader("X-NLX-Request-User-Id")] string x_NLX_Request_User_Id = null, [FromHeader("X-Audit-Toelichting")] string x_Audit_Toelichting = null)
        {
            ZrcAuthService.AuthorizeCaseDeleteAsync(uuid);
            await CaseService.DeleteAsync(uuid);
        }

        /// <summary>
        /// Een lijst van ZAAKen opvragen.
        /// 
        ///  Bij het opvragen van een lijst met zaken, worden alle eigenschappen gefilterd op basis van autorisaties. 
        /// </summary>
        /// <param name="identificatie"><br>Exacte match op de unieke identificatie van een ZAAK. Dit kan een vrij tekstveld zijn.</param>
        /// <param name="bronorganisatie">Exacte match op het `RSIN` van de Niet-natuurlijk persoon zijnde de organisatie die een zaak heeft gecreeerd. Dit moet een geldig RSIN zijn van 9 nummers en voldoen aan https://nl.wikipedia.org/wiki/Burgerservicenummer#11-proef.</param>
        /// <param name="zaaktype">URL-referentie naar het ZAAKTYPE (in de Catalogi API).</param>
        /// <param name="archiefnominatie">Exacte match op het archiefnominatie van een ZAAK</param>
        /// <param name="archiefnominatie__in">Waarde in meegegeven set `archiefnominatie`.</param>
        /// <param name="archiefactiedatum">Exacte match op de `archiefactiedatum` van een ZAAK</param>
        /// <param name="archiefactiedatum__lt">De `archiefactiedatum` moet eerder zijn dan de datum die wordt meegegeven.</param>
        /// <param name="archiefactiedatum__gt">De `archiefactiedatum` moet later zijn dan de datum die wordt meegegeven.</param>
        /// <param name="archiefstatus">Exacte match op het archiefstatus van een ZAAK</param>
        /// <param name="archiefstatus__in">Waarde in meegegeven set `archiefstatus`.</param>
        /// <param name="startdatum">Exacte match op de `startdatum` van een ZAAK.</param>
        /// <param name="startdatum__gt">De `startdatum` moet later zijn dan de datum die wordt meegegeven.</param>
        /// <param name="startdatum__gte">De `startdatum` moet later dan of gelijk aan de datum die wordt meegegeven.</param>
        /// <param name="startdatum__lt">De `startdatum` moet eerder dan de datum die wordt meegegeven.</param>
        /// <param name="startdatum__lte">De `startdatum` moet eerder dan of gelijk aan de datum die wordt meegegeven.</param>
        /// <param name="ordering">Which field to use when ordering the results.</param>
        /// <param name="page">A page number within the paginated result set.</param>
        /// <param name="accept_Crs">Indicates the content-crs that is expected by the consumer. Het antwoord bevat een Content-Crs header met de waarde die in deze header als Accept-Crs is meegegeven.</param>
        /// <param name="content_Crs">Indicates the crs of the provided content.</param>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/zaken")]
        public async Task<ZaakListAsyncResponse> ListAsync(InjectedAcceptCrs accept_Crs, InjectedContentCrs content_Crs, string identificatie = null, string bronorganisatie = null, Uri zaaktype = null, Archiefnominatie? archiefnominatie = null, string archiefnominatie__in = null, string archiefactiedatum = null, string archiefactiedatum__lt = null, string archiefactiedatum__gt = null, Archiefstatus? archiefstatus = null, string archiefstatus__in = null, string startdatum = null, string startdatum__gt = null, string startdatum__gte = null, string startdatum__lt = null, string startdatum__lte = null, string ordering = null, int? page = null)
        {
            ValidateRequiredHeaders(accept_Crs, content_Crs);

            if (page < 0)
            {
                throw new BadRequestException("Page value can not be less than 0");
            }

            //Authorize if the requesting consumer has access to perform this action on a particular zaaktype
            IList<Uri> authorisedCaseTypes = null;
            if (zaaktype != null)
            {
                //If a particular zaaktype is requested
                await ZrcAuthService.AuthorizeCaseListAsync(zaaktype);
            }
            else
            {
                //If no particular zaaktype is requested
                authorisedCaseTypes = await ZrcAuthService.GetAuthorizedCaseTypesListAsync();
            }

            //A class with search co-ordinates is used to pass the request parameters downstream through various service interfaces.
            ZaakZoek sc = new ZaakZoek();
            sc.Identificatie = identificatie;
            sc.Bronorganisatie = bronorganisatie;
            sc.Zaaktype = zaaktype?.ToString();
            sc.Archiefnominatie = archiefnominatie?.ToString();
            sc.Archiefnominatie__in = archiefnominatie__in;
            sc.Archiefactiedatum = archiefactiedatum;
            sc.Archiefactiedatum__lt = archiefactiedatum__lt;
            sc.Archiefactiedatum__gt = archiefactiedatum__gt;
            sc.Archiefstatus = archiefstatus?.ToString();
            sc.Archiefstatus__in = archiefstatus__in;
            sc.Startdatum = startdatum;
            sc.Startdatum__gt = startdatum__gt;
            sc.Startdatum__gte = startdatum__gte;
            sc.Startdatum__lt = startdatum__lt;
            sc.Startdatum__lte = startdatum__lte;
            sc.Ordering = ordering;

            return await CaseService.ReadListAsync(sc, page, authorisedCaseTypes);
        }

        /// <summary>
        /// Validate if the Mandatory Header Parameters are set or not
        /// </summary>
        /// <param name="reqHeadersList"></param>
        private void ValidateRequiredHeaders(params object[] reqHeadersList)
        {
            if (reqHeadersList.Where(header => header == null).Count() != 0)
            {
                throw new BadRequestException("Recquired mandatory headers are missing.");
            }
        }
    }
}
