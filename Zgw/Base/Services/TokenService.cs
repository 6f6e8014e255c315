/*
 * Checks a bearer JWT and returns its client id. It splits the token into three dot-separated
 * parts, decodes the header and payload as base64url JSON, and looks the client up through
 * ClaimsAuthorizationService.FindClient. It then recomputes the HS256 signature with that client's
 * secret. Every failure ends in a ForbiddenException, so a caller gets either the checked client
 * id or that exception.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Exceptions;
using Newtonsoft.Json.Linq;

namespace Dorneno.Zgw.Base.Services
{
    /// <summary>
    /// Reads the caller from a ZGW JWT: HS256, the client id in "client_id" (else "iss"), signed
    /// with that client's secret from the client authorizations file.
    /// </summary>
    public class TokenService : ITokenService
    {
        public string GetClientId(string bearerToken)
        {
            // A null token becomes an empty string, which splits into one part and so fails the
            // three-part check.
            string[] parts = (bearerToken ?? string.Empty).Split('.');
            if (parts.Length != 3)
                throw new ForbiddenException("No valid bearer token given.");
            JObject header, payload;
            try
            {
                header = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(parts[0])));
                payload = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(parts[1])));
            }
            catch (Exception)
            {
                throw new ForbiddenException("No valid bearer token given.");
            }
            // client_id is taken first; iss is used only when the payload has no client_id.
            string clientId = (string)payload["client_id"] ?? (string)payload["iss"];
            ClientAuthorization client = ClaimsAuthorizationService.FindClient(clientId);
            if ((string)header["alg"] != "HS256" || client == null || string.IsNullOrEmpty(client.Secret))
                throw new ForbiddenException("Unknown client or token algorithm.");
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(client.Secret)))
            {
                byte[] signature = hmac.ComputeHash(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
                // The computed signature is turned into base64url by hand, with padding stripped
                // and + and / swapped for - and _, so it can be compared as text with the third
                // part.
                if (Convert.ToBase64String(signature).TrimEnd('=').Replace('+', '-').Replace('/', '_') != parts[2])
                    throw new ForbiddenException("The token's signature is not valid.");
            }
            return clientId;
        }

        private static byte[] FromBase64Url(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            // Restores the padding base64url drops: a 22-character part gets (4 - 22 % 4) % 4 = 2
            // '=' signs, and a length already divisible by 4 gets none.
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }
    }
}
