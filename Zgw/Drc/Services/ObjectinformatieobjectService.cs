/*
 * Serves objectinformatieobject links as a relation between a BLOB item, its parent DOCUMENT item
 * and a FOLDER item, which stands for a zaak. Lookups go through the injected item service, which
 * receives the same service context as the base. Read and list go from a blob to its document and
 * take the document's FOLDER relations of the FOLDER-DOCUMENT relation type. Create parses the
 * zaak and blob uuids from their addresses and hands the linking to ServiceCommon. Every result is
 * built by the mapper with the zgwUriDict addresses.
 */
using Dorneno.Zgw.Base;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Drc.Interfaces;
using Dorneno.Zgw.Drc.Services.Interfaces;
using Dorneno.Zgw.Drc.Mappers;
using Dorneno.Zgw.Exceptions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.DornenoDoc;

namespace Dorneno.Zgw.Drc.Services
{
  public class ObjectinformatieobjectService : BaseApiService, IObjectinformatieobjectService
  {
    /// <summary>
    /// Handles every item lookup here except the ones that go through the expiring cache.
    /// </summary>
    private IZgwItemService _zgwItemSvc;

    public ObjectinformatieobjectService(IZgwItemService itemSvc)
    {
      _zgwItemSvc = itemSvc;
    }

    /// <summary>
    /// Passes the same context on to the item service, which every method in this class relies on.
    /// </summary>
    public override void InitServiceFromController(ServiceContext serviceContext)
    {
      base.InitServiceFromController(serviceContext);
      _zgwItemSvc.InitServiceFromController(serviceContext);
    }



    /// <summary>
    /// Read the link between an object and an informatieobject.
    /// </summary>
    /// <param name="uuid">BLOB document internid</param>
    /// <returns>ObjectInformatieObject</returns>
    public async Task<ObjectInformatieObject> ReadAsync(Guid uuid)
    {
      // The uuid names a BLOB item. Its parent key is then resolved as a DOCUMENT through the
      // expiring cache instead of the item service.
      IDornenoItemBlob blobItem = _zgwItemSvc.GetItem(uuid, "BLOB") as IDornenoItemBlob;
      IDornenoItemDocument documentItem = Dorneno.DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(blobItem.ParentItem, App, "DOCUMENT") as IDornenoItemDocument;
      var relationType = App.Item.GetRelType("FOLDER", "DOCUMENT");
      var relations = documentItem.GetRelItemKeys("FOLDER", relationType);

      // A document with no FOLDER relation of this type has no link, so the read fails as not
      // found.
      if (relations == null || !relations.Any()) throw new NotFoundException("ObjectInformatieObject not found.");

      // When the document has several related folders, only the first one is reported.
      var objectKey = relations.FirstOrDefault();

      // The true argument is the zaak flag, the same one ListAsync passes as isZaak. The result is
      // already computed, so Task.FromResult only wraps it.
      return await Task.FromResult(ObjectinformatieobjectMapper.GetObjectinformatieobject(blobItem, objectKey, true, App, zgwUriDict)).ConfigureAwait(true);
    }


