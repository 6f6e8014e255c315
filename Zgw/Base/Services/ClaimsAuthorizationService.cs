using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Exceptions;
using Newtonsoft.Json;

namespace Dorneno.Zgw.Base.Services
{
    /// <summary>
    /// Answers access checks from the client authorizations file (setting zgwClientsFile): per client
    /// all authorizations, or per component its scopes for a case or document type up to a
    /// confidentiality level.
    /// </summary>
    public class ClaimsAuthorizationService : IClaimsAuthorizationService
    {
        private class ClientsFile { public List<ClientAuthorization> Clients { get; set; } = new List<ClientAuthorization>(); }

        private static readonly object s_Lock = new object();
        private static string s_Path;
        private static DateTime s_Written;
        private static List<ClientAuthorization> s_Clients = new List<ClientAuthorization>();

        /// <summary>The client with this id, null when the file has none.</summary>
        public static ClientAuthorization FindClient(string clientId)
        {
            string path = ZgwSettings.GetPath("zgwClientsFile");
            lock (s_Lock)
            {
                if (path != s_Path || File.GetLastWriteTimeUtc(path) != s_Written)
                {
                    s_Clients = File.Exists(path) ? JsonConvert.DeserializeObject<ClientsFile>(File.ReadAllText(path)).Clients : new List<ClientAuthorization>();
                    s_Path = path;
                    s_Written = File.GetLastWriteTimeUtc(path);
                }
                return s_Clients.FirstOrDefault(c => string.Equals(c.ClientId, clientId, StringComparison.Ordinal));
            }
        }

        public bool IsAuthorized(ClaimsAuthorizationModel model)
        {
            ClientAuthorization client = FindClient(model.ApplicationId);
            if (client == null)
                return false;
            if (client.HeeftAlleAutorisaties)
                return true;
            Vertrouwelijkheidaanduiding level;
            if (!Enum.TryParse((model.Vertrouwelijkheidaanduiding ?? string.Empty).Trim().Replace(' ', '_'), true, out level))
                return false;
            return Matching(client, model).Any(a => SameUrl(a.Zaaktype ?? a.Informatieobjecttype, model.TypeUrl) && level <= a.MaxVertrouwelijkheidaanduiding);
        }

        public AuthorizedTypes GetAuthorizedTypesAgainstClaims(ClaimsAuthorizationModel model)
        {
            ClientAuthorization client = FindClient(model.ApplicationId);
            if (client == null)
                throw new ForbiddenException("Unauthorized.");
            var result = new AuthorizedTypes { HasAllAuthorizations = client.HeeftAlleAutorisaties };
            if (!result.HasAllAuthorizations)
            {
                foreach (Autorisatie a in Matching(client, model).Where(a => !string.IsNullOrEmpty(a.Zaaktype ?? a.Informatieobjecttype)))
                {
                    Uri type = new Uri(a.Zaaktype ?? a.Informatieobjecttype);
                    Vertrouwelijkheidaanduiding level;
                    if (!result.TypesWithConfidentiality.TryGetValue(type, out level) || level < a.MaxVertrouwelijkheidaanduiding)
                        result.TypesWithConfidentiality[type] = a.MaxVertrouwelijkheidaanduiding;
                }
            }
            return result;
        }

        private static IEnumerable<Autorisatie> Matching(ClientAuthorization client, ClaimsAuthorizationModel model)
        {
            return client.Autorisaties.Where(a => string.Equals(a.Component, model.ZgwComponent, StringComparison.OrdinalIgnoreCase)
                && a.Scopes.Intersect(model.Claims ?? new string[0], StringComparer.OrdinalIgnoreCase).Any());
        }

        private static bool SameUrl(string a, string b)
        {
            return a != null && b != null && string.Equals(a.TrimEnd('/'), b.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        }
    }
}
