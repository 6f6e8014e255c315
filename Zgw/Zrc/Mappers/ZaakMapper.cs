using System;
using System.Collections.Generic;
using System.Linq;
using Dorneno.DornenoApp;
using Dorneno.DornenoDoc.Ztc;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Zrc.Interfaces;

namespace Dorneno.Zgw.Zrc.Mappers
{
    /// <summary>
    /// Maps a ZAAK to and from a case folder: each field through the case type's field map
    /// (fields the map lacks are left out), the bronorganisatie as the unit in SALUTATION, the
    /// zaaktype from the case-type book the folder lives in.
    /// </summary>
    public static class ZaakMapper
    {
        /// <summary>
        /// Reads each ZAAK field from one case folder. Empty text fields become null, and enum
        /// fields that fail to parse become null.
        /// </summary>
        public static Zaak ToZaak(IDornenoItemFolder item, App app, Dictionary<string, string> uriDict)
        {
            // ItemKey must be a Guid string; otherwise new Guid throws FormatException.
            Guid uuid = new Guid(item.ItemKey);
            // Status and Resultaat are not looked up as separate items: they point at the
            // statussen and resultaten URLs under the case's own uuid whenever the mapped field
            // has text, which matches StatusMapper and ResultatenMapper, since both reuse that
            // uuid.
            return new Zaak
            {
                Url = Utility.BuildEntityUrl(uriDict["zrcRootUri"], uuid, "zaken").ToString(),
                Uuid = uuid,
                Identificatie = Text(item, "identificatie"),
                Bronorganisatie = item.GetOURSINForItem(),
                Omschrijving = Text(item, "omschrijving"),
                Toelichting = Text(item, "toelichting"),
                Zaaktype = GetZaakTypeUrl(item, app, uriDict),
                Registratiedatum = item.GetDateDornenoFieldValueFromFieldMap("registratiedatum", false, false),
                VerantwoordelijkeOrganisatie = Text(item, "verantwoordelijkeOrganisatie"),
                Startdatum = item.GetDateDornenoFieldValueFromFieldMap("startdatum", false, false),
                Einddatum = item.GetDateDornenoFieldValueFromFieldMap("einddatum", false, false),
                EinddatumGepland = item.GetDateDornenoFieldValueFromFieldMap("einddatumGepland", false, false),
                UiterlijkeEinddatumAfdoening = item.GetDateDornenoFieldValueFromFieldMap("uiterlijkeEinddatumAfdoening", false, false),
                Publicatiedatum = item.GetDateDornenoFieldValueFromFieldMap("publicatiedatum", false, false),
                Vertrouwelijkheidaanduiding = ToEnum<Vertrouwelijkheidaanduiding>(Text(item, "vertrouwelijkheidaanduiding")),
                Status = Text(item, "status") == null ? null : Utility.BuildEntityUrl(uriDict["zrcRootUri"], uuid, "statussen").ToString(),
                Resultaat = Text(item, "resultaat") == null ? null : Utility.BuildEntityUrl(uriDict["zrcRootUri"], uuid, "resultaten").ToString(),
                Archiefnominatie = ToEnum<Archiefnominatie>(Text(item, "archiefnominatie")),
                Archiefstatus = ToEnum<Archiefstatus>(Text(item, "archiefstatus")),
                Archiefactiedatum = item.GetDateDornenoFieldValueFromFieldMap("archiefactiedatum", false, false),
            };
        }

