namespace Dorneno.Zgw.Base.Services
{
    public interface ITokenService
    {
        /// <summary>The client id of a valid bearer JWT; ForbiddenException when it is missing or not valid.</summary>
        string GetClientId(string bearerToken);
    }
}
