/*
 * Maps Dorneno blob items, together with their parent document and container, to and from the DRC
 * information-object models. The read path starts at a blob and looks up its parent document, and
 * then that document's container, through the expiring item cache. It fills the object either from
 * JSON kept in the document's Memo or from field maps and case-type metadata. It then overwrites
 * the object with blob-level data such as URLs, file version details, integrity, signing and lock
 * state. The write methods push incoming values back onto the blob or document through field maps,
 * and ToEnkelvoudigInformatieObjectWithLockData reuses the read path to build its lock-data
 * response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dorneno.DornenoApp;
using Dorneno.DornenoDoc;
using Dorneno.DornenoDoc.Ztc;
using Dorneno.DornenoItem;
using Dorneno.SigningService.Client;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Drc.Interfaces;
using Newtonsoft.Json;
using System.IO;
using System.Xml;
using Dorneno.DornenoApp.Item;
using Dorneno.Zgw.Exceptions;
using System.Net.Mime;
using System.Linq;

namespace Dorneno.Zgw.Drc.Mappers
{
    public static class EnkelvoudigInformatieMapper
    {
        /// <summary>
        /// Keys passed to the field-map getters and setters below; the same Titel key reads the
        /// container's document type and the blob's description.
        /// </summary>
        public const string Creatiedatum = "ITEM_CREATED";
        public const string Titel = "TEXT1";
        public const string Vertrouwelijkheidaanduiding = "TEXT4";
        public const string Auteur = "ITEM_CREATED_BY";
        public const string Beschrijving = "beschrijving";
        public const string Ontvangstdatum = "ontvangstdatum";
        public const string Verzenddatum = "verzenddatum";
        /// <summary>
        /// Path segment added after the entity URL to form the content download link in both Inhoud
        /// builders.
        /// </summary>
        public const string Download = "download";
        /// <summary>
        /// Status name under which a blob's checkout is recorded;
        /// IsEnkelvoudigInformatieObjectLocked reads it back per blob key.
        /// </summary>
        public const string ENKELVOUDIGINFORMATIEOBJECTCHECKOUT = "ENKELVOUDIGINFORMATIEOBJECTCHECKOUT";
        /// <summary>
        /// Builds the read model for one blob. versie selects an exact file version, and
        /// registratieOp, used only when versie is null, selects the version whose modification
        /// date is closest. uriDict must hold "drcRootUri", and also "zaaktypenUrl" whenever the
        /// object is built from fields rather than from the Memo JSON. Throws BadRequestException
        /// when versie names a version that has no row.
        /// </summary>
        public static EnkelvoudigInformatieObject ToEnkelvoudigInformatieObject(this IDornenoItemBlob blobItem, App app, int? versie, string registratieOp, Dictionary<string, string> uriDict)
        {
            EnkelvoudigInformatieObject response = null;
            var parentDocumentItem = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(blobItem.ParentItem, app, DECOSITEMTYPE.DOCUMENT) as IDornenoItemDocument;
            var dornenoItemContainer = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(parentDocumentItem.ParentItem, app, DECOSITEMTYPE.CONTAINER) as IDornenoItemContainer;
            // A case-insensitive match of the container key against the configured root book key
            // decides both whether the Memo path is taken and which type URL is built below.
            bool isTopLevelExclusiveDocumentBook = string.Compare(app.Config.ZtcRootExclusiveDocumentBookKey.ConvertNullAndTrim(), dornenoItemContainer.ItemKey, true) == 0;
            // For the root book, a non-empty document Memo is taken as a serialized object.
            // Unknown JSON members are ignored, and the blob-level fields set after this branch
            // still replace whatever the JSON held.
            if (isTopLevelExclusiveDocumentBook && !string.IsNullOrEmpty(parentDocumentItem.Memo))
            {
                var settings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore };
                response = JsonConvert.DeserializeObject<EnkelvoudigInformatieObject>(parentDocumentItem.Memo, settings);
            }
            else
            {
                response = new EnkelvoudigInformatieObject();
                response.Bronorganisatie = parentDocumentItem.GetOURSINForItem();
                // The container's Titel value doubles as the document type name that is matched
                // against case-type document descriptions below.
                var dcoumentType = dornenoItemContainer.GetStringDornenoFieldValueFromFieldMap(Titel, true);
                response.Titel = dcoumentType;
                response.Auteur = parentDocumentItem.GetStringDornenoFieldValueFromFieldMap(Auteur, true);
                response.Verzenddatum = parentDocumentItem.GetDateDornenoFieldValueFromFieldMap(Verzenddatum, isThrowFieldMappingMissingException: false);
                response.Taal = "dut";
                if (isTopLevelExclusiveDocumentBook)
                {
                    // Documents in the root book have no case type to look up, so the type URL is
                    // built with an empty Guid.
                    response.Informatieobjecttype = Utility.BuildEntityUrl(uriDict["zaaktypenUrl"], Guid.Empty, "informatieobjecttypen");
                }
                else
                {
                    // Any level of the null-conditional chain may be missing; then no document
                    // type matches and Informatieobjecttype stays unset instead of throwing.
                    ZtcInfo caseTypeInfo = ZtcCommon.GetZtcCaseTypeInfo(dornenoItemContainer.ExclusiveParentFolderBook.MetaDataItem);
                    // Takes the first case-type document whose description equals the container
                    // title, ignoring case.
                    var caseTypeDocument = caseTypeInfo?.CaseType?.CaseTypeDocuments?.CaseTypeDocument?.Where(cd => string.Compare(cd.CaseTypeDocumentData.Description, dcoumentType, true) == 0).FirstOrDefault();
                    if (caseTypeDocument != null)
                    {
                        // DocumentId must be in Guid format, otherwise the Guid constructor throws
                        // FormatException.
                        response.Informatieobjecttype = Utility.BuildEntityUrl(uriDict["zaaktypenUrl"], new Guid(caseTypeDocument.CaseTypeDocumentData.DocumentId), "informatieobjecttypen");
                    }
                    
                    // Confidentiality is filled only on this branch; root-book objects built from
                    // fields leave it unset.
                    response.Vertrouwelijkheidaanduiding = GetVertrouwelijkheidaanduiding(dornenoItemContainer);
                }
            }
            // From here on, both branches are overwritten with blob data. The blob ItemKey must
            // parse as a Guid for this URL and for the Inhoud URL.
            response.Url = Utility.BuildEntityUrl(uriDict["drcRootUri"], new Guid(blobItem.ItemKey), "enkelvoudiginformatieobjecten").ConvertNullAndTrim();
            response.Identificatie = blobItem.ItemKey;
            // .Value throws InvalidOperationException if the blob has no creation date.
            response.Creatiedatum = blobItem.GetDateDornenoFieldValueFromFieldMap(Creatiedatum, true).Value;
            // The content type is derived from the file name's extension, with
            // application/octet-stream passed as the default.
            response.Formaat = DornenoGlobal.GetContentTypeFromExtension(blobItem.FileName, MediaTypeNames.Application.Octet);
            // Sets Versie, BeginRegistratie and Bestandsomvang from the chosen file version row,
            // and may throw before the remaining fields are set.
            SetPropertiesRelatedToFileVersion(response, blobItem, versie, registratieOp);
            response.Bestandsnaam = Path.GetFileName(blobItem.GetFileName()).ConvertNullAndTrim();
            // The download link repeats the request's versie and registratieOp as query
            // parameters.
            response.Inhoud = GeneratInhoundUrl(Utility.BuildEntityUrl(uriDict["drcRootUri"], new Guid(blobItem.ItemKey), "enkelvoudiginformatieobjecten", Download), versie, registratieOp).ConvertNullAndTrim();
            // Beschrijving comes from the blob's own Titel field, while Titel comes from the
            // container.
            response.Beschrijving = blobItem.GetStringDornenoFieldValueFromFieldMap(Titel, true);
            response.Ontvangstdatum = parentDocumentItem.GetDateDornenoFieldValueFromFieldMap(Ontvangstdatum, isThrowFieldMappingMissingException: false);
            response.Integriteit = GetIntegriteit(blobItem);
            response.Ondertekening = GetOndertekening(blobItem);
            // Lock state is read from the app status on every call, keyed by the blob.
            response.Locked = IsEnkelvoudigInformatieObjectLocked(blobItem.ItemKey, app);
            return response;
        }

        /// <summary>
        /// A blob counts as locked when a checkout status row exists and its SESSION_VALUE is
        /// non-empty after trimming; a missing row means unlocked.
        /// </summary>
        private static bool IsEnkelvoudigInformatieObjectLocked(string blobItemKey, App app)
        {
            var dr = app.User.GetAppStatusAsDataRow(blobItemKey, 1, ENKELVOUDIGINFORMATIEOBJECTCHECKOUT);
            return dr != null && !string.IsNullOrEmpty(dr["SESSION_VALUE"].ConvertNullAndTrim());
        }

        /// <summary>
        /// Appends versie before registratieOp, each only when present. For example, versie 3 with
        /// an empty registratieOp adds just the versie parameter.
        /// </summary>
        private static Uri GeneratInhoundUrl(Uri uri, int? versie, string registratieOp)
        {
            string response = uri.ConvertNullAndTrim();
            response = versie != null ? Utility.AddQueryParams(response, "versie", versie.Value.ConvertNullAndTrim()) : response;
            response = !string.IsNullOrEmpty(registratieOp) ? Utility.AddQueryParams(response, "registratieOp", registratieOp) : response;
            return new Uri(response);
        }

        /// <summary>
        /// Writes the title straight into the item's data row under the Titel column, without going
        /// through the field map used by the other setters.
        /// </summary>
        public static void ToDornenoItem(this EnkelvoudigInformatieObjectData enkelvoudigInformatieObjectData, DornenoItem.IDornenoItem dornenoItem)
        {
            dornenoItem.ItemDataRow[Titel] = enkelvoudigInformatieObjectData.Titel;
        }

        /// <summary>
        /// Copies the creation date onto the blob's Creatiedatum key and the description onto its
        /// Titel key; isPartialUpdate is forwarded unchanged to SetItemFieldForFieldMap.
        /// </summary>
        public static void SetBlobDornenoItem(this EnkelvoudigInformatieObjectWithLockData enkelvoudigInformatieObjectData, IDornenoItemBlob dornenoItemBlob, bool isPartialUpdate)
        {
            MappersCommon.SetItemFieldForFieldMap(dornenoItemBlob, enkelvoudigInformatieObjectData.Creatiedatum, Creatiedatum, isPartialUpdate, true, true);
            MappersCommon.SetItemFieldForFieldMap(dornenoItemBlob, enkelvoudigInformatieObjectData.Beschrijving, Titel, isPartialUpdate, true);
        }

        /// <summary>
        /// Receipt and send dates are written to the parent document, not the blob, which is where
        /// ToEnkelvoudigInformatieObject reads them from.
        /// </summary>
        public static void SetDocumentDornenoItem(this EnkelvoudigInformatieObjectWithLockData enkelvoudigInformatieObjectData, IDornenoItemDocument dornenoItemDocument, bool isPartialUpdate)
        {
            MappersCommon.SetItemFieldForFieldMap(dornenoItemDocument, enkelvoudigInformatieObjectData.Ontvangstdatum, Ontvangstdatum, isPartialUpdate, false, false);
            MappersCommon.SetItemFieldForFieldMap(dornenoItemDocument, enkelvoudigInformatieObjectData.Verzenddatum, Verzenddatum, isPartialUpdate, false, false);
        }

        /// <summary>
        /// Fills the caller's data object in place from the blob's current file, so Versie and
        /// BeginRegistratie describe the latest file rather than a requested version; mimeType is
        /// taken from the caller, not derived here.
        /// </summary>
        public static void ToEnkelvoudigInformatieObjectData(this IDornenoItemBlob blobItem, EnkelvoudigInformatieObjectData enkelvoudigInformatieObjectData, Dictionary<string, string> uriDict, string mimeType)
        {
            enkelvoudigInformatieObjectData.Identificatie = blobItem.ItemKey;
            enkelvoudigInformatieObjectData.Inhoud = Utility.BuildEntityUrl(uriDict["drcRootUri"], new Guid(blobItem.ItemKey), "enkelvoudiginformatieobjecten", Download).ToString();
            enkelvoudigInformatieObjectData.Bestandsomvang = blobItem.GetFileSize().ConvertNullToInt32();
            enkelvoudigInformatieObjectData.BeginRegistratie = blobItem.GetFileModifiedDate();
            enkelvoudigInformatieObjectData.Versie = blobItem.GetLastVersionNumber().ConvertNullToInt32(); ;
            enkelvoudigInformatieObjectData.Formaat = mimeType;
            enkelvoudigInformatieObjectData.Url = Utility.BuildEntityUrl(uriDict["drcRootUri"], new Guid(blobItem.ItemKey), "enkelvoudiginformatieobjecten");
        }
        /// <summary>
        /// Chooses one file version row and copies its version number, modification date and
        /// on-disk size onto the object. An explicit versie wins; otherwise a parseable
        /// registratieOp picks the row closest in time, and with neither, the row for the last
        /// version number is used. Example: rows modified on day 10 and day 40 with registratieOp
        /// on day 35 give the second row, 5 days away against 25. Only the explicit versie case
        /// throws when no row is found; in the other cases the fields stay unset.
        /// </summary>
        private static void SetPropertiesRelatedToFileVersion(EnkelvoudigInformatieObject enkelvoudigInformatieObject, IDornenoItemBlob blobItem, int? versie, string registratieOp)
        {
            // The version data set is loaded once and shared by all three selection paths.
            DataSet dsFileVersions = blobItem.GetFileVersionDataSet();
            if (!versie.HasValue)
            {
                // registratieOp
                if (!string.IsNullOrEmpty(registratieOp))
                {
                    DateTime searchedRegistrationDate;
                    // DateTime.TryParse uses the current culture; an unparseable value leaves the
                    // version fields unset instead of raising an error.
                    if (DateTime.TryParse(registratieOp, out searchedRegistrationDate))
                    {
                        // On equal distance, the later row in table order wins, because the search
                        // keeps any row whose difference is less than or equal to the best found
                        // so far.
                        DataRow dataRow = dsFileVersions.GetVersionFileRowByClosestModifiedDate(searchedRegistrationDate);

                        if (dataRow != null)
                        {
                            enkelvoudigInformatieObject.Versie = DornenoGlobal.ConvertNullToInt32(dataRow["VersionMajor"]);
                            enkelvoudigInformatieObject.BeginRegistratie = DornenoGlobal.ConvertNullToDate(dataRow["LastModified"]);
                            string currentFilePath = DornenoGlobal.ConvertNullAndTrim(dataRow["FilePath"]);
                            enkelvoudigInformatieObject.Bestandsomvang = DornenoFSO.FileLength(currentFilePath).ConvertNullToInt32();
                            return;
                        }
                    }
                }
                else
                {
                    // The last version number is matched against VersionMajor, so the row reported
                    // is the one carrying that major number.
                    int hightestVersion = DornenoGlobal.ConvertNullToInt32(blobItem.GetLastVersionNumber());
                    var dataRow = dsFileVersions.GetDataRowForASpecificFileVersion(hightestVersion);
                    if (dataRow != null)
                    {
                        enkelvoudigInformatieObject.Versie = DornenoGlobal.ConvertNullToInt32(dataRow["VersionMajor"]);
                        enkelvoudigInformatieObject.BeginRegistratie = DornenoGlobal.ConvertNullToDate(dataRow["LastModified"]);
                        string currentFilePath = DornenoGlobal.ConvertNullAndTrim(dataRow["FilePath"]);
                        enkelvoudigInformatieObject.Bestandsomvang = DornenoFSO.FileLength(currentFilePath).ConvertNullToInt32();
                        return;
                    }
                }
            }
            else
            {
                bool bVersionFound = false;
                var dataRow = dsFileVersions.GetDataRowForASpecificFileVersion(versie.Value);
                if (dataRow != null)
                {
                  enkelvoudigInformatieObject.Versie = DornenoGlobal.ConvertNullToInt32(dataRow["VersionMajor"]);
                    enkelvoudigInformatieObject.BeginRegistratie = DornenoGlobal.ConvertNullToDate(dataRow["LastModified"]);
                    string currentFilePath = DornenoGlobal.ConvertNullAndTrim(dataRow["FilePath"]);
                    enkelvoudigInformatieObject.Bestandsomvang = DornenoFSO.FileLength(currentFilePath).ConvertNullToInt32();
                    bVersionFound = true;
                }
                // A requested version with no matching row is reported as a bad request, unlike
                // the other two selection paths.
                if (!bVersionFound)
                {
                    throw new BadRequestException("Document version passed in request is not found");
                }
            }
        }

        /// <summary>
        /// Returns the first row in table order whose VersionMajor equals versie, or null. It reads
        /// the first table directly, so the data set must contain at least one table.
        /// </summary>
        private static DataRow GetDataRowForASpecificFileVersion(this DataSet ds, int versie)
        {
            DataRow versionFileDataRow = null;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                if (DornenoGlobal.ConvertNullToInt32(dr["VersionMajor"]) == versie)
                {
                    versionFileDataRow = dr;
                    break;
                }
            }
            return versionFileDataRow;
        }

        /// <summary>
        /// Signing data has two sources. With the signing service enabled, a SIGNINFO node in the
        /// blob's SIGN memo holds JSON whose Signed date is used; otherwise, a signed PDF supplies
        /// the date through its file modification date. Any exception inside is caught and yields
        /// null, so signing problems do not fail the whole mapping.
        /// </summary>
        private static Ondertekening GetOndertekening(IDornenoItemBlob blobItem)
        {
            Ondertekening ondertekening = null;
            try
            {
                if (blobItem.Application.Config.SigningServiceEnabled)
                {
                    bool isSigned = Signing.HasSigningInfo(blobItem, false);
                    if (isSigned)
                    {
                        string memoData = blobItem.Application.Item.GetMemoDataFromXml(blobItem.ItemKey, MemoNode.SIGN, string.Empty);
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.LoadXml(memoData);
                        XmlNode xnSigningInfo;
                        Signing.InfoType infoType = GetSigningInfoType(xmlDocument, out xnSigningInfo);
                        // If neither the root nor its first child is SIGNINFO, xnSigningInfo is
                        // null, and the resulting exception ends in the catch below, giving null.
                        Document oDoc = JsonConvert.DeserializeObject<Document>(xnSigningInfo.InnerText);
                        if (oDoc.Signed.HasValue)
                        {
                            ondertekening = new Ondertekening {
                                Soort = OndertekeningSoort.analoog,
                                Datum = oDoc.Signed.Value 
                            };
                        }

                    }
                }
                else if (blobItem.HasSignedPDF)
                {
                    IDornenoItemBlob signedItem;
                    // When the signed PDF is kept beside the original, its date comes from the
                    // separate signed blob; when it replaces the original, the date comes from
                    // this blob itself.
                    if (!blobItem.Application.Config.SignedPdfReplacesOriginalFile)
                    {
                        signedItem = blobItem.SignedBlob;
                    }
                    else
                    {
                        signedItem = blobItem;
                    }
                    ondertekening = new Ondertekening {
                        Soort = OndertekeningSoort.analoog,
                        Datum = signedItem.GetFileModifiedDate()
                    };
                }
            }
            catch (Exception)
            {
            }
            return ondertekening;
        }

        /// <summary>
        /// Looks for SIGNINFO as the root element or as the root's first child. Returns Undefined
        /// when neither matches, HasSigningInfo when the node has no type attribute, and otherwise
        /// the type attribute parsed case-insensitively.
        /// </summary>
        private static Dorneno.DornenoApp.Signing.InfoType GetSigningInfoType(XmlDocument XmlData, out XmlNode xnSigningInfo)
        {
            Signing.InfoType enumInfoType = Signing.InfoType.Undefined;
            xnSigningInfo = null;
            // check whether SigningInfo is available
            if (XmlData.DocumentElement.LocalName == "SIGNINFO")
            {
                xnSigningInfo = XmlData.DocumentElement;
            }
            else if (XmlData.DocumentElement.HasChildNodes && XmlData.DocumentElement.FirstChild.LocalName == "SIGNINFO")
            {
                xnSigningInfo = XmlData.DocumentElement.FirstChild;
            }
            if (xnSigningInfo != null)
            {
                enumInfoType = Signing.InfoType.HasSigningInfo;
                string type = xnSigningInfo.GetAttributeValueFromNode("type");
                if (!string.IsNullOrEmpty(type))
                {
                    Enum.TryParse(type, true, out enumInfoType);
                }
            }
            return enumInfoType;
        }

        /// <summary>
        /// Builds integrity data only when the configured hash field holds a value and
        /// ITEM_TIMESTAMP is set and not DateTime.MinValue; the algorithm is always reported as
        /// md5. The DateTimeOffset takes its offset from the DateTime's Kind, using the local
        /// offset for local or unspecified values.
        /// </summary>
        private static Integriteit GetIntegriteit(DornenoItem.IDornenoItem dornenoItem)
        {
            Integriteit integriteit = null;
            string waarde = dornenoItem.GetStringDornenoFieldValueFromFieldMap(dornenoItem.Application.Config.FileHashField, true);
            DateTime? integriteitsDatum = dornenoItem.GetDateDornenoFieldValueFromFieldMap("ITEM_TIMESTAMP", true);
            if (!string.IsNullOrEmpty(waarde) && integriteitsDatum.HasValue && integriteitsDatum != DateTime.MinValue)
            {
                DateTimeOffset datum = new DateTimeOffset(integriteitsDatum.Value);
                integriteit = new Integriteit { Algoritme = IntegriteitAlgoritme.md5, Datum = datum, Waarde = waarde };
            }
            return integriteit;
        }
        /// <summary>
        /// Reads the confidentiality text from the container's metadata item and replaces spaces
        /// with underscores, so a stored value like "a b" can match an enum member named a_b. The
        /// parse is case-sensitive, and an unmatched value gives null.
        /// </summary>
        private static EnkelvoudigInformatieObjectVertrouwelijkheidaanduiding? GetVertrouwelijkheidaanduiding(IDornenoItemContainer itemContainer)
        {
            if (itemContainer == null)
            {
                return null;
            }
            var vertrouwelijkheidaanduidingString = itemContainer.MetaDataItem.GetStringDornenoFieldValueFromFieldMap(Vertrouwelijkheidaanduiding, true).Replace(" ", "_");
            EnkelvoudigInformatieObjectVertrouwelijkheidaanduiding vertrouwelijkheidaanduiding;
            if (Enum.TryParse(vertrouwelijkheidaanduidingString, out vertrouwelijkheidaanduiding))
            {
                return vertrouwelijkheidaanduiding;
            }
            return null;
        }
        /// <summary>
        /// Runs the read path with no version or date, so the latest file version is used. It then
        /// copies the shared properties onto the lock-data model and takes Lock from the request
        /// body.
        /// </summary>
        public static EnkelvoudigInformatieObjectWithLockData ToEnkelvoudigInformatieObjectWithLockData(this IDornenoItemBlob blobItem, EnkelvoudigInformatieObjectWithLockData body, App app, Dictionary<string, string> uriDict)
        {
            EnkelvoudigInformatieObject enkelvoudigInformatieObject = ToEnkelvoudigInformatieObject(blobItem, app, null, null, uriDict);
            EnkelvoudigInformatieObjectWithLockData response = new EnkelvoudigInformatieObjectWithLockData();
            Utility.CopyPropertiesFrom(response, enkelvoudigInformatieObject);
            response.Lock = body.Lock;
            response.Link = new Uri(enkelvoudigInformatieObject.Inhoud);
            response.Informatieobjecttype = enkelvoudigInformatieObject.Informatieobjecttype.ConvertNullAndTrim();
            EnkelvoudigInformatieObjectWithLockDataVertrouwelijkheidaanduiding vertrouwelijkheidaanduiding;
            // Converts between the two confidentiality enums by name; if the source is null or the
            // name is unknown, TryParse leaves the enum's default value.
            Enum.TryParse<EnkelvoudigInformatieObjectWithLockDataVertrouwelijkheidaanduiding>(enkelvoudigInformatieObject.Vertrouwelijkheidaanduiding.ConvertNullAndTrim(), out vertrouwelijkheidaanduiding);
            response.Vertrouwelijkheidaanduiding = vertrouwelijkheidaanduiding;
            return response;

        }
    }
}