        /// <summary>Writes the ZAAK's fields; in a partial update the fields it leaves null stay as they are.</summary>
        public static void ToDornenoItem(Zaak body, IDornenoItem item, bool isPartialUpdate)
        {
            Set(item, body.Identificatie, "identificatie", isPartialUpdate);
            // Bronorganisatie has no field-map entry of its own: the RSIN is turned into a unit id
            // and written to SALUTATION. In a full update this happens even when Bronorganisatie
            // is null.
            if (body.Bronorganisatie != null || !isPartialUpdate)
                item.SetItemFieldForFieldMap(item.Application.GetUnitIdFromRsin(body.Bronorganisatie), "SALUTATION", false, true);
            Set(item, body.Omschrijving, "omschrijving", isPartialUpdate);
            Set(item, body.Toelichting, "toelichting", isPartialUpdate);
            Set(item, body.Registratiedatum, "registratiedatum", isPartialUpdate);
            Set(item, body.VerantwoordelijkeOrganisatie, "verantwoordelijkeOrganisatie", isPartialUpdate);
            Set(item, body.Startdatum, "startdatum", isPartialUpdate);
            Set(item, body.Einddatum, "einddatum", isPartialUpdate);
            Set(item, body.EinddatumGepland, "einddatumGepland", isPartialUpdate);
            Set(item, body.UiterlijkeEinddatumAfdoening, "uiterlijkeEinddatumAfdoening", isPartialUpdate);
            Set(item, body.Publicatiedatum, "publicatiedatum", isPartialUpdate);
            Set(item, body.Vertrouwelijkheidaanduiding, "vertrouwelijkheidaanduiding", isPartialUpdate);
            Set(item, body.Archiefnominatie, "archiefnominatie", isPartialUpdate);
            Set(item, body.Archiefstatus, "archiefstatus", isPartialUpdate);
            Set(item, body.Archiefactiedatum, "archiefactiedatum", isPartialUpdate);
        }

        /// <summary>The URL of the case type of the book the case lives in; null when it has none.</summary>
        public static string GetZaakTypeUrl(IDornenoItem item, App app, Dictionary<string, string> uriDict)
        {
            // A null info object or a null CaseType both give a null zaaktype URL rather than an
            // exception.
            CaseType caseType = ZtcCommon.GetZtcCaseTypeInfo(item)?.CaseType;
            // caseType.Id must be a Guid string.
            return caseType == null ? null : Utility.BuildEntityUrl(uriDict["zaaktypenUrl"], new Guid(caseType.Id), "zaaktypen").ToString();
        }

        /// <summary>One page of cases (the items the book loaded), with the links to the pages beside it.</summary>
        public static ZaakListAsyncResponse CreatePaginatedResponse(App app, int? page, IDornenoItemContainer container, Dictionary<string, string> uriDict, ZaakZoek zaakZoek, int pageSize)
        {
            // Pages count from 1, so a missing, zero or negative page is treated as page 1.
            int current = Math.Max(page ?? 1, 1);
            // Count is the size of the whole data set, not the number of items on this page.
            var response = new ZaakListAsyncResponse { Count = container.FullDataSetCount };
            // Results are only the container's loaded Items, so the container must already hold
            // the requested page; an item that is not a folder makes the cast throw.
            response.Results = container.Items.Select(i => ToZaak((IDornenoItemFolder)i, app, uriDict)).ToList();
            // Example: pageSize 20 and Count 45 give a next link on page 1 (20 < 45) and page 2
            // (40 < 45), and none on page 3 (60 is not below 45).
            if (current * pageSize < response.Count)
                response.Next = PageUrl(uriDict, zaakZoek, current + 1);
            // Previous is not checked against Count, so a page past the end still links back one
            // page.
            if (current > 1)
                response.Previous = PageUrl(uriDict, zaakZoek, current - 1);
            return response;
        }

        /// <summary>
        /// Builds zrcRootUri plus "/zaken" with the trailing slash trimmed first, then adds each
        /// non-empty ZaakZoek filter and finally page. For example, Startdatum__gte=x on page 3
        /// adds startdatum__gte=x and then page=3.
        /// </summary>
        private static string PageUrl(Dictionary<string, string> uriDict, ZaakZoek zaakZoek, int page)
        {
            string url = uriDict["zrcRootUri"].TrimEnd('/') + "/zaken";
            // Reflection takes every public property, so a new ZaakZoek property is copied without
            // further changes; the string casts require every property to stay a string.
            foreach (var p in typeof(ZaakZoek).GetProperties().Where(p => !string.IsNullOrEmpty((string)p.GetValue(zaakZoek))))
                url = Utility.AddQueryParams(url, char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1), (string)p.GetValue(zaakZoek));
            return Utility.AddQueryParams(url, "page", page.ToString());
        }

