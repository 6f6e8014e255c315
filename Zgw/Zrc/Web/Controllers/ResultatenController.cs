using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.Headers;
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Services;
using Dorneno.Zgw.Zrc.Services.Interface;
using Microsoft.Web.Http;
using Swashbuckle.Swagger.Annotations;


namespace Dorneno.Zgw.Zrc.Web.Controllers
{
    /// <summary>
    /// This is the Results Controller class
    /// </summary>
    [ApiVersion("1.0")]
    public class ResultatenController : ZrcBaseController, IResultaatController
    {
        /// <summary>
        /// Injected services start unbound; the property getters below bind them to this
        /// controller's ServiceContext the first time they are used.
        /// </summary>
        private IResultatenService m_Svc;
        private IZRCAuthorizationService _zrcAuthSvc;
        private IResultatenService ResultService
        {
            get
            {
                // A null App marks a service that has not been bound yet, so
                // InitServiceFromController runs only on the first access and later accesses reuse
                // the same instance.
                if (m_Svc.App == null)
                    m_Svc.InitServiceFromController(ServiceContext);
                return m_Svc;
            }
        }
        private IZRCAuthorizationService ZrcAuthService
        {
            get
            {
                // Same deferred binding as ResultService, done separately because the two services
                // are initialized independently.
                if (_zrcAuthSvc.App == null)
                    _zrcAuthSvc.InitServiceFromController(ServiceContext);
                return _zrcAuthSvc;
            }
        }

        /// <summary>
        /// default constructor for ResultsController
        /// </summary>
        public ResultatenController(IResultatenService svc, IZRCAuthorizationService authSvc)
        {
            m_Svc = svc;
            _zrcAuthSvc = authSvc;
        }

        /// <summary>
        ///     Get or create a new container for the Results of one Case
        /// </summary>
        /// <remarks>
        ///     Get or create a new result of one Case. In the API this is a container that can only have one resource.
        /// </remarks>
        /// <param name="x_NLX_Request_Application_Id">The identifier of the application that is sending the request.</param>
        /// <param name="x_NLX_Request_User_Id">The identifier of the user that is represented by the application sending the request.</param>
        /// <param name="x_Audit_Toelichting">An explanation of why the calling application is retrieving data.</param>
        /// <param name="body"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("zrcapi/v{api-version:apiVersion}/resultaten")]
        public async Task<IHttpActionResult> CreateAsync(Resultaat body
                                                , [FromHeader("X-NLX-Request-Application-Id")]string x_NLX_Request_Application_Id = null
                                                , [FromHeader("X-NLX-Request-User-Id")]string x_NLX_Request_User_Id = null
                                                , [FromHeader("X-Audit-Toelichting")]string x_Audit_Toelichting = null)
        {
            // Check for empty body and throw exception
            if (body == null)
            {
                throw new BadRequestException("Empty request body.");
            }

            // Authorization is decided by the case that the body refers to, so it is checked
            // before anything is stored.
            ZrcAuthService.AuthorizeResultUpdateAsync(body.Zaak);
            var result = await ResultService.UpdateAsync(body);
            // The created resource's own URL is returned as the location of the new result.
            return Created(result.Url, result);
        }

        /// <summary>
        ///    List all Results
        /// </summary>
        /// <remarks>
        ///     List or read information about Results.
        ///     Get or create a new result of one Case.In the API this is a container that can only have one resource.
        /// </remarks>
        /// <param name="zaak"></param>
        /// <param name="resultaattype">The type of Result</param>
        /// <param name="page">A page number within the paginated result set.</param>
        /// <returns></returns>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/resultaten")]
        public async Task<ResultaatListAsyncResponse> ListAsync(Uri zaak
                                                                , Uri resultaattype = null
                                                                , int? page = null)
        {
            // A case URL is required, so results are always listed for exactly one case and never
            // across all cases.
            if (zaak == null)
            {
                throw new BadRequestException("Zaak Url is mandatory");
            }

            // The cast ties this action to the ResultatenService implementation; any other
            // IResultatenService would throw InvalidCastException here. The case uuid is taken
            // from the zaak URL by its position after the configured ZRC root and the "/zaken/"
            // segment.
            Guid caseUuid = Dorneno.Zgw.Common.Utility.GetUuidFromUrl(((ResultatenService)ResultService).zgwUriDict["zrcRootUri"], zaak, "/zaken/");
            // Read access is checked against the case, not against an individual result, because a
            // list covers every result of that case.
            ZrcAuthService.AuthorizeResultReadAsync(caseUuid);

            return await ResultService.ListAsync(caseUuid, resultaattype, page);
        }