    /// <summary>
    /// No check on pagination.
    /// No support for cjson queries.
    /// </summary>
    /// <param name="object"></param>
    /// <param name="informatieobject"></param>
    /// <returns></returns>
    public async Task<ICollection<ObjectInformatieObject>> ListAsync(Uri @object, Uri informatieobject)
    {
      List<ObjectInformatieObject> objectinformatieobjects = new List<ObjectInformatieObject>();
      IDornenoItem objectItem = null;
      string relationType = string.Empty;
      string objectkey = string.Empty;

      if (@object != null)
      {
        // The uuid is the text after the last slash of the object address, whatever its root, and
        // is then turned into an item key.
        objectkey = Utility.ToItemKey(GetObjectUuidFromUrl(@object));
      }

      // With the object address alone, the links of that zaak are listed: the first blob of each
      // related document.
      if (informatieobject == null && @object != null)
      {
        // The key is looked up with no item type. Only a FOLDER yields links, and any other item
        // gives an empty list.
        objectItem = _zgwItemSvc.GetItem(objectkey, string.Empty);
        if (string.Compare(objectItem.ItemType, "FOLDER") == 0)
          foreach (IDornenoItemBlob linkedBlob in ServiceCommon.GetLinkedInformatieObjectInfo((IDornenoItemFolder)objectItem, App, true).Keys)
            objectinformatieobjects.Add(ObjectinformatieobjectMapper.GetObjectinformatieobject(linkedBlob, objectkey, true, App, zgwUriDict));
        return await Task.FromResult(objectinformatieobjects).ConfigureAwait(true);
      }

      // Otherwise the informatieobject address is required; its uuid is parsed relative to the
      // drcRootUri entry.
      var informationobjectUuid = Utility.GetUuidFromUrl(this.zgwUriDict["drcRootUri"], informatieobject, "/enkelvoudiginformatieobjecten/");
      IDornenoItemBlob blobItem = _zgwItemSvc.GetItem(informationobjectUuid, "BLOB") as IDornenoItemBlob;

      // An object filter, if one is given, is resolved so it can be compared with the document's
      // first relation.
      if (!string.IsNullOrEmpty(objectkey))
      {
        objectItem = _zgwItemSvc.GetItem(objectkey, string.Empty);
      }

      // The blob's parent is read as the DOCUMENT that holds the folder relations.
      IDornenoItemDocument documentItem = _zgwItemSvc.GetItem(blobItem.ParentItem, "DOCUMENT") as IDornenoItemDocument;

      relationType = App.Item.GetRelType("FOLDER", "DOCUMENT");
      var relations = documentItem.GetRelItemKeys("FOLDER", relationType);

      if (relations != null && relations.Any())
      {
        // A link is returned only when there is no filter or the filter key equals the first
        // related key. For example, with relations ["A","B"] and object B, the list comes back
        // empty.
        if (objectItem == null || string.Compare(objectItem.ItemKey, relations[0]) == 0)
        {
          if (objectItem == null)
          {
            // With no filter, the first related item is fetched from the expiring cache so its
            // type can be checked.
            objectItem = Dorneno.DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(relations[0], App);
          }

          // Only a FOLDER is flagged as a zaak for the mapper. Any other item type is mapped with
          // the flag off.
          bool isZaak = string.Compare(objectItem.ItemType, "FOLDER") == 0;
          objectinformatieobjects.Add(ObjectinformatieobjectMapper.GetObjectinformatieobject(blobItem, relations[0], isZaak, App, zgwUriDict));
        }
      }

      return await Task.FromResult(objectinformatieobjects).ConfigureAwait(true);
    }

    /// <summary>
    /// Create a link between a zaak and an informatieobject.
    /// </summary>
    /// <param name="body"></param>
    /// <returns></returns>
    public async Task<ObjectInformatieObject> CreateAsync(ObjectInformatieObject body)
    {
      // Besluit links are refused before any address is parsed. Every other object type is handled
      // as a zaak.
      if (body.ObjectType == ObjectInformatieObjectObjectType.besluit)
      {
        throw new NotImplementedException("Not implemented for Besluit object type");
      }

      // The object address is parsed relative to zrcRootUri under /zaken/, and the
      // informatieobject relative to drcRootUri under /enkelvoudiginformatieobjecten/.
      string objectkey = Utility.ToItemKey(Utility.GetUuidFromUrl(this.zgwUriDict["zrcRootUri"], body.Object, "/zaken/"));
      Guid blobUuid = Utility.GetUuidFromUrl(this.zgwUriDict["drcRootUri"], body.Informatieobject, "/enkelvoudiginformatieobjecten/");
      IDornenoItemBlob blobItem = _zgwItemSvc.GetItem(blobUuid, "BLOB") as IDornenoItemBlob;
      ServiceCommon.LinkZaakToInformationObject(objectkey, blobItem, App, zgwUriDict);

      // The response is mapped from the same blob and zaak key, with the zaak flag set.
      return await Task.FromResult(ObjectinformatieobjectMapper.GetObjectinformatieobject(blobItem, objectkey, true, App, zgwUriDict)).ConfigureAwait(true);
    }

    /// <summary>
    /// Takes the text after the last slash of the converted address. A trailing slash leaves an
    /// empty segment, which the Guid constructor rejects with a FormatException.
    /// </summary>
    private static Guid GetObjectUuidFromUrl(Uri @object)
    {
      return new System.Guid(DornenoGlobal.ConvertNullAndTrim(@object).Split('/').Last());
    }
  }
}
