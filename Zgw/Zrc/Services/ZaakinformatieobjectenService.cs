/*
 * Handles the links between cases and information objects. An information object is loaded as a
 * BLOB item, its parent DOCUMENT item is read from the expiring cache, and the FOLDER-to-DOCUMENT
 * relation type from App.Item.GetRelType connects that document to case folders. Reads find the
 * case through this relation. Lists either check one given object against the case or collect
 * every object linked to it. Create stores the description on the blob and links it to the case,
 * while update writes the description on the document. ZaakinformatieobjectenMapper builds every
 * answer from blob, document and case key.
 */
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Services.Interface;
using System.Threading.Tasks;
using System;
using Dorneno.Zgw.Base.Services;
using System.Linq;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.Mappers;
using System.Collections.Generic;

namespace Dorneno.Zgw.Zrc.Services
{
    public class ZaakinformatieobjectenService : BaseApiService, IZaakinformatieobjectenService
    {
        private IZgwItemService _zgwItemSvc;

        public ZaakinformatieobjectenService(IZgwItemService itemSvc)
        {
            _zgwItemSvc = itemSvc;
        }

        public override void InitServiceFromController(Base.ServiceContext serviceContext)
        {
            base.InitServiceFromController(serviceContext);
            _zgwItemSvc.InitServiceFromController(serviceContext);
        }

        public async Task<ZaakInformatieObject> ReadAsync(Guid uuid)
        {
            // The uuid names the blob, and the document that relates it to cases is found through
            // the blob's ParentItem.
            IDornenoItemBlob dornenoItemBlob = _zgwItemSvc.GetItem(uuid, "BLOB") as IDornenoItemBlob;
            IDornenoItemDocument doc = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(dornenoItemBlob.ParentItem, App, "DOCUMENT") as IDornenoItemDocument;
            string docRelation = App.Item.GetRelType("FOLDER", "DOCUMENT");
            string[] caseItemKeys = doc.GetRelItemKeys("FOLDER", docRelation, false);
            // A document with no related folder is not linked to any case and yields not found.
            if (caseItemKeys == null || !caseItemKeys.Any())
            {
                throw new Exceptions.NotFoundException("Zaakinformatieobjecten not found . Passed informatieobjecten is not mapped with any Zaak");
            }
            // Only the first related case is used, so for a document linked to several cases the
            // response names just that one.
            string caseItemKey = caseItemKeys[0];
            return await Task.FromResult(ZaakinformatieobjectenMapper.GetZaakInformatieObject(dornenoItemBlob, doc, caseItemKey, App, zgwUriDict)).ConfigureAwait(true);
        }

        public async Task<ICollection<ZaakInformatieObject>> ListAsync(Uri zaak, Uri informatieobject)
        {
            var list = new List<ZaakInformatieObject>();
            Dictionary<IDornenoItemBlob, IDornenoItemDocument> blobsDocumentsDictionary = new Dictionary<IDornenoItemBlob, IDornenoItemDocument>();

            string informationObjectItemKey = string.Empty;
            // The case key always comes from the zaak URL, while the information object filter is
            // optional and leaves the key empty when absent.
            string caseItemKey = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], zaak, "/zaken/").ToItemKey();

            if (informatieobject != null)
            {
                informationObjectItemKey = Utility.GetUuidFromUrl(zgwUriDict["drcRootUri"], informatieobject, "/enkelvoudiginformatieobjecten/").ToItemKey();
            }

