using Dorneno.Zgw.Base.Models;

namespace Dorneno.Zgw.Base.Services
{
    public interface IClaimsAuthorizationService
    {
        /// <summary>True when the caller holds one of the claims for the type at the confidentiality asked.</summary>
        bool IsAuthorized(ClaimsAuthorizationModel model);
        AuthorizedTypes GetAuthorizedTypesAgainstClaims(ClaimsAuthorizationModel model);
    }
}
