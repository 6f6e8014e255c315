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
    /// This is the Zaakinformatieobject Controller class
    /// </summary>
    [ApiVersion("1.0")]
    public class ZaakinformatieobjectenController : ZrcBaseController, IZaakinformatieobjectController
    {
        private IZaakinformatieobjectenService m_Svc;
        private IZRCAuthorizationService _zrcAuthSvc;
        private IZaakinformatieobjectenService ZaakinformatieobjectenService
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
        /// default constructor
        /// </summary>
        public ZaakinformatieobjectenController(IZaakinformatieobjectenService svc, IZRCAuthorizationService authSvc)
        {
            m_Svc = svc;
            _zrcAuthSvc = authSvc;
        }

        /// <summary>
        /// Creates a link of case and case document in Dorneno. Only App Role is checked. No Qualified Security here.
        /// </summary>
        /// <remarks>
        /// Creates an object that is linked to a case document. This link can be used to link a case document to multiple cases, or to multiple objects within a case.
        /// </remarks>
        /// <param name="x_NLX_Request_Application_Id">The identifier of the application that is sending the request.</param>
        /// <param name="x_NLX_Request_User_Id">The identifier of the user that is represented by the application sending the request.</param>
        /// <param name="x_Audit_Toelichting">An explanation of why the calling application is retrieving data.</param>
        /// <param name="body">Request Body</param>
        /// <returns></returns>
        [HttpPost]
        [Route("zrcapi/v{api-version:apiVersion}/zaakinformatieobjecten")]
        public async Task<IHttpActionResult> CreateAsync(ZaakInformatieObject body
                                                        , [FromHeader("X-NLX-Request-Application-Id")] string x_NLX_Request_Application_Id = null
                                                        , [FromHeader("X-NLX-Request-User-Id")] string x_NLX_Request_User_Id = null
                                                        , [FromHeader("X-Audit-Toelichting")] string x_Audit_Toelichting = null)
        {
            if (body == null)
            {
                throw new BadRequestException("Object details are missing.");
            }

            ZrcAuthService.AuthorizeLinkCaseToCaseDocumentCreateAsync(body.Zaak);
            var result = await ZaakinformatieobjectenService.CreateAsync(body);
            return Created(result.Url, result);
        }

        /// <summary>
        /// List all the ZiOs
        /// </summary>
        /// <remarks>
        /// Lists the objects that are linked to a case document.
        /// </remarks>
        /// <param name="zaak"></param>
        /// <param name="informatieobject">This url that will return the ZiO object.</param>
        /// <returns></returns>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/zaakinformatieobjecten")]
        public async Task<ICollection<ZaakInformatieObject>> ListAsync(Uri zaak = null
                                                                    , Uri informatieobject = null
                                                                    )
        {
            // Conditionally check the mandatory parameter
            if (zaak == null)
            {
                throw new BadRequestException("We expected the Zaak Url as mandatry. Please fectch the list of all zaak and then try to fetch its related informatieobject by passing its Url");
            }

            ZrcAuthService.AuthorizeCaseReadAsync(zaak);
            return await ZaakinformatieobjectenService.ListAsync(zaak, informatieobject);
        }

        /// <summary>
        /// Read the details of a case
        /// </summary>
        /// <remarks>
        /// Get information of one specific zaakinformatieobjecten.
        /// </remarks>
        /// <param name="uuid">The unique identifier</param>
        /// <returns></returns>
        [HttpGet]
        [Route("zrcapi/v{api-version:apiVersion}/zaakinformatieobjecten/{uuid}")]
        public async Task<ZaakInformatieObject> ReadAsync(Guid uuid)
        {
            // Condition check
            if (uuid == Guid.Empty)
            {
                throw new BadRequestException("Unique resource identifier passed as Empty GUID");
            }

            var result = await ZaakinformatieobjectenService.ReadAsync(uuid);
            if (result != null)
            {
                ZrcAuthService.AuthorizeCaseReadAsync(result.Zaak);
            }

            return result;
        }

        /// <summary>
        /// Update information about Zaakinformatieobject.
        /// </summary>
        /// <remarks>
        /// Update a Zaakinformatieobject   using HTTP PUT method.
        /// </remarks>
        /// <param name="uuid">The unique identifier</param>
        /// <param name="body">The body that is going to be put in place</param>
        /// <param name="x_NLX_Request_Application_Id">The identifier of the application that is sending the request.</param>
        /// <param name="x_NLX_Request_User_Id">The identifier of the user that is represented by the application sending the request.</param>
        /// <param name="x_Audit_Toelichting">An explanation of why the calling application is retrieving data.</param>
        /// <returns></returns>
        [HttpPut]
        [Route("zrcapi/v{api-version:apiVersion}/zaakinformatieobjecten/{uuid}")]
        public async Task<ZaakInformatieObject> UpdateAsync(ZaakInformatieObject body
                                                            , Guid uuid
                                                            , [FromHeader("X-NLX-Request-Application-Id")]string x_NLX_Request_Application_Id = null
                                                            , [FromHeader("X-NLX-Request-User-Id")]string x_NLX_Request_User_Id = null
                                                            , [FromHeader("X-Audit-Toelichting")]string x_Audit_Toelichting = null)
        {
            if (body == null)
            {
                throw new BadRequestException("Object details are missing.");
            }

            // The link's uuid is its informatieobject's uuid, so the body may not name another one.
            if (body.Informatieobject != null && Utility.GetUuidFromUrl(ServiceContext.ZgwUriDict["drcRootUri"], body.Informatieobject, "/enkelvoudiginformatieobjecten/") != uuid)
            {
                throw new BadRequestException("Informatieobject passed in body does not match the uuid passed as parameter");
            }

            ZrcAuthService.AuthorizeLinkCaseToCaseDocumentUpdateAsync(body.Zaak);

            return await ZaakinformatieobjectenService.UpdateAsync(body);
        }

        /// <summary>
        ///  Partial Update information about Zaakinformatieobject.
        /// </summary>
        /// <remarks>
        ///   Partial Update a Zaakinformatieobject using HTTP PATCH method.
        /// </remarks>
        /// <param name="uuid">The unique identifier</param>
        /// <param name="body">The body that is going to be patch-updated</param>
        /// <param name="x_NLX_Request_Application_Id">The identifier of the application that is sending the request.</param>
        /// <param name="x_NLX_Request_User_Id">The identifier of the user that is represented by the application sending the request.</param>
        /// <param name="x_Audit_Toelichting">An explanation of why the calling application is retrieving data.</param>
        /// <returns></returns>
        [HttpPatch]
        [Route("zrcapi/v{api-version:apiVersion}/zaakinformatieobjecten/{uuid}")]
        public async Task<ZaakInformatieObject> PartialUpdateAsync(ZaakInformatieObject body
                                                                , Guid uuid
                                                                , [FromHeader("X-NLX-Request-Application-Id")]string x_NLX_Request_Application_Id = null
                                                                , [FromHeader("X-NLX-Request-User-Id")]string x_NLX_Request_User_Id = null
                                                                , [FromHeader("X-Audit-Toelichting")]string x_Audit_Toelichting = null)
        {
            if (body == null)
            {
                throw new BadRequestException("Object details are missing.");
            }

            // The link's uuid is its informatieobject's uuid, so the body may not name another one.
            if (body.Informatieobject != null && Utility.GetUuidFromUrl(ServiceContext.ZgwUriDict["drcRootUri"], body.Informatieobject, "/enkelvoudiginformatieobjecten/") != uuid)
            {
                throw new BadRequestException("Informatieobject passed in body does not match the uuid passed as parameter");
            }

            ZrcAuthService.AuthorizeLinkCaseToCaseDocumentUpdateAsync(body.Zaak);

            return await ZaakinformatieobjectenService.UpdateAsync(body);
        }
    }
}
