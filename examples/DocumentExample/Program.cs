/*
 * Runs the document and zaak services from the console against the settings of a web app's
 * Web.config, one step at a time, printing each result or refusal. Every service comes from one
 * shared resolver and is started with a controller's context that carries a signed bearer token
 * for a client id. The steps build on each other: the created document's identificatie becomes the
 * uuid, the lock key feeds the locked update, and version 1's registration time drives a timed
 * download. Finally the document is linked to a new zaak, and the authorization checks run for two
 * clients.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Dorneno.Zgw.Base;
using Dorneno.Zgw.Base.Controllers;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Drc.Interfaces;
using Dorneno.Zgw.Drc.Services;
using Dorneno.Zgw.Drc.Services.Interfaces;
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Services.Interface;
using Dorneno.Zgw.Zrc.Web;

namespace Dorneno.Zgw.Examples
{
    /// <summary>
    /// Runs the document services once on the configuration the web app's Web.config
    /// names, through the services its dependency resolver creates, each started with the context a
    /// controller builds, and prints what comes back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Path of the informatieobjecttype given to every document created below; Main appends it
        /// to the zaaktypenUrl setting.
        /// </summary>
        private const string TypeFoto = "/informatieobjecttypen/d1000000-0000-4000-8000-000000000001";
        /// <summary>
        /// One resolver serves every Service&lt;T&gt; call, so all services come from the same
        /// dependency setup.
        /// </summary>
        private static readonly ZgwDependencyResolver s_Resolver = new ZgwDependencyResolver();

        /// <summary>The request context of the web start, without a request: the caller is given by its client id.</summary>
        private class ExampleController : BaseController
        {
            /// <summary>
            /// Sets the token on this controller's ServiceContext and hands that context back.
            /// Service&lt;T&gt; makes a new controller for each service, so the token is the one
            /// for the client id passed there.
            /// </summary>
            public ServiceContext For(string clientId)
            {
                ServiceContext.BearerToken = Token(clientId);
                return ServiceContext;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the resolver gives another type. These calls run
        /// outside Step, so a failure here ends the run with an exception instead of printing
        /// "refused".
        /// </summary>
        private static T Service<T>(string clientId = "zgw-all") where T : IBaseApiService
        {
            var service = (T)s_Resolver.GetService(typeof(T));
            service.InitServiceFromController(new ExampleController().For(clientId));
            return service;
        }

        /// <summary>A ZGW JWT (HS256) for a client of the client authorizations file.</summary>
        private static string Token(string clientId)
        {
            // Base64url: standard Base64 with its '=' padding cut off and '+' and '/' replaced.
            // For example, "MZ" encodes to "TVo=", which becomes "TVo".
            Func<string, string> b64 = s => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            // The unsigned token is header.payload, and the payload names only the client id.
            string data = b64("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + b64("{\"client_id\":\"" + clientId + "\"}");
            // The HMAC key is the UTF-8 bytes of the client's Secret. The data hashed holds only
            // base64url characters, so its ASCII bytes are the same as its UTF-8 bytes.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ClaimsAuthorizationService.FindClient(clientId).Secret)))
                return data + "." + Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(data))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Results and failures are both printed, and the run goes on either way. .Result and
        /// .Wait() wrap a task's failure in an AggregateException, so the inner exception is shown
        /// when there is one.
        /// </summary>
        private static void Step(string name, Func<object> step)
        {
            try { Console.WriteLine($"{name}: {step()}"); }
            catch (Exception ex) { Console.WriteLine($"{name}: refused - {(ex.InnerException ?? ex).GetType().Name}: {(ex.InnerException ?? ex).Message}"); }
        }

        /// <summary>
        /// Disposing the StreamReader also closes file.Stream, so a FileResponse can be shown only
        /// once.
        /// </summary>
        private static string Content(FileResponse file)
        {
            using (var reader = new StreamReader(file.Stream)) return $"{file.FileName}, {file.FileSize} bytes, \"{reader.ReadToEnd()}\"";
        }

        /// <summary>
        /// Returns 0 whenever it gets to the end, however many steps were refused.
        /// </summary>
        public static int Main(string[] args)
        {
            // The web app's settings, its relative paths taken from its folder.
            string web = Path.GetFullPath(args.Length > 0 ? args[0] : "Zgw/Zrc/Web");
            // Opens the web app's Web.config as if it were an exe configuration file, only to read
            // its appSettings.
            var settings = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(web, "Web.config") }, ConfigurationUserLevel.None).AppSettings.Settings;
            var values = new NameValueCollection();
            // Only dornenoAdminIni and zgwClientsFile are resolved against the web folder. For
            // example, with web "C:\app\Zgw\Zrc\Web", the value "..\App_Data\a.ini" becomes
            // "C:\app\Zgw\Zrc\App_Data\a.ini". An absolute value is kept as it is, because
            // Path.Combine returns it unchanged.
            foreach (KeyValueConfigurationElement setting in settings)
                values[setting.Key] = setting.Key == "dornenoAdminIni" || setting.Key == "zgwClientsFile" ? Path.GetFullPath(Path.Combine(web, setting.Value)) : setting.Value;
            // Assigned before any service below is resolved.
            ZgwSettings.Values = values;
            // A missing key reads as null and joins as an empty string, so without zaaktypenUrl
            // the typeUrl would be just TypeFoto.
            string drcRoot = values["drcRootUri"], typeUrl = values["zaaktypenUrl"] + TypeFoto;
            // Plain Base64 with its padding kept, unlike b64. This is the form Inhoud is sent in.
            Func<string, string> base64 = s => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

            var documents = Service<IEnkelvoudiginformatieobjectService>();
            var drcAuth = Service<IDRCAuthorizationService>();
            // Wait() makes a refusal surface as an exception, so "allowed" is printed only when
            // the check finishes without one.
            Step("create check (zgw-all)", () => { drcAuth.AuthorizeInformatieObjectCreateAsync(typeUrl).Wait(); return "allowed"; });
            // Nothing later uses this document; the step only prints how the service answers.
            Step("create virus.exe", () => documents.CreateAsync(new EnkelvoudigInformatieObjectData { Titel = "Virus", Bestandsnaam = "virus.exe", Inhoud = base64("MZ"), Informatieobjecttype = typeUrl }).Result);
            string identificatie = null;
            Step("create", () =>
            {
                var created = documents.CreateAsync(new EnkelvoudigInformatieObjectData
                {
                    Bronorganisatie = "002220647", Titel = "Foto van de melding", Auteur = "melder", Taal = "dut", Vertrouwelijkheidaanduiding = "openbaar",
                    Bestandsnaam = "melding.txt", Inhoud = base64("Eerste versie."), Informatieobjecttype = typeUrl,
                }).Result;
                // Later steps depend on this value. If the create is refused, identificatie stays
                // null, and new Guid(null) below throws ArgumentNullException outside any Step,
                // ending the run.
                identificatie = created.Identificatie;
                return $"identificatie {created.Identificatie}, versie {created.Versie}, {created.Bestandsomvang} bytes, {created.Formaat}";
            });
            // The identificatie must be in Guid form, or a FormatException ends the run here.
            Guid uuid = new Guid(identificatie);
            Step("read", () => { var e = documents.ReadAsync(uuid, null, null).Result; return $"titel \"{e.Titel}\", auteur {e.Auteur}, versie {e.Versie}, {e.Bestandsomvang} bytes, locked {e.Locked}"; });
            string lockKey = null;
            // The assignment inside the lambda both stores the key and gives the value Step
            // prints. If the lock is refused, lockKey stays null and is sent that way later.
            Step("lock", () => lockKey = documents.LockAsync(new LockEnkelvoudigInformatieObject(), uuid).Result.Lock);
            // The same call shape as the next step, but with no Lock set.
            Step("update without the lock", () => documents.UpdateAsync(uuid, new EnkelvoudigInformatieObjectWithLockData { Informatieobjecttype = typeUrl, Inhoud = base64("x") }, true).Result);
            Step("partial update under the lock", () =>
            {
                // Titel is not sent, so the printed titel shows what the update did with the
                // fields it was not given.
                var updated = documents.UpdateAsync(uuid, new EnkelvoudigInformatieObjectWithLockData { Lock = lockKey, Auteur = "redactie", Informatieobjecttype = typeUrl, Inhoud = base64("Tweede, langere versie.") }, true).Result;
                return $"versie {updated.Versie}, {updated.Bestandsomvang} bytes, auteur {updated.Auteur}, titel \"{updated.Titel}\"";
            });
            // Read outside Step: if version 1 cannot be read, the run ends here.
            DateTime registratie1 = documents.ReadAsync(uuid, 1, null).Result.BeginRegistratie;
            // Runs twice, labelled "read versie 1" and "read versie (current)", because a null
            // version is labelled "(current)".
            foreach (int? versie in new int?[] { 1, null })
                Step($"read versie {versie?.ToString() ?? "(current)"}", () => { var e = documents.ReadAsync(uuid, versie, null).Result; return $"versie {e.Versie}, {e.Bestandsomvang} bytes, registered {e.BeginRegistratie:O}, inhoud {e.Inhoud}"; });
            // A version number the steps above do not reach.
            Step("read versie 7", () => documents.ReadAsync(uuid, 7, null).Result);
            Step("download versie 1", () => Content(documents.DownloadAsync(uuid, 1).Result));
            Step("download current", () => Content(documents.DownloadAsync(uuid).Result));
            // Both the label and the argument use the round-trip "O" format, so the instant sent
            // is exactly the one printed.
            Step($"download registratieOp {registratie1:O}", () => Content(documents.DownloadAsync(uuid, null, registratie1.ToString("O")).Result));
            Step("unlock with another key", () => { documents.UnlockAsync(new UnlockEnkelvoudigInformatieObject { Lock = "ANOTHER" }, uuid); return "unlocked"; });
            // Reads the document again afterwards, so the printed Locked value comes from the
            // service, not from this step.
            Step("unlock", () => { documents.UnlockAsync(new UnlockEnkelvoudigInformatieObject { Lock = lockKey }, uuid); return $"locked {documents.ReadAsync(uuid, null, null).Result.Locked}"; });
            Step("list by identificatie", () => { var page = documents.List(identificatie).Result; return $"count {page.Count}, titel \"{string.Join(", ", System.Linq.Enumerable.Select(page.Results, e => e.Titel))}\""; });
            // Prints "-" when the service gives no next page.
            Step("list by bronorganisatie, page 1", () => { var page = documents.List(null, "002220647").Result; return $"count {page.Count}, {page.Results.Count} on this page, next {page.Next ?? "-"}"; });

            // Runs outside Step. The identificatie takes the local time to the second, so two runs
            // in the same second make the same identificatie.
            var zaak = Service<IZaakService>().CreateAsync(new Zaak { Identificatie = "ZAAK-DOC-" + DateTime.Now.ToString("HHmmss"), Bronorganisatie = "002220647", Zaaktype = values["zaaktypenUrl"] + "/zaaktypen/c1000000-0000-4000-8000-000000000001", Startdatum = DateTime.Today }).Result;
            var links = Service<IObjectinformatieobjectService>();
            Uri document = new Uri($"{drcRoot}/enkelvoudiginformatieobjecten/{uuid}");
            // The object is the zaak's URL, but its type says besluit. The step prints how the
            // service answers that pairing.
            Step("link to a besluit", () => links.CreateAsync(new ObjectInformatieObject { Object = new Uri(zaak.Url), Informatieobject = document, ObjectType = ObjectInformatieObjectObjectType.besluit }).Result);
            Step($"link to zaak {zaak.Identificatie}", () => links.CreateAsync(new ObjectInformatieObject { Object = new Uri(zaak.Url), Informatieobject = document, ObjectType = ObjectInformatieObjectObjectType.zaak }).Result.Object);
            Step("read link", () => { var l = links.ReadAsync(uuid).Result; return $"{l.ObjectType} {l.Object}"; });
            Step("list links", () => $"{links.ListAsync(null, document).Result.Count} link(s)");

            // Each client gets its own service instance, started with a token for that client.
            // This lets the two sets of checks be compared.
            foreach (string client in new[] { "zgw-all", "zgw-lezen" })
            {
                var auth = Service<IDRCAuthorizationService>(client);
                Step($"read check ({client})", () => { auth.AuthorizeInformatieObjectReadAsync(uuid); return "allowed"; });
                Step($"update check ({client})", () => { auth.AuthorizeInformatieObjectUpdateAsync(uuid); return "allowed"; });
                Step($"link checks ({client})", () => { auth.AuthorizeObjectinformatieObjectCreateAsync(document); auth.AuthorizeObjectInformatieObjectListAsync(document); return "allowed"; });
            }
            return 0;
        }
    }
}
