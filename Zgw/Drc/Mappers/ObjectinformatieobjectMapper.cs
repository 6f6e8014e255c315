/*
 * Builds the read model that links one blob to the case or decision it belongs to, as three URLs
 * built from the configured root URIs.
 */
using System;
using System.Collections.Generic;
using Dorneno.DornenoApp;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Drc.Interfaces;

namespace Dorneno.Zgw.Drc.Mappers
{
    public static class ObjectinformatieobjectMapper
    {
        /// <summary>
        /// The blob's Guid is used both for this link's own URL and for the information-object URL.
        /// uriDict must hold "drcRootUri" and "zrcRootUri", and ObjectType always matches the
        /// collection chosen for Object.
        /// </summary>
        public static ObjectInformatieObject GetObjectinformatieobject(this IDornenoItemBlob dornenoItemBlob, string dornenoObjectKey, bool isFolder, App app, Dictionary<string, string> uriDict)
        {
            ObjectInformatieObject response = new ObjectInformatieObject();
            Guid objectInformatieObjectGuid = new Guid(dornenoItemBlob.ItemKey);
            response.Url = Utility.BuildEntityUrl(uriDict["drcRootUri"], objectInformatieObjectGuid, "objectinformatieobjecten");
            // Folders map to cases under "zaken". Anything else maps to a decision under the
            // "besluiten" collection. Both keys must parse as Guids.
            response.Object = Utility.BuildEntityUrl(uriDict["zrcRootUri"], new Guid(dornenoObjectKey), isFolder ? "zaken" : "besluiten");
            response.ObjectType = isFolder ? ObjectInformatieObjectObjectType.zaak : ObjectInformatieObjectObjectType.besluit;
            response.Informatieobject = Utility.BuildEntityUrl(uriDict["drcRootUri"], objectInformatieObjectGuid, "enkelvoudiginformatieobjecten");
            return response;
        }
    }
}
