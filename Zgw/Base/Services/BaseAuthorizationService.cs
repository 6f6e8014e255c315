using Dorneno.DornenoItem;
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;

namespace Dorneno.Zgw.Base.Services
{
    /// <summary>Access checks shared by the component services: who calls, and may they.</summary>
    public class BaseAuthorizationService : BaseApiService
    {
        protected readonly IClaimsAuthorizationService _claimsAuthorizationService;
        protected readonly ITokenService _tokenService;
        protected readonly IZgwItemService _zgwItemSvc;

        public BaseAuthorizationService(IClaimsAuthorizationService claimsAuthSvc, ITokenService tokenSvc, IZgwItemService itemSvc)
        {
            _claimsAuthorizationService = claimsAuthSvc;
            _tokenService = tokenSvc;
            _zgwItemSvc = itemSvc;
        }

        /// <summary>The item service resolves the checked items, so it gets the same request context.</summary>
        public override void InitServiceFromController(ServiceContext serviceContext)
        {
            base.InitServiceFromController(serviceContext);
            _zgwItemSvc.InitServiceFromController(serviceContext);
        }

        /// <summary>The calling client's id, from the request's bearer token.</summary>
        public string GetAppicationId()
        {
            return _tokenService.GetClientId(Context?.BearerToken);
        }

        /// <summary>ForbiddenException unless the caller holds one of the claims in the component for the model's type and confidentiality.</summary>
        public void Authorize(ClaimsAuthorizationModel model, string zgwComponent, string[] claims)
        {
            model.ZgwComponent = zgwComponent;
            model.Claims = claims;
            model.ApplicationId = GetAppicationId();
            if (!_claimsAuthorizationService.IsAuthorized(model))
                throw new ForbiddenException("Unauthorized.");
        }

        /// <summary>The check model of a case: its own confidentiality, else its case type's, and the case type URL.</summary>
        public ClaimsAuthorizationModel GetAuthorizationModel(IDornenoItemFolder itemFolder, string typeUrl)
        {
            string level = itemFolder.GetStringDornenoFieldValueFromFieldMap("vertrouwelijkheidaanduiding", false, false);
            if (string.IsNullOrEmpty(level))
                level = itemFolder.CaseType?.Confidentiality;
            return new ClaimsAuthorizationModel(level, typeUrl);
        }
    }
}
