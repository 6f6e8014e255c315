/*
 * Looks up platform items by key or uuid and answers case-type and document-type questions from
 * the ZTC info of the books under the root case-type book. Each case-type or document-type lookup
 * walks CaseTypeBooks again and reads the ZTC info of every book, so nothing is cached between
 * calls. URLs are built from the zaaktypenUrl entry. The Task-returning methods do their work
 * synchronously and return completed tasks. App is only set once InitServiceFromController has
 * run, so that call must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dorneno.DornenoApp;
using Dorneno.DornenoDoc.Ztc;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Exceptions;
using Newtonsoft.Json.Linq;

namespace Dorneno.Zgw.Common
{
    /// <summary>
    /// Items by uuid and type; case types and document types are read from the ZTC info of the
    /// case-type books under the root case-type book (setting ROOTCASETYPEKEY).
    /// </summary>
    public class ZgwItemService : BaseApiService, IZgwItemService
    {
        /// <summary>
        /// The uuid becomes upper-case Guid text, which is the form the platform uses for item
        /// keys.
        /// </summary>
        public IDornenoItem GetItem(Guid uuid, string itemType) { return GetItem(uuid.ToItemKey(), itemType); }

        public IDornenoItem GetItem(string itemKey, string itemType)
        {
            IDornenoItem item = DornenoItem.DornenoItem.GetIDornenoItemFromKey(itemKey, App, itemType);
            // The message names the item type in lower case, or "item" when no type was given.
            if (item == null || !item.Exists)
                throw new NotFoundException($"No {(string.IsNullOrEmpty(itemType) ? "item" : itemType.ToLowerInvariant())} found with id '{itemKey}'.");
            return item;
        }

        public IDornenoItemFolder GetCase(Guid uuid) { return (IDornenoItemFolder)GetItem(uuid, DECOSITEMTYPE.FOLDER); }

        public IDornenoItemDocument GetCaseDocument(Guid uuid)
        {
            // A document uuid is the key of a blob, not of the document itself; the document is
            // found as the blob's parent item.
            var blob = DornenoItem.DornenoItem.GetIDornenoItemFromKey(uuid.ToItemKey(), App, DECOSITEMTYPE.BLOB);
            if (blob == null || !blob.Exists)
                return null;
            // The as cast gives null when the parent is not a document, so a caller must check for
            // null as well as for a missing blob.
            return DornenoItem.DornenoItem.GetIDornenoItemFromKey(blob.ParentItem, App, DECOSITEMTYPE.DOCUMENT) as IDornenoItemDocument;
        }

        public Task<ZaakType> GetCaseType(Uri zaakTypeUrl)
        {
            var book = FindCaseTypeBook(zaakTypeUrl);
            if (book == null)
                return Task.FromResult<ZaakType>(null);
            // The returned Url is rebuilt from the book's own case-type Id, and
            // Vertrouwelijkheidaanduiding comes from its confidentiality text through ParseLevel.
            CaseType caseType = ZtcCommon.ReadZtcInfo(book).CaseType;
            return Task.FromResult(new ZaakType
            {
                Url = Utility.BuildEntityUrl(zgwUriDict["zaaktypenUrl"], new Guid(caseType.Id), "zaaktypen"),
                Omschrijving = caseType.Description,
                Vertrouwelijkheidaanduiding = ParseLevel(caseType.Confidentiality),
            });
        }

        public string GetCaseTypeContainerKey(Uri zaakTypeUrl) { return FindCaseTypeBook(zaakTypeUrl)?.ItemKey; }

        public Task<InformatieObjectType> GetInformatieObjectType(Uri informatieobjecttypeUrl)
        {
            Guid uuid = Utility.GetUuidFromUrl(zgwUriDict["zaaktypenUrl"], informatieobjecttypeUrl, "/informatieobjecttypen/");
            // Flattens the document types of all case-type books; the first whose DocumentId
            // equals the uuid's lower-case text, ignoring case, wins. A book without document
            // types contributes an empty list.
            var document = CaseTypeBooks().SelectMany(b => ZtcCommon.ReadZtcInfo(b).CaseType.CaseTypeDocuments?.CaseTypeDocument ?? new List<CaseTypeDocument>())
                .FirstOrDefault(d => string.Equals(d.CaseTypeDocumentData?.DocumentId, uuid.ToString(), StringComparison.OrdinalIgnoreCase));
            if (document == null)
                return Task.FromResult<InformatieObjectType>(null);
            return Task.FromResult(new InformatieObjectType
            {
                Url = Utility.BuildEntityUrl(zgwUriDict["zaaktypenUrl"], uuid, "informatieobjecttypen"),
                Omschrijving = document.CaseTypeDocumentData.Description,
                Vertrouwelijkheidaanduiding = ParseLevel(document.CaseTypeDocumentData.Confidentiality),
            });
        }

        /// <summary>
        /// A document of the exclusive root book has its type in its JSON memo; another document's
        /// type is the document type of its case type whose description is its book's title (TEXT1).
        /// </summary>
        public string GetInformatieobjectTypeUrl(IDornenoItemDocument document, App app, Dictionary<string, string> uriDict)
        {
            IDornenoItemContainer book = document?.Container;
            if (book == null)
                return null;
            // The type URL is read from the memo's JSON key informatieobjecttype, matched ignoring
            // case; an empty memo gives null.
            if (ServiceCommon.IsExclusiveDocumentRootBook(book))
                return string.IsNullOrEmpty(document.Memo) ? null : (string)JObject.Parse(document.Memo).GetValue("informatieobjecttype", StringComparison.OrdinalIgnoreCase);
            string title = book.GetStringDornenoFieldValueFromFieldMap("TEXT1", true);
            // TEXT1 is read by its own field name, not through the map. It is matched against the
            // descriptions of the document types of the case type held by the book's exclusive
            // parent folder book.
            var data = ZtcCommon.GetZtcCaseTypeInfo(book.ExclusiveParentFolderBook.MetaDataItem)?.CaseType?.CaseTypeDocuments?.CaseTypeDocument?
                .Select(d => d.CaseTypeDocumentData).FirstOrDefault(d => string.Equals(d.Description, title, StringComparison.OrdinalIgnoreCase));
            // Uses the uriDict passed in, not the service's own dictionary.
            return data == null ? null : Utility.BuildEntityUrl(uriDict["zaaktypenUrl"], new Guid(data.DocumentId), "informatieobjecttypen").ToString();
        }

        private IDornenoItem FindCaseTypeBook(Uri zaakTypeUrl)
        {
            // A URL outside zaaktypenUrl throws BadRequestException, while a URL without a uuid
            // gives Guid.Empty.
            Guid uuid = Utility.GetUuidFromUrl(zgwUriDict["zaaktypenUrl"], zaakTypeUrl, "/zaaktypen/");
            return CaseTypeBooks().FirstOrDefault(b => string.Equals(ZtcCommon.ReadZtcInfo(b).CaseType.Id, uuid.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The books under the root case-type book that hold case-type info.</summary>
        private IEnumerable<IDornenoItem> CaseTypeBooks()
        {
            var root = DornenoItem.DornenoItem.GetIDornenoItemFromKey(App.Config.GetGlobalVar("ROOTCASETYPEKEY"), App, DECOSITEMTYPE.CONTAINER) as IDornenoItemContainer;
            if (root == null || !root.Exists)
                return new IDornenoItem[0];
            root.SetItemFromParent(DECOSITEMTYPE.CONTAINER, 0, 0);
            // ToList runs ReadZtcInfo once per child book here, and callers read the info again
            // for each book they test.
            return root.Items.Where(b => ZtcCommon.ReadZtcInfo(b) != null).ToList();
        }

        private static Vertrouwelijkheidaanduiding ParseLevel(string level)
        {
            Vertrouwelijkheidaanduiding result;
            // Spaces become underscores and case is ignored, so "Beperkt openbaar" parses as
            // beperkt_openbaar; empty or unknown text falls back to zeer_geheim.
            return Enum.TryParse((level ?? string.Empty).Trim().Replace(' ', '_'), true, out result) ? result : Vertrouwelijkheidaanduiding.zeer_geheim;
        }
    }
}
