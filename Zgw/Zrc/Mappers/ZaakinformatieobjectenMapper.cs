/*
 * Builds a case-document link from a document blob and its document. The link and the DRC
 * informatieobject share the blob's uuid, and the ZAAK URL comes from the case's item key, which
 * must be a Guid string.
 */
using System;
using System.Collections.Generic;
using Dorneno.DornenoApp;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Zrc.Interfaces;

namespace Dorneno.Zgw.Zrc.Mappers
{
    /// <summary>A case-document link has the blob's uuid; its description is the document's SUBJECT1, else the blob's TEXT1.</summary>
    public static class ZaakinformatieobjectenMapper
    {
        public static ZaakInformatieObject GetZaakInformatieObject(IDornenoItemBlob blob, IDornenoItemDocument doc, string caseItemKey, App app, Dictionary<string, string> uriDict)
        {
            // The blob key is the uuid of both the zaakinformatieobject and the
            // enkelvoudiginformatieobject, so both URLs end with the same Guid.
            Guid uuid = new Guid(blob.ItemKey);
            // Example: when the document's SUBJECT1 is empty, Beschrijving falls back to the
            // blob's TEXT1, while Titel is taken from the document's TEXT1 in every case.
            string description = doc.GetStringDornenoFieldValueFromFieldMap("SUBJECT1", true);
            return new ZaakInformatieObject
            {
                Url = Utility.BuildEntityUrl(uriDict["zrcRootUri"], uuid, "zaakinformatieobjecten").ToString(),
                Uuid = uuid,
                Informatieobject = Utility.BuildEntityUrl(uriDict["drcRootUri"], uuid, "enkelvoudiginformatieobjecten"),
                Zaak = Utility.BuildEntityUrl(uriDict["zrcRootUri"], new Guid(caseItemKey), "zaken"),
                Titel = doc.GetStringDornenoFieldValueFromFieldMap("TEXT1", true),
                Beschrijving = string.IsNullOrEmpty(description) ? blob.GetStringDornenoFieldValueFromFieldMap("TEXT1", true) : description,
                Registratiedatum = blob.GetDateDornenoFieldValueFromFieldMap("ITEM_CREATED", true),
            };
        }
    }
}
