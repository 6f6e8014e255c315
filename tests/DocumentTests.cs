/*
 * Checks the document services from end to end. Documents are created from base64 content, read
 * and downloaded by version or registration time, locked and unlocked, updated, listed by page,
 * linked to a zaak and checked for access. Each service comes from Service<T>, which resolves it
 * and starts it with a bearer token for a named client. Create, Lock and Update are the helpers
 * the tests chain: a document must be locked before an update, and the lock key goes with it. One
 * test switches a storage setting in the shared database and sets it back in a finally block.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Dorneno.Zgw.Base;
using Dorneno.Zgw.Base.Controllers;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Drc.Interfaces;
using Dorneno.Zgw.Drc.Mappers;
using Dorneno.Zgw.Drc.Services;
using Dorneno.Zgw.Drc.Services.Interfaces;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Services.Interface;
using Dorneno.Zgw.Zrc.Web;
using Mono.Data.Sqlite;
using Xunit;

namespace Dorneno.Tests
{
    /// <summary>
    /// The document services on the fixture's sample data, each created by the web start's
    /// resolver and started with the context a controller builds.
    /// </summary>
    [Collection("Zgw")]
    public class DocumentTests
    {
        /// <summary>
        /// The type every created document gets; UpdateUnderTheLockAndTheMemo turns its d1 into d2
        /// to name a different type.
        /// </summary>
        private const string TypeUrl = "http://127.0.0.1:8080/ztcapi/v1/informatieobjecttypen/d1000000-0000-4000-8000-000000000001";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test resolves and starts its own
        /// document service for the default client.
        /// </summary>
        private readonly IEnkelvoudiginformatieobjectService docs = Service<IEnkelvoudiginformatieobjectService>();

        /// <summary>
        /// Derives from BaseController only to reach the ServiceContext a controller holds, with
        /// the client's token put in before it is handed to a service.
        /// </summary>
        private class Context : BaseController
        {
            public ServiceContext For(string client) { ServiceContext.BearerToken = ZgwFixture.Token(client); return ServiceContext; }
        }

        /// <summary>
        /// Resolves the service the way the web start does and starts it with a new controller
        /// context. The default client is zgw-all; AccessChecks also uses zgw-lezen.
        /// </summary>
        private static T Service<T>(string client = "zgw-all") where T : IBaseApiService
        {
            var service = (T)new ZgwDependencyResolver().GetService(typeof(T));
            service.InitServiceFromController(new Context().For(client));
            return service;
        }

        /// <summary>
        /// Inhoud carries the UTF-8 bytes as base64, so the sizes the tests expect are byte counts:
        /// "een" is 3, "inhoud" 6 and "twee twee" 9.
        /// </summary>
        private static string B64(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }

        /// <summary>
        /// Every document gets the same title, author, language and type; with formaat null the
        /// service works the format out itself. Identificatie is parsed back to a Guid, which
        /// ignores its upper case.
        /// </summary>
        private Guid Create(string content = "een", string name = "a.txt", string bron = "002220647", string formaat = null)
        {
            return new Guid(docs.CreateAsync(new EnkelvoudigInformatieObjectData { Titel = "T", Bronorganisatie = bron, Auteur = "maker", Taal = "dut", Formaat = formaat, Bestandsnaam = name, Inhoud = B64(content), Informatieobjecttype = TypeUrl }).Result.Identificatie);
        }

        /// <summary>
        /// With partial true, Creatiedatum is left out and fields not sent keep their values; with
        /// partial false a full object is sent, so fields left null here, such as Auteur, are
        /// cleared. A null content sends no Inhoud.
        /// </summary>
        private EnkelvoudigInformatieObjectWithLockData Update(Guid uuid, string lockKey, bool partial, string content = null, string auteur = null, string taal = null)
        {
            return docs.UpdateAsync(uuid, new EnkelvoudigInformatieObjectWithLockData { Lock = lockKey, Informatieobjecttype = TypeUrl, Inhoud = content == null ? null : B64(content), Auteur = auteur, Taal = taal, Creatiedatum = partial ? (DateTime?)null : DateTime.Now }, partial).Result;
        }

        private string Lock(Guid uuid) { return docs.LockAsync(new LockEnkelvoudigInformatieObject(), uuid).Result.Lock; }

        /// <summary>The fault of a call, unwrapped from the task.</summary>
        private static Exception Fault(Action call)
        {
            var ex = Assert.ThrowsAny<Exception>(call);
            return ex is AggregateException ? ex.InnerException : ex;
        }

        /// <summary>
        /// Reads the whole downloaded stream as text; disposing the reader also disposes the
        /// stream.
        /// </summary>
        private static string Text(FileResponse file) { using (var r = new StreamReader(file.Stream)) return r.ReadToEnd(); }

        [Fact]
        public void CreateTypesAndRefusals()
        {
            // A .txt name with no formaat gives text/plain, and a new document starts at version 1
            // with its byte count as its size.
            var created = docs.ReadAsync(Create("inhoud"), null, null).Result;
            Assert.Equal(new object[] { "T", 1, 6, "text/plain", "a.txt" }, new object[] { created.Titel, created.Versie, created.Bestandsomvang, created.Formaat, created.Bestandsnaam });
            // With no name, the format comes from the content: a %PDF header gives
            // application/pdf.
            Assert.Equal("application/pdf", docs.ReadAsync(Create("%PDF-1.4", null), null, null).Result.Formaat);
            // The extension check ignores case (.EXE), and a formaat given by the caller does not
            // get past it.
            Assert.Contains("disallowed", Assert.IsType<BadRequestException>(Fault(() => Create("MZ", "tool.EXE"))).Message);
            Assert.Contains(".exe is disallowed", Assert.IsType<BadRequestException>(Fault(() => Create("MZ", "tool.exe", formaat: "text/plain"))).Message);
            // Plain text with no extension, or with no name at all, leaves no file type to find.
            Assert.Contains("No file type", Assert.IsType<BadRequestException>(Fault(() => Create("plain text", "readme"))).Message);
            Assert.Contains("No file type", Fault(() => Create("plain text", null)).Message);
        }

        [Fact]
        public void ReadByVersieAndRegistratieOp()
        {
            Guid uuid = Create("een");
            // Locking and updating with new content makes version 2; registered1 is the moment
            // version 1 was registered.
            Update(uuid, Lock(uuid), true, "twee twee");
            DateTime registered1 = docs.ReadAsync(uuid, 1, null).Result.BeginRegistratie;
            Assert.Equal(new[] { 2, 9 }, new[] { docs.ReadAsync(uuid, null, null).Result.Versie, docs.ReadAsync(uuid, null, null).Result.Bestandsomvang });
            Assert.Equal(3, docs.ReadAsync(uuid, 1, null).Result.Bestandsomvang);
            // registratieOp at the moment of version 1 gives 1, and a time past all versions gives
            // the last. A given versie outranks registratieOp: 2 with registered1 still gives 2.
            Assert.Equal(1, docs.ReadAsync(uuid, null, registered1.ToString("O")).Result.Versie);
            Assert.Equal(2, docs.ReadAsync(uuid, null, DateTime.Now.AddDays(1).ToString("O")).Result.Versie);
            Assert.Equal(2, docs.ReadAsync(uuid, 2, registered1.ToString("O")).Result.Versie);
            // A versie that was never made is refused as a bad request, not as not found.
            Assert.IsType<BadRequestException>(Fault(() => docs.ReadAsync(uuid, 7, null).Wait()));
        }

        [Fact]
        public void ClosestModifiedDateLaterRowWinsTie()
        {
            // LastModified is given no type, so it is a string column; rows get VersionMajor 1, 2
            // and 3, ten minutes apart from 10:00.
            var table = new DataTable();
            table.Columns.Add("VersionMajor", typeof(int));
            table.Columns.Add("LastModified");
            foreach (var row in new[] { "2024-01-01T10:00:00", "2024-01-01T10:10:00", "2024-01-01T10:20:00" })
                table.Rows.Add(table.Rows.Count + 1, row);
            var ds = new DataSet();
            ds.Tables.Add(table);
            // A table with no rows gives null.
            Assert.Null(new DataSet { Tables = { new DataTable() } }.GetVersionFileRowByClosestModifiedDate(DateTime.Now));
            Func<string, object> pick = date => ds.GetVersionFileRowByClosestModifiedDate(DateTime.Parse(date))["VersionMajor"];
            // The nearest time wins. 10:04 is 4 minutes from row 1 and 6 from row 2, so 1. 10:05
            // is 5 from both, and the later row, 2, wins the tie. 10:16 is 4 from row 3, so 3. A
            // date past all rows gives the last.
            Assert.Equal(new object[] { 1, 2, 3, 3 }, new[] { pick("2024-01-01T10:04:00"), pick("2024-01-01T10:05:00"), pick("2024-01-01T10:16:00"), pick("2025-01-01") });
        }

        [Fact]
        public void DownloadFileAndDatabaseStorage()
        {
            Guid uuid = Create("een");
            Update(uuid, Lock(uuid), true, "twee twee");
            string registered1 = docs.ReadAsync(uuid, 1, null).Result.BeginRegistratie.ToString("O");
            Func<int?, string, string> download = (versie, op) => Text(docs.DownloadAsync(uuid, versie, op).Result);
            // Download chooses the version as read does: versie 1 and registered1 give the first
            // content, no arguments give the last, and versie 2 beats registered1.
            Assert.Equal(new[] { "een", "twee twee", "een", "twee twee" }, new[] { download(1, null), download(null, null), download(null, registered1), download(2, registered1) });
            Assert.Equal(9, docs.DownloadAsync(uuid).Result.FileSize);
            // Writes the file storage switch straight into the app's SQLite file, outside the
            // app's own connection; the downloads after it show that the service picks up the new
            // value.
            Action<string> storage = value =>
            {
                using (var conn = new SqliteConnection("Data Source=" + docs.App.DatabasePath + ";Version=3;"))
                using (var cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = "UPDATE GLOBAL_VAR SET SESSION_VALUE = @v WHERE SESSION_VARIABLE = 'SERVER_DATABASEFILESTORAGEENABLED'";
                    cmd.Parameters.AddWithValue("@v", value);
                    cmd.ExecuteNonQuery();
                }
            };
            // With database storage on, versie 0 gives the last version, and a versie that does
            // not exist gives a null stream rather than a fault.
            storage("1");
            // The finally block turns database storage back off, even when an assert here fails,
            // so later tests in the collection read files again.
            try
            {
                Assert.Equal(new[] { "een", "twee twee", "een" }, new[] { download(1, null), download(0, null), download(null, registered1) });
                Assert.Null(docs.DownloadAsync(uuid, 5).Result.Stream);
            }
            finally { storage("0"); }
        }

        [Fact]
        public void OnlyTheLockKeyUnlocks()
        {
            Guid uuid = Create();
            string lockKey = Lock(uuid);
            // While the document is locked, a second lock, a wrong key and a missing key are each
            // refused.
            Assert.True(docs.ReadAsync(uuid, null, null).Result.Locked);
            Assert.IsType<BadRequestException>(Fault(() => Lock(uuid)));
            Assert.IsType<BadRequestException>(Fault(() => docs.UnlockAsync(new UnlockEnkelvoudigInformatieObject { Lock = "OTHER" }, uuid)));
            Assert.IsType<BadRequestException>(Fault(() => docs.UnlockAsync(new UnlockEnkelvoudigInformatieObject(), uuid)));
            // Not waited: the next read sees Locked false only if the unlock is done when the call
            // returns.
            docs.UnlockAsync(new UnlockEnkelvoudigInformatieObject { Lock = lockKey }, uuid);
            Assert.False(docs.ReadAsync(uuid, null, null).Result.Locked);
            // Once the document is unlocked, an unlock with the former key is refused too.
            Assert.IsType<BadRequestException>(Fault(() => docs.UnlockAsync(new UnlockEnkelvoudigInformatieObject { Lock = lockKey }, uuid)));
        }

        [Fact]
        public void UpdateUnderTheLockAndTheMemo()
        {
            Guid uuid = Create("een");
            // An update needs the lock: it is refused before locking, and after locking with no
            // key or a wrong one.
            Assert.IsType<BadRequestException>(Fault(() => Update(uuid, null, true, "twee")));
            string lockKey = Lock(uuid);
            Assert.IsType<BadRequestException>(Fault(() => Update(uuid, null, true, "twee")));
            Assert.IsType<BadRequestException>(Fault(() => Update(uuid, "OTHER", true, "twee")));
            // A partial update with content makes version 2 of 9 bytes, keeps Auteur as created
            // and echoes the lock key.
            var partial = Update(uuid, lockKey, true, "twee twee", taal: "eng");
            Assert.Equal(new object[] { 2, 9, "maker", "eng", lockKey }, new object[] { partial.Versie, partial.Bestandsomvang, partial.Auteur, partial.Taal, partial.Lock });
            // A partial update without Informatieobjecttype keeps the stored type.
            var untyped = docs.UpdateAsync(uuid, new EnkelvoudigInformatieObjectWithLockData { Lock = lockKey, Taal = "fry" }, true).Result;
            Assert.Equal(new object[] { "fry", TypeUrl }, new object[] { untyped.Taal, untyped.Informatieobjecttype });
            // A full update without content stays at version 2, and the Auteur it leaves null is
            // cleared.
            var full = Update(uuid, lockKey, false, taal: "nld");
            Assert.Equal(new object[] { 2, null, "nld" }, new object[] { full.Versie, full.Auteur, full.Taal });
            // A different type (d2 for d1) can not be set on an existing document.
            Assert.Contains("can not be updated", Fault(() => docs.UpdateAsync(uuid, new EnkelvoudigInformatieObjectWithLockData { Lock = lockKey, Informatieobjecttype = TypeUrl.Replace("d1", "d2") }, true).Wait()).Message);
        }

        [Fact]
        public void ListFilteredAndPaged()
        {
            // A bronorganisatie of their own keeps documents made under 002220647 out of these
            // counts; pages here hold two results.
            Guid[] created = { Create(bron: "111222333"), Create(bron: "111222333"), Create(bron: "111222333") };
            var page1 = docs.List(null, "111222333").Result;
            var page2 = docs.List(null, "111222333", 2).Result;
            Assert.Equal(new object[] { 3, 2, null }, new object[] { page1.Count, page1.Results.Count, page1.Previous });
            Assert.EndsWith("/enkelvoudiginformatieobjecten?bronorganisatie=111222333&page=2", page1.Next);
            Assert.Equal(new object[] { 1, null }, new object[] { page2.Results.Count, page2.Next });
            // Results come in creation order across the two pages.
            Assert.Equal(created, page1.Results.Concat(page2.Results).Select(e => new Guid(e.Identificatie)));
            // identificatie matches the lower-case Guid text, but the result is returned
            // upper-case. It is combined with bronorganisatie, so the same key under 002220647
            // finds nothing.
            var one = docs.List(created[1].ToString(), "111222333").Result;
            Assert.Equal(new object[] { 1, created[1].ToString().ToUpperInvariant() }, new object[] { one.Count, one.Results.Single().Identificatie });
            Assert.Equal(0, docs.List(created[1].ToString(), "002220647").Result.Count);
            // Page 2 of a query for identificatie "none" is refused rather than returned empty.
            Assert.IsType<BadRequestException>(Fault(() => docs.List("none", null, 2).Wait()));
        }

        [Fact]
        public void LinkToAZaakNotABesluit()
        {
            Guid uuid = Create();
            // The zaak uses the fixture's zaak type; the link joins it to the document by their
            // URLs.
            var zaak = Service<IZaakService>().CreateAsync(new Zaak { Identificatie = "LINK", Bronorganisatie = "002220647", Zaaktype = ZgwFixture.ZaakType1 }).Result;
            var links = Service<IObjectinformatieobjectService>();
            var document = new Uri("http://127.0.0.1:8080/drcapi/v1/enkelvoudiginformatieobjecten/" + uuid);
            // A link to a besluit is not implemented, and before any link exists, reading by the
            // document's uuid finds nothing.
            Assert.IsType<NotImplementedException>(Fault(() => links.CreateAsync(new ObjectInformatieObject { Object = new Uri(zaak.Url), Informatieobject = document, ObjectType = ObjectInformatieObjectObjectType.besluit }).Wait()));
            Assert.IsType<NotFoundException>(Fault(() => links.ReadAsync(uuid).Wait()));
            var link = links.CreateAsync(new ObjectInformatieObject { Object = new Uri(zaak.Url), Informatieobject = document, ObjectType = ObjectInformatieObjectObjectType.zaak }).Result;
            Assert.Equal(new object[] { zaak.Url, ObjectInformatieObjectObjectType.zaak }, new object[] { link.Object.ToString(), link.ObjectType });
            // The link is found by the document's uuid, and listed by zaak either with or without
            // the document, each giving the one zaak.
            Assert.Equal(zaak.Url, links.ReadAsync(uuid).Result.Object.ToString());
            Assert.Equal(zaak.Url, links.ListAsync(new Uri(zaak.Url), document).Result.Single().Object.ToString());
            Assert.Equal(zaak.Url, links.ListAsync(new Uri(zaak.Url), null).Result.Single().Object.ToString());
            // Item keys are stored upper-case, so the key is upper-cased to load the document's
            // item as a blob.
            var blob = (Dorneno.DornenoItem.IDornenoItemBlob)Dorneno.DornenoItem.DornenoItem.GetIDornenoItemFromKey(uuid.ToString().ToUpperInvariant(), links.App, "BLOB");
            // With false, GetObjectinformatieobject builds the object URL from Root, the besluiten
            // path and the given uuid, not from the linked zaak.
            Assert.Equal(ZgwFixture.Root + "/besluiten/" + uuid, blob.GetObjectinformatieobject(uuid.ToString(), false, links.App, ((BaseApiService)links).zgwUriDict).Object.ToString());
        }

        [Fact]
        public void AccessChecks()
        {
            Guid uuid = Create();
            var document = new Uri("http://127.0.0.1:8080/drcapi/v1/enkelvoudiginformatieobjecten/" + uuid);
            // zgw-all passes all five checks, and zgw-lezen is refused with Forbidden on each.
            foreach (string client in new[] { "zgw-all", "zgw-lezen" })
            {
                var auth = Service<IDRCAuthorizationService>(client);
                Action[] checks = { () => auth.AuthorizeInformatieObjectCreateAsync(TypeUrl).Wait(), () => auth.AuthorizeInformatieObjectReadAsync(uuid), () => auth.AuthorizeInformatieObjectUpdateAsync(uuid),
                    () => auth.AuthorizeObjectinformatieObjectCreateAsync(document), () => auth.AuthorizeObjectInformatieObjectListAsync(document) };
                foreach (Action check in checks)
                    if (client == "zgw-all") check(); else Assert.IsType<ForbiddenException>(Fault(check));
            }
        }
    }
}