            string docRelation = App.Item.GetRelType("FOLDER", "DOCUMENT");
            if (!string.IsNullOrEmpty(informationObjectItemKey))
            {
                IDornenoItemBlob dornenoItemBlob = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(informationObjectItemKey, App, "BLOB") as IDornenoItemBlob;
                IDornenoItemDocument doc = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(dornenoItemBlob.ParentItem, App, "DOCUMENT") as IDornenoItemDocument;
                // The relation lookup is limited to folders whose PARENT_KEY equals the case key.
                // The blob is listed only when its document is linked to this case. A null or
                // empty result gives an empty list.
                string[] caseItemKeys = doc.GetRelItemKeys("FOLDER", docRelation, false, "PARENT_KEY = '" + caseItemKey + "'");
                if (caseItemKeys?.Any() == true)
                {
                    blobsDocumentsDictionary.Add(dornenoItemBlob, doc);
                }
            }
            else
            {
                IDornenoItemFolder itemFolder = _zgwItemSvc.GetItem(caseItemKey, "FOLDER") as IDornenoItemFolder;
                // Without a filter, every blob linked to the case is collected together with its
                // document, keyed by blob.
                blobsDocumentsDictionary = ServiceCommon.GetLinkedInformatieObjectInfo(itemFolder, App, true);
            }

            foreach (var item in blobsDocumentsDictionary)
            {
                // Each pair is mapped with the same case key taken from the zaak URL.
                ZaakInformatieObject zaakInformatieObject = ZaakinformatieobjectenMapper.GetZaakInformatieObject(item.Key, item.Value, caseItemKey, App, zgwUriDict);
                list.Add(zaakInformatieObject);
            }

            return await Task.FromResult(list).ConfigureAwait(true);
        }

        public async Task<ZaakInformatieObject> CreateAsync(ZaakInformatieObject body)
        {
            string caseItemKey = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], body.Zaak, "/zaken/").ToItemKey(); ;
            // The case and the information object are both resolved from their URLs: the case
            // under zrcRootUri with "/zaken/", the object under drcRootUri with
            // "/enkelvoudiginformatieobjecten/".
            Guid informatieobjectUuid = Utility.GetUuidFromUrl(zgwUriDict["drcRootUri"], body.Informatieobject, "/enkelvoudiginformatieobjecten/");
            IDornenoItemBlob dornenoItemBlob = _zgwItemSvc.GetItem(informatieobjectUuid, "BLOB") as IDornenoItemBlob;
            // The description is written through the blob's TEXT1 mapping and committed before
            // linking, so the response already carries it.
            dornenoItemBlob.SetItemFieldForFieldMap(body.Beschrijving, "TEXT1", false, true);
            dornenoItemBlob.Commit();
            // Linking returns the parent document, which the mapper needs next to the blob.
            IDornenoItemDocument doc = Dorneno.Zgw.Common.ServiceCommon.LinkZaakToInformationObject(caseItemKey, dornenoItemBlob, App, zgwUriDict);
            return await Task.FromResult(ZaakinformatieobjectenMapper.GetZaakInformatieObject(dornenoItemBlob, doc, caseItemKey, App, zgwUriDict)).ConfigureAwait(true);
        }

        public async Task<ZaakInformatieObject> UpdateAsync(ZaakInformatieObject body)
        {
            string caseItemKey = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], body.Zaak, "/zaken/").ToItemKey();
            Guid informatieobjectUuid = Utility.GetUuidFromUrl(zgwUriDict["drcRootUri"], body.Informatieobject, "/enkelvoudiginformatieobjecten/");
            IDornenoItemBlob dornenoItemBlob = _zgwItemSvc.GetItem(informatieobjectUuid, "BLOB") as IDornenoItemBlob;
            // The parent document is loaded through the item service here, not from the expiring
            // cache as in ReadAsync.
            IDornenoItemDocument dornenoItemDoc = _zgwItemSvc.GetItem(dornenoItemBlob.ParentItem, "DOCUMENT") as IDornenoItemDocument;
            // The description goes to the document's SUBJECT1 field, and the link itself is left
            // as it is. The case key only serves to build the response.
            dornenoItemDoc.ItemDataRow["SUBJECT1"] = body.Beschrijving;
            dornenoItemDoc.Commit();
            return await Task.FromResult(ZaakinformatieobjectenMapper.GetZaakInformatieObject(dornenoItemBlob, dornenoItemDoc, caseItemKey, App, zgwUriDict)).ConfigureAwait(true);
        }
    }
}