        /// <summary>A property of the case type on the case; its value is the field mapped to the property's VersionId.</summary>
        public static ZaakEigenschap ToZaakEigenschap(IDornenoItemFolder item, CaseTypeProperty property, Dictionary<string, string> uriDict)
        {
            // The eigenschap's Uuid and URL segment are the property's VersionId, so VersionId
            // must be a Guid string.
            Guid zaakUuid = new Guid(item.ItemKey);
            // The field map is looked up by VersionId here. When no field name comes back, Waarde
            // is null and the data row is not read.
            string field = item.GetDornenoFieldFromFieldMap(property.VersionId);
            return new ZaakEigenschap
            {
                Url = Utility.BuildEntityUrl(uriDict["zrcRootUri"], zaakUuid, "zaken", "zaakeigenschappen/" + property.VersionId).ToString(),
                Uuid = new Guid(property.VersionId),
                Zaak = Utility.BuildEntityUrl(uriDict["zrcRootUri"], zaakUuid, "zaken"),
                Eigenschap = Utility.BuildEntityUrl(uriDict["zaaktypenUrl"], new Guid(property.PropertyId), "eigenschappen").ToString(),
                Naam = property.Name,
                Waarde = string.IsNullOrEmpty(field) ? null : item.ItemDataRow[field].ConvertNullAndTrim(),
            };
        }

        public static List<ZaakEigenschap> ToListZaakEigenschap(IDornenoItemFolder item, CaseTypeProperty[] properties, Dictionary<string, string> uriDict)
        {
            // A null properties array gives an empty list.
            return (properties ?? new CaseTypeProperty[0]).Select(p => ToZaakEigenschap(item, p, uriDict)).ToList();
        }

        public static List<ZaakBesluit> ToZaakBesluitList(IDornenoItemFolder zaakFolder, string[] relKeys, Dictionary<string, string> uriDict)
        {
            // A null relKeys array gives an empty list.
            return (relKeys ?? new string[0]).Select(k => ToZaakBesluit(zaakFolder, k, uriDict)).ToList();
        }

        /// <summary>A decision relation given as RELKEY:ITEMKEY; the decision item's key is its uuid.</summary>
        public static ZaakBesluit ToZaakBesluit(IDornenoItemFolder zaakFolder, string relKey, Dictionary<string, string> uriDict)
        {
            // Everything after the first colon is the decision's uuid. With no colon, IndexOf
            // gives -1 and the whole key is parsed.
            Guid besluitUuid = new Guid(relKey.Substring(relKey.IndexOf(':') + 1));
            return new ZaakBesluit
            {
                Url = Utility.BuildEntityUrl(uriDict["zrcRootUri"], new Guid(zaakFolder.ItemKey), "zaken", "besluiten/" + besluitUuid).ToString(),
                Uuid = besluitUuid,
                Besluit = Utility.BuildEntityUrl(uriDict["zrcRootUri"], besluitUuid, "besluiten").ToString(),
            };
        }

        /// <summary>
        /// Turns an empty value into null, so ToZaak's null checks on status and resultaat treat an
        /// empty field as absent.
        /// </summary>
        private static string Text(IDornenoItem item, string zgwName)
        {
            string value = item.GetStringDornenoFieldValueFromFieldMap(zgwName, false, false);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// Parses case-insensitively, and null, empty or unknown text gives null. Enum.TryParse
        /// also accepts numeric text, so "1" gives vernietigen for Archiefnominatie.
        /// </summary>
        private static T? ToEnum<T>(string value) where T : struct
        {
            T result;
            return Enum.TryParse(value, true, out result) ? result : (T?)null;
        }

        /// <summary>
        /// Each field except Bronorganisatie goes through here with the same fixed trailing flags,
        /// passing isPartialUpdate on.
        /// </summary>
        private static void Set(IDornenoItem item, object value, string zgwName, bool isPartialUpdate)
        {
            item.SetItemFieldForFieldMap(value, zgwName, isPartialUpdate, false, false);
        }
    }
}
