/*
 * Tests the rules behind the API: how list filters on one field combine, how case URLs become
 * uuids, which clients may read or change a case, and how the exception filter turns exceptions
 * into status codes. Most tests go through the shared ZgwFixture, and the Ids helper reduces each
 * list to its identificaties. FilterConditionsJoinPerField and ExceptionsMapToStatusWithMessage
 * call the components directly, with no HTTP involved.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.Services;
using Newtonsoft.Json.Linq;
using Xunit;
using ExceptionFilter = Dorneno.Zgw.Zrc.ActionFilters.ExceptionFilterAttribute;

namespace Dorneno.Tests
{
    [Collection("Zgw")]
    public class ZgwRuleTests
    {
        private readonly ZgwFixture f;
        public ZgwRuleTests(ZgwFixture fixture) { f = fixture; }

        private string[] Ids(string query, string client = "zgw-all")
        {
            // Asserts 200 before reading results, so a rejected query fails here instead of
            // failing on a missing results field.
            var response = f.Send(HttpMethod.Get, "/zaken?" + query, client: client);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return ZgwFixture.Json(response)["results"].Select(z => (string)z["identificatie"]).ToArray();
        }

        [Fact]
        public void FilterConditionsJoinPerField()
        {
            IDornenoItem book = DornenoItem.DornenoItem.GetItemFromType("CONTAINER");
            // Two conditions on TEXT3 are merged into one entry joined by OR, and the two DATE1
            // conditions are merged with AND. Dates are rewritten as dd-MM-yyyy.
            book.AddFilterFieldAndValue(null, ZrcFilterExtension.BinaryOperator.AND, "=", "TEXT3", "vernietigen");
            book.AddFilterFieldAndValue(null, ZrcFilterExtension.BinaryOperator.OR, "=", "TEXT3", "blijvendbewaren");
            book.AddDateFilter(null, "DATE1", "2020-01-02", ">=");
            book.AddDateFilter(null, "DATE1", "2020-12-31", "<=");
            // A value that cannot be read as a date adds nothing, so DATE2 does not appear in
            // FilterFields.
            book.AddDateFilter(null, "DATE2", "no date", "=");
            Assert.Equal(new[] { "TEXT3", "DATE1" }, book.Filter.FilterFields);
            Assert.Equal(new[] { "vernietigen OR blijvendbewaren", ">= 02-01-2020 AND <= 31-12-2020" }, book.Filter.FilterValues);
        }

        [Fact]
        public void ListFiltersTakeTheirPrecedence()
        {
            f.Create("R-A", startdatum: "2022-01-10", archiefnominatie: "vernietigen");
            f.Create("R-B", startdatum: "2022-06-01", archiefnominatie: "blijvend_bewaren");
            // Exact startdatum wins over __gt: the __gt condition alone would exclude R-A (01-10),
            // yet R-A is returned.
            Assert.Equal(new[] { "R-A" }, Ids("startdatum=2022-01-10&startdatum__gt=2022-03-01"));
            // __gte wins over __gt for the same field, so R-B, which starts exactly on 06-01, is
            // kept.
            Assert.Equal(new[] { "R-B" }, Ids("startdatum__lt=2023-01-01&startdatum__gte=2022-06-01&startdatum__gt=2022-06-01"));
            // Exact archiefnominatie wins over __in: only the vernietigen case, R-A, is returned.
            Assert.Equal(new[] { "R-A" }, Ids("startdatum__lt=2023-01-01&startdatum__gte=2022-01-01&archiefnominatie=vernietigen&archiefnominatie__in=blijvend_bewaren"));
            Assert.Equal(new[] { "R-B" }, Ids("startdatum__lt=2023-01-01&startdatum__gte=2022-01-01&archiefnominatie=blijvend_bewaren"));
            // An unknown value inside __in is ignored, and the other two values still match.
            Assert.Equal(new[] { "R-A", "R-B" }, Ids("startdatum__lt=2023-01-01&startdatum__gte=2022-01-01&archiefnominatie__in=vernietigen,nonsense,blijvend_bewaren&ordering=startdatum"));
            // This bronorganisatie value is rejected with 400 rather than giving an empty list.
            Assert.Equal(HttpStatusCode.BadRequest, f.Send(HttpMethod.Get, "/zaken?bronorganisatie=123456782").StatusCode);
        }

        [Fact]
        public void GetUuidFromUrlNeedsTheRootAndTheSegment()
        {
            Guid uuid = Guid.NewGuid();
            // The uuid is read from the segment after "/zaken/", even when more path follows it.
            Assert.Equal(uuid, Utility.GetUuidFromUrl(ZgwFixture.Root, new Uri(ZgwFixture.Root + "/zaken/" + uuid + "/besluiten"), "/zaken/"));
            // A segment that is not a uuid, or a URL under another resource, gives Guid.Empty.
            Assert.Equal(Guid.Empty, Utility.GetUuidFromUrl(ZgwFixture.Root, new Uri(ZgwFixture.Root + "/zaken/not-a-uuid"), "/zaken/"));
            Assert.Equal(Guid.Empty, Utility.GetUuidFromUrl(ZgwFixture.Root, new Uri(ZgwFixture.Root + "/statussen/" + uuid), "/zaken/"));
            // A URL outside the given root throws BadRequestException instead of returning Empty.
            Assert.Throws<BadRequestException>(() => Utility.GetUuidFromUrl(ZgwFixture.Root, new Uri("http://elsewhere/zrcapi/v1/zaken/" + uuid), "/zaken/"));
        }

        [Fact]
        public void AuthorizeChecksClaimsConfidentialityAndProcessedCases()
        {
            // Creates a case at the given confidentiality level and reads it as client zgw-lezen.
            // Only openbaar and zaakvertrouwelijk are readable.
            Func<string, HttpStatusCode> readAsLezen = level => f.Send(HttpMethod.Get, (string)f.Create("A-" + level, vertrouwelijkheid: level)["url"], client: "zgw-lezen").StatusCode;
            Assert.Equal(HttpStatusCode.OK, readAsLezen("openbaar"));
            Assert.Equal(HttpStatusCode.OK, readAsLezen("zaakvertrouwelijk"));
            Assert.Equal(HttpStatusCode.Forbidden, readAsLezen("vertrouwelijk"));
            Assert.Equal(HttpStatusCode.Forbidden, readAsLezen("zeer_geheim"));

            JObject zaak = f.Create("A-processed");
            string url = (string)zaak["url"];
            var patch = new { identificatie = "A-processed", zaaktype = ZgwFixture.ZaakType1, toelichting = "x" };
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(HttpMethod.Delete, url, client: "zgw-lezen").StatusCode);
            Assert.Equal(HttpStatusCode.OK, f.Send(new HttpMethod("PATCH"), url, patch, "zgw-bijwerken").StatusCode);
            // Marks the case processed straight in the database, behind the API.
            var item = DornenoItem.DornenoItem.GetIDornenoItemFromKey(((Guid)zaak["uuid"]).ToItemKey(), f.NewApp(), "FOLDER");
            item.ItemDataRow["PROCESSED"] = "1";
            item.Commit();
            // Once the case is processed, zgw-bijwerken's PATCH is refused, while zgw-all's same
            // PATCH still succeeds.
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(new HttpMethod("PATCH"), url, patch, "zgw-bijwerken").StatusCode);
            Assert.Equal(HttpStatusCode.OK, f.Send(new HttpMethod("PATCH"), url, patch, "zgw-all").StatusCode);
        }

        [Fact]
        public void AuthorizedCaseTypeListNeedsAReadableType()
        {
            f.Create("L-2", ZgwFixture.ZaakType2, "2021-01-01");
            // zgw-laag may read type 2 only at openbaar, yet an unfiltered list is refused
            // outright with 403.
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(HttpMethod.Get, "/zaken", client: "zgw-laag").StatusCode);
            // zgw-lezen gets an empty list rather than 403: the type 2 case is simply left out.
            Assert.Empty(Ids("startdatum=2021-01-01", "zgw-lezen"));
            Assert.Equal(new[] { "L-2" }, Ids("startdatum=2021-01-01"));
            // Filtering explicitly on a case type the client cannot read gives 403.
            Assert.Equal(HttpStatusCode.Forbidden, f.Send(HttpMethod.Get, "/zaken?zaaktype=" + ZgwFixture.ZaakType2, client: "zgw-lezen").StatusCode);
        }

        [Theory]
        [InlineData(typeof(BadRequestException), HttpStatusCode.BadRequest)]
        [InlineData(typeof(NotFoundException), HttpStatusCode.NotFound)]
        [InlineData(typeof(ForbiddenException), HttpStatusCode.Forbidden)]
        [InlineData(typeof(MappingNotFoundException), HttpStatusCode.InternalServerError)]
        [InlineData(typeof(InvalidOperationException), HttpStatusCode.InternalServerError)]
        public async System.Threading.Tasks.Task ExceptionsMapToStatusWithMessage(Type exceptionType, HttpStatusCode status)
        {
            // Each listed exception type is built through a constructor taking one string, which
            // becomes its Message.
            var exception = (Exception)Activator.CreateInstance(exceptionType, "status");
            var request = new HttpRequestMessage();
            request.SetConfiguration(new HttpConfiguration());
            var context = new HttpActionExecutedContext(new HttpActionContext { ControllerContext = new HttpControllerContext { Request = request } }, exception);
            // Calls the filter directly. The response must carry the mapped status and the
            // exception message in "detail". Types not mapped to a specific status, such as
            // InvalidOperationException, give 500.
            new ExceptionFilter().OnException(context);
            Assert.Equal(status, context.Response.StatusCode);
            Assert.Equal(exception.Message, (string)JObject.Parse(await context.Response.Content.ReadAsStringAsync())["detail"]);
        }
    }
}
