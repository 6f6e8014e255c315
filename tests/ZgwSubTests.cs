/*
 * Tests the case's sub-resources (besluiten, zaakeigenschappen, statussen, resultaten and
 * zaakinformatieobjecten) through the shared ZgwFixture. The constructor adds client zgw-status to
 * the fixture's clients file once. SetStatus and SetResult build type URLs from a fixed prefix,
 * and List accepts either a bare array or a paged object. Several tests check the database
 * directly with IsProcessed, because closing a case by its last status marks the item processed.
 * That flag then changes which clients may still modify the case.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Dorneno.Zgw.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dorneno.Tests
{
    /// <summary>
    /// The case's sub-resources in memory, over the sample data, plus one test client:
    /// zgw-status (read, update and add statuses on case type 1).
    /// </summary>
    [Collection("Zgw")]
    public class ZgwSubTests
    {
        private const string Ztc = "http://127.0.0.1:8080/ztcapi/v1";
        private const string SampleZaak = ZgwFixture.Root + "/zaken/b0000000-0000-4000-8000-000000000001";
        private const string SampleBlob = "http://127.0.0.1:8080/drcapi/v1/enkelvoudiginformatieobjecten/d0000000-0000-4000-8000-000000000002";
        private static readonly HttpMethod Patch = new HttpMethod("PATCH");
        private readonly ZgwFixture f;

        /// <summary>
        /// xUnit builds this class again for each test, and the clients file is shared by all
        /// classes. The Any check keeps the zgw-status entry from being added twice.
        /// </summary>
        public ZgwSubTests(ZgwFixture fixture)
        {
            f = fixture;
            string path = Path.Combine(f.Dir, "clients.json");
            JObject clients = JObject.Parse(File.ReadAllText(path));
            if (!clients["clients"].Any(c => (string)c["clientId"] == "zgw-status"))
            {
                ((JArray)clients["clients"]).Add(JObject.FromObject(new { clientId = "zgw-status", secret = "zgw-status-secret", autorisaties = new[] { new { component = "Zaakregistratiecomponent", scopes = new[] { "zaken.lezen", "zaken.bijwerken", "zaken.statussen.toevoegen" }, zaaktype = ZgwFixture.ZaakType1, maxVertrouwelijkheidaanduiding = "zaakvertrouwelijk" } } }));
                File.WriteAllText(path, clients.ToString());
            }
        }

        private HttpResponseMessage SetStatus(string zaak, int statusType, string client = "zgw-all")
        {
            // Appends the single digit to the statustype prefix, so statusType 2 gives
            // ...-000000000002. Every status is dated 2024-07-03T10:00.
            return f.Send(HttpMethod.Post, "/statussen", new { zaak, statustype = Ztc + "/statustypen/51000000-0000-4000-8000-00000000000" + statusType, datumStatusGezet = "2024-07-03T10:00:00" }, client);
        }

        private HttpResponseMessage SetResult(HttpMethod method, string zaak, string resultType, string client = "zgw-all")
        {
            // POST goes to the collection. Every other method addresses the result by the case's
            // own uuid, taken from the last segment of the case URL.
            string url = method == HttpMethod.Post ? "/resultaten" : "/resultaten/" + zaak.Substring(zaak.LastIndexOf('/') + 1);
            return f.Send(method, url, new { zaak, resultaattype = Ztc + "/resultaattypen/" + resultType }, client);
        }

        private bool IsProcessed(JObject zaak)
        {
            // Reads the processed flag from the database, not from the API.
            return DornenoItem.DornenoItem.GetIDornenoItemFromKey(((Guid)zaak["uuid"]).ToItemKey(), f.NewApp(), "FOLDER").IsProcessed;
        }

        private JArray List(string url, string client = "zgw-all")
        {
            var response = f.Send(HttpMethod.Get, url, client: client);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            JToken list = JToken.Parse(response.Content.ReadAsStringAsync().Result);
            // Some lists answer with a bare array and others with a paged object, so both shapes
            // are turned into the same JArray.
            return list as JArray ?? (JArray)list["results"];
        }

        [Fact]
        public void BesluitenOfAZaak()
        {
            JArray besluiten = List(SampleZaak + "/besluiten", "zgw-lezen");
            Assert.Equal(new[] { "b1000000-0000-4000-8000-000000000001", "b1000000-0000-4000-8000-000000000002" }, besluiten.Select(b => (string)b["uuid"]));
            // Reading a besluit by its url must give exactly its entry in the list.
            JObject besluit = ZgwFixture.Json(f.Send(HttpMethod.Get, (string)besluiten[1]["url"]));
            Assert.True(JToken.DeepEquals(besluiten[1], besluit));
            // SampleZaak's own uuid is not a besluit uuid, so this path gives 404.
            Assert.Equal(HttpStatusCode.NotFound, f.Send(HttpMethod.Get, SampleZaak + "/besluiten/b0000000-0000-4000-8000-000000000001").StatusCode);
            string zaak2 = (string)f.Create("BESLUIT-T2", ZgwFixture.ZaakType2)["url"];
            // zgw-lezen cannot list besluiten of a ZaakType2 case.
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(HttpMethod.Get, zaak2 + "/besluiten", client: "zgw-lezen").StatusCode);
        }

        [Fact]
        public void EigenschappenOfAZaak()
        {
            string zaak = (string)f.Create("EIGENSCHAP")["url"];
            var response = f.Send(HttpMethod.Post, zaak + "/zaakeigenschappen", new { zaak, eigenschap = Ztc + "/eigenschappen/e1000000-0000-4000-8000-000000000001", waarde = "Dorpsstraat 1" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            JObject created = ZgwFixture.Json(response);
            // The item key is the case URL's last segment in upper case. The posted value lands in
            // the item's TEXT10 column.
            var item = DornenoItem.DornenoItem.GetIDornenoItemFromKey(zaak.Substring(zaak.LastIndexOf('/') + 1).ToUpperInvariant(), f.NewApp(), "FOLDER");
            Assert.Equal("Dorpsstraat 1", item.ItemDataRow["TEXT10"]);
            JArray list = List(zaak + "/zaakeigenschappen");
            // The list holds both eigenschappen in this order, and the one just created comes
            // second.
            Assert.Equal(new[] { "Kenmerk melder", "Locatie" }, list.Select(e => (string)e["naam"]));
            Assert.True(JToken.DeepEquals(created, list[1]));
            Assert.True(JToken.DeepEquals(created, ZgwFixture.Json(f.Send(HttpMethod.Get, (string)created["url"]))));
            // This eigenschap URL is refused with 404 when posted on this case.
            Assert.Equal(HttpStatusCode.NotFound, f.Send(HttpMethod.Post, zaak + "/zaakeigenschappen", new { zaak, eigenschap = Ztc + "/eigenschappen/e2000000-0000-4000-8000-000000000001", waarde = "1" }).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(HttpMethod.Post, zaak + "/zaakeigenschappen", new { zaak, eigenschap = Ztc + "/eigenschappen/e1000000-0000-4000-8000-000000000001", waarde = "x" }, "zgw-lezen").StatusCode);
        }

        [Fact]
        public void StatussenSetListAndReadWithETag()
        {
            string zaak = (string)f.Create("STATUS")["url"];
            var response = SetStatus(zaak, 2);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            JObject status = ZgwFixture.Json(response);
            Assert.Equal(Ztc + "/statustypen/51000000-0000-4000-8000-000000000002", (string)status["statustype"]);
            // Filtering by the status type just set finds one status, and filtering by another
            // type finds none.
            Assert.Single(List("/statussen?zaak=" + zaak + "&statustype=" + status["statustype"]));
            Assert.Empty(List("/statussen?zaak=" + zaak + "&statustype=" + Ztc + "/statustypen/51000000-0000-4000-8000-000000000001"));
            response = f.Send(HttpMethod.Get, (string)status["url"], client: "zgw-lezen");
            Assert.True(JToken.DeepEquals(status, ZgwFixture.Json(response)));
            // Built by hand rather than through Send, so only the token and If-None-Match are
            // sent. The ETag from the previous read gives 304.
            var again = new HttpRequestMessage(HttpMethod.Get, (string)status["url"]);
            again.Headers.Add("Authorization", "Bearer " + ZgwFixture.Token("zgw-all"));
            again.Headers.IfNoneMatch.Add(response.Headers.ETag);
            Assert.Equal(HttpStatusCode.NotModified, f.Client.SendAsync(again).Result.StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, SetStatus(zaak, 1, "zgw-lezen").StatusCode);
            // Setting a status on an unknown case gives 404.
            Assert.Equal(HttpStatusCode.NotFound, SetStatus(ZgwFixture.Root + "/zaken/" + Guid.NewGuid(), 1).StatusCode);
        }

        [Fact]
        public void LastStatusClosesTheZaakOnlyWithAResult()
        {
            JObject zaak = f.Create("STATUS-CLOSE");
            string url = (string)zaak["url"];
            // Status type 3 is refused with 400 while the case has no result, and the case keeps a
            // null status.
            Assert.Equal(HttpStatusCode.BadRequest, SetStatus(url, 3).StatusCode);
            Assert.Equal(JTokenType.Null, ZgwFixture.Json(f.Send(HttpMethod.Get, url))["status"].Type);
            Assert.Equal(HttpStatusCode.Created, SetResult(HttpMethod.Post, url, "71000000-0000-4000-8000-000000000001").StatusCode);
            Assert.Equal(HttpStatusCode.Created, SetStatus(url, 2).StatusCode);
            Assert.False(IsProcessed(zaak));
            // With a result in place, type 3 closes the case: the item becomes processed and
            // einddatum takes datumStatusGezet.
            Assert.Equal(HttpStatusCode.Created, SetStatus(url, 3).StatusCode);
            Assert.True(IsProcessed(zaak));
            Assert.Equal(new DateTime(2024, 7, 3, 10, 0, 0), (DateTime)ZgwFixture.Json(f.Send(HttpMethod.Get, url))["einddatum"]);
            // Setting an earlier status type again reopens the case, clearing processed and
            // einddatum.
            Assert.Equal(HttpStatusCode.Created, SetStatus(url, 2).StatusCode);
            Assert.False(IsProcessed(zaak));
            Assert.Equal(JTokenType.Null, ZgwFixture.Json(f.Send(HttpMethod.Get, url))["einddatum"].Type);
        }

        [Fact]
        public void ProcessedZaakNeedsTheStrongerClaims()
        {
            JObject zaak = f.Create("Z-claims");
            string url = (string)zaak["url"];
            // zgw-bijwerken lacks zaken.statussen.toevoegen, so it may not add a status, while
            // zgw-status may.
            Assert.Equal(HttpStatusCode.Forbidden, SetStatus(url, 1, "zgw-bijwerken").StatusCode);
            Assert.Equal(HttpStatusCode.Created, SetStatus(url, 1, "zgw-status").StatusCode);
            Assert.Equal(HttpStatusCode.Created, SetResult(HttpMethod.Post, url, "71000000-0000-4000-8000-000000000001", "zgw-status").StatusCode);
            Assert.Equal(HttpStatusCode.Created, SetStatus(url, 3, "zgw-status").StatusCode);
            Assert.True(IsProcessed(zaak));
            // After closing, zgw-status is refused both a status and a result change, yet zgw-all
            // may still add a status.
            Assert.Equal(HttpStatusCode.Forbidden, SetStatus(url, 1, "zgw-status").StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, SetResult(HttpMethod.Put, url, "71000000-0000-4000-8000-000000000002", "zgw-status").StatusCode);
            Assert.Equal(HttpStatusCode.Created, SetStatus(url, 1).StatusCode);
        }

        [Fact]
        public void ResultatenSetListReadUpdate()
        {
            string zaak = (string)f.Create("RESULTAAT")["url"];
            // A case's result lives at the same uuid under /resultaten/, so the case URL is
            // rewritten to reach it.
            string result = zaak.Replace("/zaken/", "/resultaten/");
            Assert.Equal(HttpStatusCode.NotFound, f.Send(HttpMethod.Get, result).StatusCode);
            // This resultaattype is refused with 400, and the next one is accepted.
            Assert.Equal(HttpStatusCode.BadRequest, SetResult(HttpMethod.Post, zaak, "72000000-0000-4000-8000-000000000001").StatusCode);
            Assert.Equal(HttpStatusCode.Created, SetResult(HttpMethod.Post, zaak, "71000000-0000-4000-8000-000000000001").StatusCode);
            // PUT on an existing result answers 200 and replaces its type, as the following GET
            // confirms.
            Assert.Equal(HttpStatusCode.OK, SetResult(HttpMethod.Put, zaak, "71000000-0000-4000-8000-000000000002").StatusCode);
            Assert.Equal(Ztc + "/resultaattypen/71000000-0000-4000-8000-000000000002", (string)ZgwFixture.Json(f.Send(HttpMethod.Get, result))["resultaattype"]);
            JObject patched = ZgwFixture.Json(SetResult(Patch, zaak, "71000000-0000-4000-8000-000000000001"));
            // After PATCH sets the type back, filtering on that type finds exactly the patched
            // result, and filtering on the old type finds none.
            Assert.True(JToken.DeepEquals(patched, List("/resultaten?zaak=" + zaak + "&resultaattype=" + patched["resultaattype"]).Single()));
            Assert.Empty(List("/resultaten?zaak=" + zaak + "&resultaattype=" + Ztc + "/resultaattypen/71000000-0000-4000-8000-000000000002"));
            Assert.Equal(HttpStatusCode.Forbidden, SetResult(HttpMethod.Post, zaak, "71000000-0000-4000-8000-000000000002", "zgw-lezen").StatusCode);
        }

        [Fact]
        public void ZaakinformatieobjectLinkListReadUpdate()
        {
            string zaak = (string)f.Create("DOCUMENT")["url"];
            var link = new { zaak, informatieobject = SampleBlob, beschrijving = "Foto bij de melding" };
            // zgw-lezen may not link a document to the case.
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(HttpMethod.Post, "/zaakinformatieobjecten", link, "zgw-lezen").StatusCode);
            var response = f.Send(HttpMethod.Post, "/zaakinformatieobjecten", link);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            JObject created = ZgwFixture.Json(response);
            Assert.Equal("Foto bij de melding", (string)created["beschrijving"]);
            // The new link is found both by zaak alone and by zaak plus informatieobject.
            Assert.True(JToken.DeepEquals(created, List("/zaakinformatieobjecten?zaak=" + zaak).Single()));
            Assert.True(JToken.DeepEquals(created, List("/zaakinformatieobjecten?zaak=" + zaak + "&informatieobject=" + SampleBlob).Single()));
            Assert.True(JToken.DeepEquals(created, ZgwFixture.Json(f.Send(HttpMethod.Get, (string)created["url"]))));
            Assert.Equal("Nieuw", (string)ZgwFixture.Json(f.Send(HttpMethod.Put, (string)created["url"], new { zaak, informatieobject = SampleBlob, beschrijving = "Nieuw" }))["beschrijving"]);
            // The PATCH response is not checked; the GET that follows confirms the new
            // beschrijving.
            f.Send(Patch, (string)created["url"], new { zaak, informatieobject = SampleBlob, beschrijving = "Gepatcht" });
            Assert.Equal("Gepatcht", (string)ZgwFixture.Json(f.Send(HttpMethod.Get, (string)created["url"]))["beschrijving"]);
        }
    }
}