        /// <summary>
        ///   Read a specific result.
        /// </summary>
        /// <remarks>
        ///     List or read information about Results.
        ///     Get or create a new result of one Case.In the API this is a container that can only have one resource.
        /// </remarks>
        /// <param name="uuid">The unique identifier</param>
        /// <returns></returns>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/resultaten/{uuid}")]
        public async Task<Resultaat> ReadAsync(Guid uuid)
        {
            // Check if guid is empty and throw exception
            if(uuid == Guid.Empty)
            {
                // An all-zero identifier is rejected before any authorization check or lookup.
                throw new BadRequestException("Unique resource identifier passed is not valid");
            }

            // Unlike the list action, read access here is checked with the result's own uuid.
            ZrcAuthService.AuthorizeResultReadAsync(uuid);

            return await ResultService.ReadAsync(uuid);
        }

        /// <summary>
        ///     Update a Result.
        /// </summary>
        /// <remarks>
        ///     Update a Result object using HTTP PUT method.
        /// </remarks>
        /// <param name="uuid">The unique identifier</param>
        /// <param name="body">The body that is going to be put in place</param>
        /// <param name="x_NLX_Request_Application_Id">The identifier of the application that is sending the request.</param>
        /// <param name="x_NLX_Request_User_Id">The identifier of the user that is represented by the application sending the request.</param>
        /// <param name="x_Audit_Toelichting">An explanation of why the calling application is retrieving data.</param>
        /// <returns></returns>
        [HttpPut]
        [Route("zrcapi/v{api-version:apiVersion}/resultaten/{uuid}")]
        public async Task<Resultaat> UpdateAsync(Resultaat body
                                                , Guid uuid
                                                , [FromHeader("X-NLX-Request-Application-Id")]string x_NLX_Request_Application_Id = null
                                                , [FromHeader("X-NLX-Request-User-Id")]string x_NLX_Request_User_Id = null
                                                , [FromHeader("X-Audit-Toelichting")]string x_Audit_Toelichting = null)
        {
            // An empty body is rejected before authorization, because the check needs body.Zaak.
            if (body == null)
            {
                throw new BadRequestException("Empty request body.");
            }

            // The case in the incoming body decides whether the update is allowed.
            ZrcAuthService.AuthorizeResultUpdateAsync(body.Zaak);
            // The route uuid is passed separately from the body, so the service is told which
            // result to replace.
            return await ResultService.UpdateAsync(body, uuid);
        }

        /// <summary>
        ///     Partial Update a Result.
        /// </summary>
        /// <remarks>
        ///     Partial Update a Result object using HTTP PATCH method.
        /// </remarks>
        /// <param name="uuid">The unique identifier</param>
        /// <param name="body">The body that is going to be patch-updated</param>
        /// <param name="x_NLX_Request_Application_Id">The identifier of the application that is sending the request.</param>
        /// <param name="x_NLX_Request_User_Id">The identifier of the user that is represented by the application sending the request.</param>
        /// <param name="x_Audit_Toelichting">An explanation of why the calling application is retrieving data.</param>
        /// <returns></returns>
        [HttpPatch]
        [Route("zrcapi/v{api-version:apiVersion}/resultaten/{uuid}")]
        public async Task<Resultaat> PartialUpdateAsync(Resultaat body
                                                        , Guid uuid
                                                        , [FromHeader("X-NLX-Request-Application-Id")]string x_NLX_Request_Application_Id = null
                                                        , [FromHeader("X-NLX-Request-User-Id")]string x_NLX_Request_User_Id = null
                                                        , [FromHeader("X-Audit-Toelichting")]string x_Audit_Toelichting = null)
        {
            if (body == null)
            {
                throw new BadRequestException("Empty request body.");
            }

            ZrcAuthService.AuthorizeResultUpdateAsync(body.Zaak);
            // PATCH goes through the same UpdateAsync overload as PUT, with the same body and
            // uuid.
            return await ResultService.UpdateAsync(body, uuid);
        }
    }
}
