/*
 * Declares how a claims authorization model is built, either from a stored case's UUID or from a
 * case-type string.
 */
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Base.Services;
using System;

namespace Dorneno.Zgw.Zrc.Services.Interface
{
    public interface IAuthorizationModelService: IBaseApiService
    {
        ClaimsAuthorizationModel GetAuthorizationModelForCase(Guid uuid);
        ClaimsAuthorizationModel GetAuthorizationModelForCaseType(string zaakType);
    }
}
