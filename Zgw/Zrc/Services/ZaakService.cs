using Dorneno.DornenoApp;
using Dorneno.DornenoDoc.Ztc;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Base;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Mappers;
using Dorneno.Zgw.Zrc.Services.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dorneno.Zgw.Zrc.Services
{
    public class ZaakService : BaseApiService, IZaakService
    {
        IZgwItemService _zgwItemSvc;

        public ZaakService(IZgwItemService itemSvc)
        {
            _zgwItemSvc = itemSvc;
        }

        public override void InitServiceFromController(ServiceContext serviceContext)
        {
            base.InitServiceFromController(serviceContext);
            _zgwItemSvc.InitServiceFromController(serviceContext);
        }

        public async Task<Zaak> ReadAsync(Guid uuid)
        {
            IDornenoItemFolder zaakItem = _zgwItemSvc.GetCase(uuid);

            var zaak = ZaakMapper.ToZaak(zaakItem, App, zgwUriDict);

            return await Task.FromResult(zaak).ConfigureAwait(true);
        }

        /// <summary>
        /// The filter properties (zaakZoek object) that are passed in the request query string can be any of the following 
        /// 1. Bronorganisatie
        /// 2. Identificatie
        /// 3. Startdatum
        /// 4. Archiefnominatie
        /// 5. Archiefactiedatum
        /// 6. Aggregeren
        /// 7. Looptijd
        /// 9. Archiefactiedatum__isnull
        /// 10. Ordering
        /// However, currently we are supporting only the following filters
        /// 1. ZaakZoek.Identificatie - Traversing with dorneno fields map to return property in ZGW format
        /// 2. ZaakZoek.Bronorganisatie - Traversing with dorneno fields map to return property in ZGW format
        /// 3. Supporting Zaak Sort based on the input ZaakZoek.Ordering.
        /// Selected Authorized CaseTypeKeys will be used to filter Zaken for multiple CaseType
        /// If ZaakZoek.Zaaktype value is passed it returns Zaak corresponding to that Zaaktype as there will be just one Zaaktype container 
        /// else it return Zaken corresponding to all Zaaktypes an Authorized user is authorized for
        /// </summary>
        /// <param name="zaakZoek"></param>
        /// <param name="page">Page parameter in request query string</param>
        /// <returns></returns>
        public async Task<ZaakListAsyncResponse> ReadListAsync(ZaakZoek zaakZoek, int? page, IList<System.Uri> authorisedCaseTypes = null)
        {
            string dornenoRootKey;
            IDornenoItemContainer caseTypeContainer = null;
            string containerKeys = string.Empty;
            // Without a Zaaktype the search starts from the global root case-type container and is
            // narrowed to the authorised case types; with one, the single matching container is
            // both the root and the only selected key.
            if (string.IsNullOrEmpty(zaakZoek.Zaaktype))
            {
                dornenoRootKey = App.Config.GetGlobalVar("ROOTCASETYPEKEY");
                // Empty when authorisedCaseTypes is null or none of them resolve to a container
                // key, so SelectedHierarchicalSubBookKeys is then set to an empty string.
                containerKeys = GetContainerItemKeys(authorisedCaseTypes);
            }
            else
            {
                // Only checks that the Zaaktype URL parses and lies under the zaaktypen path; the
                // returned uuid is discarded and the container key is looked up from the full URL
                // on the next line.
                Utility.GetUuidFromUrl(zgwUriDict["zaaktypenUrl"], new Uri(zaakZoek.Zaaktype), "/zaaktypen/");
                dornenoRootKey = _zgwItemSvc.GetCaseTypeContainerKey(new Uri(zaakZoek.Zaaktype));
                if (string.IsNullOrEmpty(dornenoRootKey))
                {
                    throw new NotFoundException("Zaaktype not found");
                }

                containerKeys = dornenoRootKey;
            }

            //To get the Zaken items corresponding to a particular zaaktype, we pass CaseType key in getItem, this needs to be done as Base class is just container and to filter we pass ZaaktypeUrl query param
            //which need to map to Folder corresponding to the Zaaktype. 
            caseTypeContainer = DornenoItem.DornenoItem.GetIDornenoItemFromKey(dornenoRootKey, App, "CONTAINER") as IDornenoItemContainer;

            if (caseTypeContainer == null || (caseTypeContainer.Exists == false))
            {
                throw new Exception("Failed to create the Folder Container object");
            }

            // A container the caller may not view yields an empty list rather than an error, so
            // unauthorised and empty results look the same to the client.
            if (caseTypeContainer.Rights.MayView == false)
            {
                return new ZaakListAsyncResponse();
            }

            caseTypeContainer.DisplayContext["SelectedHierarchicalSubBookKeys"] = containerKeys;
            // Sorting order based on Ordering paramaeter passed in the GET request eg: sortOrder --> creatiedatum has mapping to keys in Dorneno table
            if (!string.IsNullOrEmpty(zaakZoek.Ordering))
            {
                // An Ordering value with no entry in the field map is ignored and the back end's
                // default order applies.
                string sortingKeys = MappersCommon.GetDornenoFieldFromFieldMap(caseTypeContainer, zaakZoek.Ordering);
                if (!string.IsNullOrEmpty(sortingKeys))
                {
                    caseTypeContainer.OrderBy = sortingKeys;
                }
            }

            if (!string.IsNullOrEmpty(zaakZoek.Identificatie))
            {
                // If identificatie has no field mapping the filter is skipped silently, so the
                // result is not narrowed at all.
                string identificatieKey = MappersCommon.GetDornenoFieldFromFieldMap(caseTypeContainer, "identificatie");
                if (!string.IsNullOrEmpty(identificatieKey))
                {
                    caseTypeContainer.AddFilterFieldAndValue(App, ZrcFilterExtension.BinaryOperator.AND, "=", identificatieKey, zaakZoek.Identificatie);
                }
            }

            if (!string.IsNullOrEmpty(zaakZoek.Bronorganisatie))
            {
                // Bronorganisatie arrives as an RSIN and is matched as an organisational unit id
                // stored in the SALUTATION field; an RSIN with no unit is a client error rather
                // than an empty result.
                string orgId = ServiceCommon.GetOUFromRSIN(zaakZoek.Bronorganisatie, App);
                if (string.IsNullOrEmpty(orgId))
                {
                    throw new BadRequestException("Bronorganisatie passed is not a valid value");
                }

                caseTypeContainer.AddFilterFieldAndValue(App, ZrcFilterExtension.BinaryOperator.AND, "=", "SALUTATION", orgId);
            }

            // These helpers add to the same filter set as the identificatie and organisation
            // filters above, so all must run before the items are loaded below.
            SetArchiefnominatieFilterToItem(App, caseTypeContainer, zaakZoek);
            SetArchiefactiedatumFilterToItem(App, caseTypeContainer, zaakZoek);
            SetStartdatumFilterToItem(App, caseTypeContainer, zaakZoek);

            // The full count is needed so the paginated response and the empty-page check below
            // can see the total beyond the current page.
            caseTypeContainer.CountFullDataSetCount = true;
            // Record index is derived from the page number and the configured default page size,
            // which is also passed as the fetch size.
            int recordIndex = Utility.GetStartRecordNumber(page, App.Config.ZgwDefaultPageSize);
            caseTypeContainer.SetItemFromParent("FOLDER", recordIndex, App.Config.ZgwDefaultPageSize);

            // Only pages after the first are rejected when nothing matches; page 1 or no page
            // returns an empty list instead.
            if (page.HasValue && page > 1 && caseTypeContainer.FullDataSetCount == 0)
            {
                throw new BadRequestException($"Invalid request as there are no records for Page Number = {page}");
            }

            ZaakListAsyncResponse response = ZaakMapper.CreatePaginatedResponse(App, page, caseTypeContainer, zgwUriDict, zaakZoek, App.Config.ZgwDefaultPageSize);
            return await Task.FromResult(response);
        }

        /// <summary>
        /// Builds a pipe-separated list of container keys, e.g. "K1|K2" for two resolvable case
        /// types; unresolvable ones are skipped and the trailing pipe is trimmed.
        /// </summary>
        private string GetContainerItemKeys(IList<System.Uri> authorisedCaseTypes)
        {
            var containerKeys = string.Empty;
            if (authorisedCaseTypes == null)
            {
                return containerKeys;
            }

            foreach (var caseTypeUri in authorisedCaseTypes)
            {
                var containerItemKey = _zgwItemSvc.GetCaseTypeContainerKey(caseTypeUri);
                if (!string.IsNullOrEmpty(containerItemKey))
                {
                    containerKeys = containerKeys + containerItemKey + "|";
                }
            }

            containerKeys = containerKeys?.TrimEnd(new[] { '|' });
            return containerKeys;
        }

        public async Task DeleteAsync(Guid uuid)
        {
            IDornenoItemFolder itemFolder = _zgwItemSvc.GetCase(uuid);

            // DeleteItem is synchronous; it is run on a thread-pool task so the method can be
            // awaited.
            await Task.Run(() => { itemFolder.DeleteItem(); });
        }

        private void SetArchiefactiedatumFilterToItem(App app, IDornenoItemContainer dornenoFolderContainer, ZaakZoek zaakZoek)
        {
            string archiefactiedatumDornenoField = MappersCommon.GetDornenoFieldFromFieldMap(dornenoFolderContainer, "archiefactiedatum");
            
            // Without a field mapping for archiefactiedatum no date filter of any kind is applied.
            if (string.IsNullOrEmpty(archiefactiedatumDornenoField)) 
            {
                return;
            }

            // An exact date wins and the __gt and __lt bounds are then ignored; otherwise both
            // bounds may be combined into a range.
            if (!string.IsNullOrEmpty(zaakZoek.Archiefactiedatum))
            {
                dornenoFolderContainer.AddDateFilter(app, archiefactiedatumDornenoField, zaakZoek.Archiefactiedatum, "=");
                return;
            }

            if (!string.IsNullOrEmpty(zaakZoek.Archiefactiedatum__gt))
            {
                dornenoFolderContainer.AddDateFilter(app, archiefactiedatumDornenoField, zaakZoek.Archiefactiedatum__gt, ">");
            }

            if (!string.IsNullOrEmpty(zaakZoek.Archiefactiedatum__lt))
            {
                dornenoFolderContainer.AddDateFilter(app, archiefactiedatumDornenoField, zaakZoek.Archiefactiedatum__lt, "<");
            }
        }

        private void SetArchiefnominatieFilterToItem(App app, IDornenoItemContainer dornenoFolderContainer, ZaakZoek zaakZoek)
        {
            string archiefnominatieDornenoField = MappersCommon.GetDornenoFieldFromFieldMap(dornenoFolderContainer, "archiefnominatie");

            if (string.IsNullOrEmpty(archiefnominatieDornenoField))
            {
                return;
            }

            // Archiefnominatie takes precedence over Archiefnominatie__in; if both are given the
            // list is ignored.
            if (!string.IsNullOrEmpty(zaakZoek.Archiefnominatie))
            {

                // The filter takes the underscore-free value, as the __in branch below does; zaakZoek
                // keeps the value as given, so the page links repeat it.
                var archiefnominatieSpaceRemoved = zaakZoek.Archiefnominatie.Replace("_", string.Empty);
                Archiefnominatie archiefnominatie;

                // Values that do not parse case-insensitively as an Archiefnominatie are dropped
                // silently, leaving the result unfiltered on this field.
                if (Enum.TryParse(zaakZoek.Archiefnominatie, true, out archiefnominatie))
                {
                    dornenoFolderContainer.AddFilterFieldAndValue(app, ZrcFilterExtension.BinaryOperator.AND, "=", archiefnominatieDornenoField, archiefnominatieSpaceRemoved);
                }

            }
            else if (!string.IsNullOrEmpty(zaakZoek.Archiefnominatie__in))
            {
                string[] archiefnominatieArray = zaakZoek.Archiefnominatie__in.Split(',');

                Archiefnominatie archiefnominatie;
                foreach (string archiefnominatieValue in archiefnominatieArray) 
                {
                    if (Enum.TryParse(archiefnominatieValue, true, out archiefnominatie)) 
                    {
                        //Zaak Enum values has space between the zaak enum values eg:- Archiefnominatie.Zaak_vernietigen = Zaak vernietigen
                        //However, Dorneno SOA to query for particular value requires that all the space be remove while keying in that particular value
                        //As Dorneno uses url suffix to query .. eg:- archiefnominatie__in=Archiefnominatie.Zaak_vernietigen,Archiefnominatie.Zaak_overbrengen
                        //As part of url encoding, the valid url needs to look like 
                        //https://<HOSTNAME>/CMIS/bpm/api/v2/zaakobjecten?owner=p1&page=1&archiefnominatie__in=Zaakvernietigen,ZaakOverbrengen&___zaaktypen=<CASETYPEUUID>
                        //so the space in queryparam will be encoded as '_' while request is generated by external user.By removing the '_' we will be able to match exact decoded value
                        var archiefnominatieValueSpaceRemoved = archiefnominatieValue.Replace("_", string.Empty);
                        // Each accepted value is OR-ed, so the list matches any of its members; an
                        // empty or wholly invalid list adds no filter.
                        dornenoFolderContainer.AddFilterFieldAndValue(app, ZrcFilterExtension.BinaryOperator.OR, "=", archiefnominatieDornenoField, archiefnominatieValueSpaceRemoved);
                    }
                }
            }
        }

        private void SetStartdatumFilterToItem(App app, IDornenoItemContainer dornenoFolderContainer, ZaakZoek zaakZoek)
        {
            var startDateDornenoField = MappersCommon.GetDornenoFieldFromFieldMap(dornenoFolderContainer, "startdatum");
            if (string.IsNullOrEmpty(startDateDornenoField))
            {
                return;
            }

           
            // An exact start date overrides every range parameter.
            if (!string.IsNullOrEmpty(zaakZoek.Startdatum))
            {

                dornenoFolderContainer.AddDateFilter(app, startDateDornenoField, zaakZoek.Startdatum, "=");
                return;
            }

            // When both are given, the inclusive lower bound is used and __gt is ignored; the
            // upper bound below follows the same rule with __lte over __lt.
            if (!string.IsNullOrEmpty(zaakZoek.Startdatum__gte))
            {
                dornenoFolderContainer.AddDateFilter(app, startDateDornenoField, zaakZoek.Startdatum__gte, ">=");
            }
            else if (!string.IsNullOrEmpty(zaakZoek.Startdatum__gt))
            {
                dornenoFolderContainer.AddDateFilter(app, startDateDornenoField, zaakZoek.Startdatum__gt, ">");
            }

            if (!string.IsNullOrEmpty(zaakZoek.Startdatum__lte))
            {
                dornenoFolderContainer.AddDateFilter(app, startDateDornenoField, zaakZoek.Startdatum__lte, "<=");
            }
            else if (!string.IsNullOrEmpty(zaakZoek.Startdatum__lt))
            {
                dornenoFolderContainer.AddDateFilter(app, startDateDornenoField, zaakZoek.Startdatum__lt, "<");
            }
        }

        public async Task<Zaak> CreateAsync(Zaak body)
        {
            // The new case is created under the container of the requested Zaaktype; the key is
            // passed to NewItem as its parent.
            string zaaktypeKey = _zgwItemSvc.GetCaseTypeContainerKey(new Uri(body.Zaaktype));
            DornenoItem.DornenoItem newCaseItem = DornenoItem.DornenoItem.GetItemFromType("FOLDER");
            newCaseItem.Application = App;
            if (!newCaseItem.NewItem(zaaktypeKey, "FOLDER"))
            {
                throw new Exception("Failed to create case.");
            }

            // If mapping, commit or reload fails, the newly created item is deleted before
            // rethrowing so no partial case remains.
            try
            {
                ZaakMapper.ToDornenoItem(body, newCaseItem, false);
                newCaseItem.Commit();
                // The case is read back after commit so the response reflects the stored values
                // rather than the request body.
                IDornenoItemFolder zaakItem = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(newCaseItem.ItemKey, App, "FOLDER") as IDornenoItemFolder;

                return await Task.FromResult(ZaakMapper.ToZaak(zaakItem, App, zgwUriDict)).ConfigureAwait(true);
            }
            catch (Exception)
            {
                newCaseItem.DeleteItem();
                throw;
            }
        }

        public async Task<Zaak> UpdateAsync(Zaak zaakBody, Guid uuid, bool isPartialUpdate)
        {
            Zaak updatedZaak = null;
            // Item keys are derived from the uuid; a cast yielding null covers a uuid that points
            // at an item that is not a folder.
            IDornenoItemFolder updateZaakItem = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(Utility.ToItemKey(uuid), App, "FOLDER") as IDornenoItemFolder;
            // If Item type is not Folder or container, then we will ignore, this is possible when we got some other items uuid instead of Zaak object, 

            if (updateZaakItem != null && updateZaakItem.Exists)
            {
                //Check identificatie of the folder item vs the identificatie in request body
                //There could be some mistake done by client by passing the request body for different Zaak item but the uuid point to some other Zaak item in the 
                //request url
                string folderItemIdentificatie = MappersCommon.GetStringDornenoFieldValueFromFieldMap(updateZaakItem, "identificatie", false);

                // Comparison is case-insensitive; a null identificatie in the body only matches a
                // null stored value.
                if (string.Compare(folderItemIdentificatie, zaakBody.Identificatie, true) != 0)
                {
                    string errMsg = "Identificatie passed in request body does not match with the identificatie of item with uuid";
                    throw new BadRequestException(errMsg);
                }


                //Also check zaaktype passed in request body is same as the zaaktype of the parent key , we don't support moving a Zaak to different ZaakContainer etc
                //since it could be violating BussinessRules established, since we create Sub Process/Activity corresponding to a Zaakcontainer during handling of a case.
                if (string.IsNullOrEmpty(zaakBody.Zaaktype))
                {
                    throw new BadRequestException("No zaaktype provided.");
                }
                string zaakTypeKey = _zgwItemSvc.GetCaseTypeContainerKey(new Uri(zaakBody.Zaaktype));
                // The case must stay in its current case-type container; a body naming another
                // Zaaktype is rejected rather than moving the case.
                if (string.Compare(updateZaakItem.ParentItem, zaakTypeKey, true) != 0)
                {
                    string errMsg = "Zaaktype url passed in request body does not match with zaaktype of item with uuid";
                    throw new BadRequestException(errMsg);
                }

                // With isPartialUpdate true the mapper receives the flag so fields absent from the
                // body can be treated differently from a full replace.
                ZaakMapper.ToDornenoItem(zaakBody, updateZaakItem, isPartialUpdate);
                updateZaakItem.Commit();
                updatedZaak = await Task.FromResult(ZaakMapper.ToZaak(updateZaakItem, App, zgwUriDict)).ConfigureAwait(true);
            }
            else
            {
                throw new BadRequestException("Zaak UUID passed does not exists");
            }

            return updatedZaak;
        }

        public async Task<ZaakEigenschap> PropertyReadAsync(Guid uuid, Guid zaakUuid)
        {
            var itemFolder = _zgwItemSvc.GetCase(zaakUuid);
            // Properties are matched on VersionId here, while PropertyUpdateAsync matches on
            // PropertyId; properties with a DeletedOn value are never returned.
            var caseTypeProperty = itemFolder.CaseType?.CaseTypeProperties?.Properties?.FirstOrDefault(prop => String.IsNullOrEmpty(prop.DeletedOn) && (String.Compare(prop.VersionId, uuid.ConvertNullAndTrim()) == 0));
            if(caseTypeProperty == null)
            {
                throw new Dorneno.Zgw.Exceptions.NotFoundException($"ZaakEigenschap with ID : '{uuid}' not found with Zaak with ID : '{zaakUuid}'");
            }

            return await Task.FromResult(ZaakMapper.ToZaakEigenschap(itemFolder, caseTypeProperty, zgwUriDict)).ConfigureAwait(true);
        }

        /// <summary>
        /// The case type properties (DornenoDoc.Ztc) mapped on the zaak type are returned as eigenschappen for the zaak.
        /// The zaak type properties that are flagged as deleted are ignored.
        /// The properties data comes from the starting step run in the case and is linked with the corresponding case type 
        /// property in dw file with property Version Id.
        /// </summary>
        /// <returns>eigenschappen list.</returns>
        public async Task<List<ZaakEigenschap>> PropertyListAsync(Guid zaakUuid)
        {
            var dornenoItem = _zgwItemSvc.GetCase(zaakUuid);
            // Deleted properties are excluded and the rest are returned in SeqNo order; if the
            // case type has no properties, null is passed to the mapper.
            var caseProperties = dornenoItem.CaseType?.CaseTypeProperties?.Properties?.Where(prop => String.IsNullOrEmpty(prop.DeletedOn)).OrderBy(prop => prop.SeqNo).ToArray();
            return await Task.FromResult(ZaakMapper.ToListZaakEigenschap(dornenoItem, caseProperties, zgwUriDict)).ConfigureAwait(true);
        }

        public async Task<ZaakEigenschap> PropertyUpdateAsync(ZaakEigenschap body, Guid zaakUuid)
        {
            var itemFolder = _zgwItemSvc.GetCase(zaakUuid);
            // The property uuid is taken from the Eigenschap URL under the zaaktypen base;
            // Guid.Empty signals a URL that did not yield one.
            var caseTypePropertyUuid = Utility.GetUuidFromUrl(zgwUriDict["zaaktypenUrl"], new Uri(body.Eigenschap), "/eigenschappen/");
            if (caseTypePropertyUuid == Guid.Empty)
            {
                throw new BadRequestException($"Eigenschap Url passed in body is not a valid URL '{body.Eigenschap}'");
            }
            var caseTypePropertyId = caseTypePropertyUuid.ConvertNullAndTrim();
            var caseTypeProperty = itemFolder.CaseType?.CaseTypeProperties?.Properties?.FirstOrDefault(prop => String.IsNullOrEmpty(prop.DeletedOn) && (String.Compare(prop.PropertyId, caseTypePropertyId.ConvertNullAndTrim()) == 0));
            if (caseTypeProperty == null)
            {
                throw new Dorneno.Zgw.Exceptions.NotFoundException($"Eigenschap not found with provided Id '{caseTypePropertyId}'");
            }
            // The value is stored in the field mapped to the property's VersionId, the same key
            // ToZaakEigenschap reads back for the response.
            var dornenoFieldName = MappersCommon.GetDornenoFieldFromFieldMap(itemFolder, caseTypeProperty.VersionId);
            itemFolder.ItemDataRow[dornenoFieldName] = body.Waarde;
            itemFolder.Commit();
            return await Task.FromResult(ZaakMapper.ToZaakEigenschap(itemFolder, caseTypeProperty, zgwUriDict)).ConfigureAwait(true);
        }

        public async Task<List<ZaakBesluit>> ZaakBesluitListAsync(Guid zaakUuid)
        {
            IDornenoItemFolder zaakFolder = _zgwItemSvc.GetCase(zaakUuid);
            string relItemType = App.Item.GetRelType("FOLDER", "CDECISION");

            // Get All the rel decision keys with no filter from Folder through CDecision relitem type
            // Eg of relKeys ReltypeKey:RelItemKey format, 5FAC39FA-16ED-4789-923DF6FDF091556A:12051040_134242:9~5FAC39FA-16ED-4789-923D-F6FDF091556A:14C0B2E1_123553:10
            string[] zaakRelKeys = zaakFolder.GetRelItemKeys("CDECISION", relItemType, true);

            return await Task.FromResult(ZaakMapper.ToZaakBesluitList(zaakFolder, zaakRelKeys, zgwUriDict)).ConfigureAwait(true);
        }

        public async Task<ZaakBesluit> ZaakBesluitReadAsync(Guid uuid, Guid zaakUuid)
        {
            IDornenoItemFolder zaakFolder = _zgwItemSvc.GetCase(zaakUuid);
            string relItemType = App.Item.GetRelType("FOLDER", "CDECISION");

            // The filter matches the related decision item key built from the uuid, so at most the
            // relation to that decision is returned.
            GetRelItemKeysParameters getRelItemKeysParameter = new GetRelItemKeysParameters()
            {
                FilterKeys = $"= '{Utility.ToItemKey(uuid)}'"
            };

            // Get the rel decision keys through filter
            string[] zaakRelKeys = zaakFolder.GetRelItemKeys("CDECISION", relItemType, true, getRelItemKeysParameter);

            if (zaakRelKeys == null || !zaakRelKeys.Any())
            {
                throw new NotFoundException($"ZaakBesluit not found with ZaakBesluit relation ID : '{uuid}' and Zaak ID : '{zaakUuid}'");
            }

            // Only the first matching relation key is used if several are returned.
            string zaakBesluitRelKey = zaakRelKeys[0];

            return await Task.FromResult(ZaakMapper.ToZaakBesluit(zaakFolder, zaakBesluitRelKey, zgwUriDict)).ConfigureAwait(true);
        }
    }
}
