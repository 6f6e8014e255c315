using System;
using System.Collections.Generic;
using System.Linq;
using Dorneno.DornenoApp;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Exceptions;

namespace Dorneno.Zgw.Common
{
    /// <summary>Case and document rules the services share.</summary>
    public static class ServiceCommon
    {
        /// <summary>The organisational unit with an RSIN; null when there is none.</summary>
        public static string GetOUFromRSIN(string rsin, App app) { return app.GetUnitIdFromRsin(rsin); }

        /// <summary>True when the case has no result in its mapped result field.</summary>
        public static bool IsCaseAtEmptyOrDefaultResult(IDornenoItemFolder zaakFolder)
        {
            return string.IsNullOrEmpty(zaakFolder.GetStringDornenoFieldValueFromFieldMap("resultaat", false, false));
        }

        /// <summary>True for the book configured as the exclusive document root book.</summary>
        public static bool IsExclusiveDocumentRootBook(IDornenoItemContainer book)
        {
            return book != null && string.Equals(book.ItemKey, book.Application.Config.ZtcRootExclusiveDocumentBookKey, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Relates the blob's document to the case (FOLDER-DOCUMENT) and returns the document.</summary>
        public static IDornenoItemDocument LinkZaakToInformationObject(string caseItemKey, IDornenoItemBlob blob, App app, Dictionary<string, string> uriDict)
        {
            var zaak = DornenoItem.DornenoItem.GetIDornenoItemFromKey(caseItemKey, app, DECOSITEMTYPE.FOLDER);
            if (zaak == null || !zaak.Exists)
                throw new NotFoundException($"Zaak with id '{caseItemKey}' not found.");
            var doc = (IDornenoItemDocument)DornenoItem.DornenoItem.GetIDornenoItemFromKey(blob.ParentItem, app, DECOSITEMTYPE.DOCUMENT);
            app.Item.AddRelation(app.Item.GetRelType(DECOSITEMTYPE.FOLDER, DECOSITEMTYPE.DOCUMENT), zaak.ItemKey, doc.ItemKey);
            return doc;
        }

        /// <summary>The blobs of the documents related to the case, each with its document (only each document's first blob when firstBlobOnly).</summary>
        public static Dictionary<IDornenoItemBlob, IDornenoItemDocument> GetLinkedInformatieObjectInfo(IDornenoItemFolder zaakFolder, App app, bool firstBlobOnly)
        {
            var result = new Dictionary<IDornenoItemBlob, IDornenoItemDocument>();
            foreach (string docKey in zaakFolder.GetRelItemKeys(DECOSITEMTYPE.DOCUMENT, app.Item.GetRelType(DECOSITEMTYPE.FOLDER, DECOSITEMTYPE.DOCUMENT)))
            {
                var doc = DornenoItem.DornenoItem.GetIDornenoItemFromKey(docKey, app, DECOSITEMTYPE.DOCUMENT) as IDornenoItemDocument;
                if (doc == null || !doc.Exists)
                    continue;
                var blobKeys = DornenoItem.DornenoItem.GetChildItemKeys(app, docKey, DECOSITEMTYPE.BLOB);
                foreach (string blobKey in firstBlobOnly ? blobKeys.Take(1) : blobKeys)
                    result.Add((IDornenoItemBlob)DornenoItem.DornenoItem.GetIDornenoItemFromKey(blobKey, app, DECOSITEMTYPE.BLOB), doc);
            }
            return result;
        }
    }
}
