using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.ActionFilters;
using Dorneno.Zgw.Zrc.Headers;
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Services;
using Dorneno.Zgw.Zrc.Services.Interface;
using Microsoft.Web.Http;
using Swashbuckle.Swagger.Annotations;

namespace Dorneno.Zgw.Zrc.Web.Controllers
{
    /// <summary>
    /// This is the Status Controller class
    /// </summary>
    [ApiVersion("1.0")]
    public class StatussenController : ZrcBaseController, IStatusController
    {
        private IStatusService m_Svc;
        private IZRCAuthorizationService _zrcAuthSvc;

        private IStatusService StatusService
        {
            get
            {
                if (m_Svc.App == null)
                    m_Svc.InitServiceFromController(ServiceContext);
                return m_Svc;
            }
        }
        private IZRCAuthorizationService ZrcAuthService
        {
            get
            {
                if (_zrcAuthSvc.App == null)
                    _zrcAuthSvc.InitServiceFromController(ServiceContext);
                return _zrcAuthSvc;
            }
        }

        /// <summary>
        /// default constructor for StatusController
        /// </summary>
        public StatussenController(IStatusService svc, IZRCAuthorizationService authSvc)
        {
            m_Svc = svc;
            _zrcAuthSvc = authSvc;
        }

        /// <summary>
        /// Create a status
        /// </summary>
        /// <remarks>
        /// Status mutation is just creation of the new object i.e Status. This layer does not get involved in the Case status or anything
        /// </remarks>
        /// <param name="x_NLX_Request_Application_Id">The identifier of the application that is sending the request.</param>
        /// <param name="x_NLX_Request_User_Id">The identifier of the user that is represented by the application sending the request.</param>
        /// <param name="x_Audit_Toelichting">An explanation of why the calling application is retrieving data.</param>
        /// <param name="body">Creates a new status on the back of statusType and status URLs in the body</param>
        /// <returns></returns>
        [HttpPost]
        [Route("zrcapi/v{api-version:apiVersion}/statussen")]
        public async Task<IHttpActionResult> CreateAsync(Status body
                                                , [FromHeader("X-NLX-Request-Application-Id")] string x_NLX_Request_Application_Id = null
                                                , [FromHeader("X-NLX-Request-User-Id")] string x_NLX_Request_User_Id = null
                                                , [FromHeader("X-Audit-Toelichting")] string x_Audit_Toelichting = null)
        {
            ZrcAuthService.AuthorizeStatusUpdateAsync(body?.Zaak);
            var result = await StatusService.UpdateAsync(body);
            return Created(result.Url, result);
        }

        /// <summary>
        /// List all statusses
        /// </summary>
        /// <remarks>
        /// Get information about list of statuses
        /// </remarks>
        /// <param name="zaak"></param>
        /// <param name="statustype">URL-reference of the statustype.</param>
        /// <param name="page">A page number within the paginated result set.</param>
        /// <returns></returns>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/statussen")]
        public async Task<StatusListAsyncResponse> ListAsync(Uri zaak
                                        , Uri statustype = null
                                        , int? page = null)
        {
            if (zaak == null)
            {
                throw new BadRequestException("Zaak Url is mandatory");
            }

            Guid caseUuid = Dorneno.Zgw.Common.Utility.GetUuidFromUrl(((StatusService)StatusService).zgwUriDict["zrcRootUri"], zaak, "/zaken/");
            ZrcAuthService.AuthorizeStatusReadAsync(caseUuid);

            return await StatusService.ListAsync(caseUuid, statustype, page);
        }

        /// <summary>
        /// List or read information about Status.
        /// </summary>
        /// <remarks>
        /// Get information about one specific status
        /// </remarks>
        /// <param name="uuid">The unique identifier</param>
        /// <returns></returns>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/statussen/{uuid}")]
        [ETagActionFilter(60)]
        public async Task<Status> ReadAsync(Guid uuid)
        {
            // Throw exception if UUID is Empty
            if(uuid == Guid.Empty)
            {
                throw new BadRequestException("Unique resource identifier passed is not valid");
            }

            ZrcAuthService.AuthorizeStatusReadAsync(uuid);
            return await StatusService.ReadAsync(uuid);
        }
    }
}
