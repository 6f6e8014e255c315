/*
 * Tests the case-registration API end to end by sending real HTTP requests through Web API's
 * in-memory HttpServer, with no network involved. ZgwFixture builds the whole environment once: a
 * temporary directory, a SQLite database seeded from the sample scripts, a clients file, and the
 * static ZgwSettings values that WebApiConfig.Register reads. Tests then call Send, Create and
 * Json against the shared Client. One fixture instance is shared by every class in the "Zgw"
 * collection, so cases created by one test stay visible to the others. For that reason tests use
 * distinct identificaties and filter lists to their own data.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web.Http;
using Dorneno.DornenoApp;
using Dorneno.Zgw.Base;
using Dorneno.Zgw.Zrc.Web;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dorneno.Tests
{
    /// <summary>
    /// The case-registration API in memory, registered as Application_Start registers it, over a
    /// fresh copy of the sample data (stubs/sample/seed*.sql) and the sample clients, plus two test
    /// clients: zgw-bijwerken (read and update case type 1) and zgw-laag (read case type 2 at openbaar only).
    /// </summary>
    public class ZgwFixture : IDisposable
    {
        public const string Root = "http://127.0.0.1:8080/zrcapi/v1";
        public const string ZaakType1 = "http://127.0.0.1:8080/ztcapi/v1/zaaktypen/c1000000-0000-4000-8000-000000000001";
        public const string ZaakType2 = "http://127.0.0.1:8080/ztcapi/v1/zaaktypen/c2000000-0000-4000-8000-000000000002";
        /// <summary>
        /// A unique directory per fixture, so parallel test runs never share a database or clients
        /// file.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "zgw-tests-" + Guid.NewGuid().ToString("N"));
        public readonly HttpClient Client;

        public ZgwFixture()
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the binary folder until the solution file is found. TrimEnd('/') makes
            // GetDirectoryName return the parent rather than the same folder when the path ends in
            // a slash.
            while (!File.Exists(Path.Combine(repo, "Dorneno.slnx")))
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            Directory.CreateDirectory(Dir);
            // Written first, because NewApp and the dornenoAdminIni setting both point to this
            // file. CONNECT names zgw.db, the database created next to it.
            File.WriteAllText(Path.Combine(Dir, "DornenoAdmin.ini"), "[DornenoAdmin]\nACTIVECONFIG=SERVER\n[SERVER]\nCONNECT=zgw.db\nSETTINGSPREFIX=SERVER\n");
            using (var conn = new SqliteConnection("Data Source=" + Path.Combine(Dir, "zgw.db") + ";Version=3;"))
            {
                conn.Open();
                // Runs each script as a single command, seed.sql before seed-zgw.sql.
                foreach (string seed in new[] { "seed.sql", "seed-zgw.sql" })
                    using (var cmd = conn.CreateCommand()) { cmd.CommandText = File.ReadAllText(Path.Combine(repo, "stubs/sample", seed)); cmd.ExecuteNonQuery(); }
            }
            // Copies the repository's client list into Dir and adds the two test clients, so the
            // repository file is never changed. ZgwSubTests later appends to this same copy.
            JObject clients = JObject.Parse(File.ReadAllText(Path.Combine(repo, "Zgw/Zrc/Web/zgw-clients.json")));
            ((JArray)clients["clients"]).Add(NewClient("zgw-bijwerken", ZaakType1, "zaakvertrouwelijk", "zaken.lezen", "zaken.bijwerken"));
            ((JArray)clients["clients"]).Add(NewClient("zgw-laag", ZaakType2, "openbaar", "zaken.lezen"));
            File.WriteAllText(Path.Combine(Dir, "clients.json"), clients.ToString());
            // ZgwSettings.Values is static, so every test in the process sees these roots and file
            // paths.
            ZgwSettings.Values = new NameValueCollection
            {
                { "zrcRootUri", Root }, { "drcRootUri", "http://127.0.0.1:8080/drcapi/v1" }, { "zaaktypenUrl", "http://127.0.0.1:8080/ztcapi/v1" },
                { "dornenoAdminIni", Path.Combine(Dir, "DornenoAdmin.ini") }, { "zgwClientsFile", Path.Combine(Dir, "clients.json") },
            };
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            config.EnsureInitialized();
            Client = new HttpClient(new HttpServer(config));
        }

        private static JObject NewClient(string id, string zaaktype, string level, params string[] scopes)
        {
            // Builds one client entry with a single authorisation for the
            // Zaakregistratiecomponent. The secret follows the same id-based rule that Token signs
            // with.
            return JObject.FromObject(new { clientId = id, secret = id + "-secret", autorisaties = new[] { new { component = "Zaakregistratiecomponent", scopes, zaaktype, maxVertrouwelijkheidaanduiding = level } } });
        }

        /// <summary>A ZGW JWT (HS256) for a client whose secret is "&lt;id&gt;-secret", as the sample clients have.</summary>
        public static string Token(string clientId)
        {
            // Base64url without padding, as JWT requires. For example, two bytes give "AAA=",
            // which becomes "AAA".
            Func<byte[], string> b64 = b => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            string data = b64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + b64(Encoding.UTF8.GetBytes("{\"client_id\":\"" + clientId + "\",\"iat\":1700000000}"));
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(clientId + "-secret")))
                return data + "." + b64(hmac.ComputeHash(Encoding.ASCII.GetBytes(data)));
        }

        /// <summary>Sends a request with both Crs headers (unless crs is false) and the client's token (none when null).</summary>
        public HttpResponseMessage Send(HttpMethod method, string url, object body = null, string client = "zgw-all", bool crs = true)
        {
            // Relative paths are prefixed with Root, so "/zaken" becomes Root + "/zaken"; absolute
            // URLs taken from responses are used as they are.
            var request = new HttpRequestMessage(method, url.StartsWith("http") ? url : Root + url);
            if (crs) { request.Headers.Add("Accept-Crs", "EPSG:4326"); request.Headers.Add("Content-Crs", "EPSG:4326"); }
            if (client != null) request.Headers.Add("Authorization", "Bearer " + Token(client));
            // The body is serialized with Newtonsoft defaults, so null members are sent as
            // explicit JSON nulls.
            if (body != null) request.Content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            // Blocks on .Result, so every test runs synchronously.
            return Client.SendAsync(request).Result;
        }

        /// <summary>
        /// Parses the body as an object, which fails on a bare JSON array; ZgwSubTests.List handles
        /// arrays separately.
        /// </summary>
        public static JObject Json(HttpResponseMessage response) { return JObject.Parse(response.Content.ReadAsStringAsync().Result); }

        /// <summary>
        /// Asserts 201 inside the helper, so a failed create fails the calling test at once. When
        /// vertrouwelijkheid is null, it is sent as null.
        /// </summary>
        public JObject Create(string identificatie, string zaaktype = ZaakType1, string startdatum = "2024-03-01", string archiefnominatie = "vernietigen", string vertrouwelijkheid = null)
        {
            var response = Send(HttpMethod.Post, "/zaken", new { identificatie, bronorganisatie = "002220647", zaaktype, startdatum, archiefnominatie, omschrijving = "Losse tegel", vertrouwelijkheidaanduiding = vertrouwelijkheid });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return Json(response);
        }

        /// <summary>
        /// Opens the same database directly, so tests can read or change items without going
        /// through the API.
        /// </summary>
        public App NewApp() { return new App(Path.Combine(Dir, "DornenoAdmin.ini")); }

        /// <summary>
        /// An IOException during cleanup is ignored, so a locked file cannot fail the test run.
        /// </summary>
        public void Dispose() { Client.Dispose(); try { Directory.Delete(Dir, true); } catch (IOException) { } }
    }

    /// <summary>
    /// Binds every [Collection("Zgw")] class to one ZgwFixture. xUnit runs the tests of one
    /// collection one after another, never in parallel.
    /// </summary>
    [CollectionDefinition("Zgw")]
    public class ZgwCollection : ICollectionFixture<ZgwFixture> { }

    [Collection("Zgw")]
    public class ZgwZakenJobTests
    {
        private readonly ZgwFixture f;
        public ZgwZakenJobTests(ZgwFixture fixture) { f = fixture; }

        [Fact]
        public void CreateZaak()
        {
            var response = f.Send(HttpMethod.Post, "/zaken", new { identificatie = "NEW", bronorganisatie = "002220647", zaaktype = ZgwFixture.ZaakType1, startdatum = "2024-02-01" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            JObject zaak = ZgwFixture.Json(response);
            // The Location header must equal the url field in the body.
            Assert.Equal((string)zaak["url"], response.Headers.Location.ToString());
            Assert.Equal("NEW", (string)zaak["identificatie"]);
            Assert.Equal("002220647", (string)zaak["bronorganisatie"]);
            Assert.Equal(ZgwFixture.ZaakType1, (string)zaak["zaaktype"]);
            // A body lacking the required fields is rejected with 400.
            Assert.Equal(HttpStatusCode.BadRequest, f.Send(HttpMethod.Post, "/zaken", new { identificatie = "NEW-B" }).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, f.Send(HttpMethod.Post, "/zaken", new { zaaktype = ZgwFixture.ZaakType1 }, crs: false).StatusCode);
            // A request from client zgw-lezen and a request with no token both get 403, not 401.
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(HttpMethod.Post, "/zaken", new { zaaktype = ZgwFixture.ZaakType1 }, "zgw-lezen").StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(HttpMethod.Post, "/zaken", new { zaaktype = ZgwFixture.ZaakType1 }, null).StatusCode);
        }

        [Fact]
        public void ReadZaak()
        {
            JObject created = f.Create("READ", archiefnominatie: "blijvend_bewaren");
            var response = f.Send(HttpMethod.Get, (string)created["url"]);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // A GET right after creation must return exactly the body that POST returned.
            Assert.True(JToken.DeepEquals(created, ZgwFixture.Json(response)));
            Assert.Equal("blijvend_bewaren", (string)created["archiefnominatie"]);
            // A well-formed but unknown uuid gives 404.
            Assert.Equal(HttpStatusCode.NotFound, f.Send(HttpMethod.Get, "/zaken/" + Guid.NewGuid()).StatusCode);
        }

        [Fact]
        public void UpdateZaak()
        {
            string url = (string)f.Create("UPDATE")["url"];
            // PATCH changes only the fields sent, so omschrijving keeps the value Create set.
            JObject patched = ZgwFixture.Json(f.Send(new HttpMethod("PATCH"), url, new { identificatie = "UPDATE", zaaktype = ZgwFixture.ZaakType1, toelichting = "Via app" }));
            Assert.Equal("Via app", (string)patched["toelichting"]);
            Assert.Equal("Losse tegel", (string)patched["omschrijving"]);
            JObject put = ZgwFixture.Json(f.Send(HttpMethod.Put, url, new { identificatie = "UPDATE", zaaktype = ZgwFixture.ZaakType1, omschrijving = "Tegel vervangen" }));
            Assert.Equal("Tegel vervangen", (string)put["omschrijving"]);
            // PUT replaces the whole case: fields it leaves out, such as toelichting and
            // startdatum, come back null.
            Assert.Equal(JTokenType.Null, put["toelichting"].Type);
            Assert.Equal(JTokenType.Null, put["startdatum"].Type);
            Assert.Equal(put.ToString(), ZgwFixture.Json(f.Send(HttpMethod.Get, url)).ToString());
            // Changing identificatie through PUT, or zaaktype through PATCH, is rejected with 400.
            Assert.Equal(HttpStatusCode.BadRequest, f.Send(HttpMethod.Put, url, new { identificatie = "other", zaaktype = ZgwFixture.ZaakType1 }).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, f.Send(new HttpMethod("PATCH"), url, new { identificatie = "UPDATE", zaaktype = ZgwFixture.ZaakType2 }).StatusCode);
        }

        [Fact]
        public void DeleteZaak()
        {
            string url = (string)f.Create("DELETE")["url"];
            // Delete answers 204, and the same URL then gives 404.
            Assert.Equal(HttpStatusCode.NoContent, f.Send(HttpMethod.Delete, url).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, f.Send(HttpMethod.Get, url).StatusCode);
        }

        [Fact]
        public void ListZaken()
        {
            f.Create("LIST-A", startdatum: "2023-01-10", archiefnominatie: "vernietigen");
            f.Create("LIST-B", startdatum: "2023-05-20", archiefnominatie: "blijvend_bewaren");
            f.Create("LIST-C", ZgwFixture.ZaakType2, "2023-03-15", "blijvend_bewaren");
            // Every query is limited to startdatum before 2024, which leaves out cases made with
            // Create's default date of 2024-03-01.
            Func<string, string, string[]> ids = (query, client) => ZgwFixture.Json(f.Send(HttpMethod.Get, "/zaken?startdatum__lt=2024-01-01&" + query, client: client))["results"].Select(z => (string)z["identificatie"]).ToArray();
            Assert.Equal(new[] { "LIST-B" }, ids("identificatie=LIST-B", "zgw-all"));
            // The range from 2023-03-15 up to 2024 keeps C (03-15) and B (05-20), in start-date
            // order.
            Assert.Equal(new[] { "LIST-C", "LIST-B" }, ids("startdatum__gte=2023-03-15&ordering=startdatum", "zgw-all"));
            Assert.Equal(new[] { "LIST-C", "LIST-B" }, ids("archiefnominatie__in=blijvend_bewaren&ordering=startdatum", "zgw-all"));
            JObject page1 = ZgwFixture.Json(f.Send(HttpMethod.Get, "/zaken?startdatum__lt=2024-01-01&ordering=startdatum"));
            Assert.Equal(3, (int)page1["count"]);
            // Page 1 reports count 3 but holds two results (A on 01-10, C on 03-15), so B is on
            // page 2.
            Assert.Equal(new[] { "LIST-A", "LIST-C" }, page1["results"].Select(z => (string)z["identificatie"]));
            Assert.Equal(new[] { "LIST-B" }, ids("ordering=startdatum&page=2", "zgw-all"));
            // Asking for page 2 of an empty result gives 400.
            Assert.Equal(HttpStatusCode.BadRequest, f.Send(HttpMethod.Get, "/zaken?identificatie=none&page=2").StatusCode);
            // Client zgw-lezen's list leaves out LIST-C, the one case of ZaakType2.
            Assert.Equal(new[] { "LIST-A", "LIST-B" }, ids("ordering=startdatum", "zgw-lezen"));
        }
    }
}
