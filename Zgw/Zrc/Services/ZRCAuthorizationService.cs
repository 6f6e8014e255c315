/*
 * Guards case registration operations by turning a case or case type into a claims authorization
 * model and passing it to the inherited Authorize, together with the component name and a set of
 * accepted claims. Case-based checks resolve a URL to a UUID, load the case folder, map it to its
 * case-type URL and build the model from that. Type-based checks build the model directly from the
 * case type's confidentiality level and URL. Update-style checks branch on the folder's
 * IsProcessed flag and narrow the accepted claims once a case is processed.
 * InitServiceFromController hands the controller context to both the base and the item service.
 */
using Dorneno.DornenoApp;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Base;
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.Mappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Dorneno.Zgw.Zrc.Services
{
    public class ZRCAuthorizationService : BaseAuthorizationService, IZRCAuthorizationService
    {
        public ZRCAuthorizationService(IClaimsAuthorizationService claimsAuthsvc, ITokenService tokenSvc, IZgwItemService itemSvc)
                                    : base(claimsAuthsvc, tokenSvc, itemSvc)
        {
        }

        public override void InitServiceFromController(ServiceContext serviceContext)
        {
            base.InitServiceFromController(serviceContext);
            // The item service receives the same controller context as the base, after the base
            // has been initialized.
            _zgwItemSvc.InitServiceFromController(serviceContext);
        }

        public async Task AuthorizeCaseCreateAsync(string zaakTypeUrl)
        {
            // new Uri throws on a null or malformed type URL before any lookup is made.
            Uri caseTypeUri = new Uri(zaakTypeUrl);
            var zaakType = await _zgwItemSvc.GetCaseType(caseTypeUri);

            if (zaakType != null)
            {
                // The model pairs the case type's confidentiality level, as text, with the type
                // URL exactly as the caller passed it.
                var authModel = new ClaimsAuthorizationModel(zaakType.Vertrouwelijkheidaanduiding.ToString(), zaakTypeUrl);
                Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.aanmaken" });
            }
        }

        public void AuthorizeCaseReadAsync(Guid uuid)
        {
            // Reading a case, its custom properties, its statuses and its results all use this
            // same case-based model and the single read claim.
            var authModel = GetClaimsAuthorizationModelForReadAsync(uuid);
            Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.lezen" });
        }

        public void AuthorizeCaseCustomPropertyReadAsync(Guid uuid)
        {
            ClaimsAuthorizationModel authModel = GetClaimsAuthorizationModelForReadAsync(uuid);
            Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.lezen" });
        }

        public void AuthorizeCaseCustomPropertyCreateAsync(Uri caseUri)
        {
            // The case URL is reduced to its UUID using the ZRC root from zgwUriDict and the
            // /zaken/ segment. The model comes from the read helper, but the update and
            // forced-update claims are what get passed.
            Guid uuid = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], caseUri, "/zaken/");
            ClaimsAuthorizationModel authModel = GetClaimsAuthorizationModelForReadAsync(uuid);
            Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.bijwerken", "zaken.geforceerd-bijwerken" });
        }

        public void AuthorizeStatusReadAsync(Guid uuid)
        {
            ClaimsAuthorizationModel authModel = GetClaimsAuthorizationModelForReadAsync(uuid);
            Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.lezen" });
        }

        public void AuthorizeResultReadAsync(Guid uuid)
        {
            ClaimsAuthorizationModel authModel = GetClaimsAuthorizationModelForReadAsync(uuid);
            Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.lezen" });
        }

        /// <summary>
        /// Runs synchronously: it loads the case folder by UUID and delegates to
        /// GetAuthorizationModel, which throws NotFoundException when no case-type URL can be
        /// mapped.
        /// </summary>
        private ClaimsAuthorizationModel GetClaimsAuthorizationModelForReadAsync(Guid uuid)
        {
            IDornenoItemFolder zaakEntity = this._zgwItemSvc.GetCase(uuid);
            return GetAuthorizationModel(zaakEntity, uuid);
        }

        public void AuthorizeCaseReadAsync(Uri caseUrl)
        {
            var uuid = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], caseUrl, "/zaken/");
            // Delegates to the Guid overload, so reads by URL and by UUID share one check.
            AuthorizeCaseReadAsync(uuid);
        }

        /// <summary>
        /// Validates case create claim or case update claim or force update claim depending on whether
        /// the Zaak is processed
        /// </summary>
        public void AuthorizeLinkCaseToCaseDocumentCreateAsync(Uri caseUrl)
        {
            var uuid = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], caseUrl, "/zaken/");
            // Passing true adds the case-create claim to the accepted set, unless the case is
            // already processed.
            AuthorizeCaseUpdateAsync(uuid, true);
        }

        /// <summary>
        /// Validates if update claim or force update claim depending on whether the Zaak is processed
        /// </summary>
        public void AuthorizeLinkCaseToCaseDocumentUpdateAsync(Uri caseUrl)
        {
            var uuid = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], caseUrl, "/zaken/");
            // Keeps the default false, so only the update and forced-update claims apply here.
            AuthorizeCaseUpdateAsync(uuid);
        }

        public void AuthorizeCaseUpdateAsync(Guid uuid, bool checkCaseCreateClaim = false)
        {
            // The folder is loaded here instead of through the read helper because its IsProcessed
            // flag chooses the claim set below.
            IDornenoItemFolder zaakEntity = this._zgwItemSvc.GetCase(uuid);
            var authModel = GetAuthorizationModel(zaakEntity, uuid);

            // A processed case accepts only the forced-update claim, whatever checkCaseCreateClaim
            // says; the early return skips both branches below.
            if (zaakEntity.IsProcessed == true)
            {
                Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.geforceerd-bijwerken" });
                return;
            }

            if (checkCaseCreateClaim)   // is used to validate a selective relaxed update claim. We validate if the user has a case:create claim and then a force update or update claim.
            {
                Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.aanmaken", "zaken.geforceerd-bijwerken", "zaken.bijwerken" });
            }
            else
            {
                Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.geforceerd-bijwerken", "zaken.bijwerken" });
            }
        }

        public void AuthorizeCaseDeleteAsync(Guid uuid)
        {
            // Delete uses the same case-to-model mapping as the reads but passes the delete claim.
            IDornenoItemFolder zaakEntity = this._zgwItemSvc.GetCase(uuid);
            ClaimsAuthorizationModel authModel = GetAuthorizationModel(zaakEntity, uuid);
            Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.verwijderen" });
        }

        public async Task AuthorizeCaseListAsync(Uri zaakTypeUrl)
        {
            // Unlike AuthorizeCaseCreateAsync, this method receives a Uri directly, so there is no
            // parsing step; the model stores zaakTypeUrl.ToString().
            var zaakType = await _zgwItemSvc.GetCaseType(zaakTypeUrl);
            if (zaakType != null)
            {
                var authModel = new ClaimsAuthorizationModel(zaakType.Vertrouwelijkheidaanduiding.ToString(), zaakTypeUrl.ToString());
                Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.lezen" });
            }
        }

        /// <summary>
        /// Method to get all casetypes based on case claims
        /// </summary>
        public async Task<IList<Uri>> GetAuthorizedCaseTypesListAsync()
        {
            // Stays empty when the caller holds all authorizations, and that empty list is what
            // gets returned in that case.
            IList<Uri> caseTypeList = new List<Uri>();

            // No case type is set on this request model; the claims service is asked which types
            // this application id may read.
            var requestModel = new ClaimsAuthorizationModel
            {
                ZgwComponent = "Zaakregistratiecomponent",
                Claims = new[] { "zaken.lezen"},
                ApplicationId = GetAppicationId()
            };

            var authorizedTypes = _claimsAuthorizationService.GetAuthorizedTypesAgainstClaims(requestModel);

            if (!authorizedTypes.HasAllAuthorizations)
            {
                // Each key is a case-type reference and each value the confidentiality level
                // granted for it. A type is kept only when the granted level is at least the case
                // type's own Vertrouwelijkheidaanduiding.
                foreach (var item in authorizedTypes.TypesWithConfidentiality)
                {
                    try
                    {
                        var caseType = await _zgwItemSvc.GetCaseType(item.Key);
                        if (item.Value >= caseType.Vertrouwelijkheidaanduiding)
                        {
                            caseTypeList.Add(caseType.Url);
                        }                        
                    }
                    catch (Exception ex)
                    {
                        // A failure while fetching or comparing one type is traced and that type
                        // is skipped, so the remaining types are still checked.
                        Trace.TraceError(ex.Message);
                    }
                }

                // Runs only on the restricted path: if no type survived the filter,
                // ForbiddenException is thrown instead of returning an empty list.
                if(caseTypeList?.Any() != true)
                {
                    throw new ForbiddenException("Unauthorized.");
                }
            }
            
            return caseTypeList;
        }

        /// <summary>
        /// Maps the case folder to its case-type URL through ZaakMapper, using App and zgwUriDict.
        /// A null or empty result throws NotFoundException naming the UUID; otherwise the overload
        /// taking the URL string builds the model.
        /// </summary>
        private ClaimsAuthorizationModel GetAuthorizationModel(IDornenoItemFolder itemFolder, Guid uuid)
        {
            var zaakTypeUrl = ZaakMapper.GetZaakTypeUrl(itemFolder, App, zgwUriDict);

            if (string.IsNullOrEmpty(zaakTypeUrl))
            {
                throw new NotFoundException($"ZaakType information not found for Uuid:'{uuid}'");
            }

            return GetAuthorizationModel(itemFolder, zaakTypeUrl);
        }

        /// <summary>
        /// Validates claims for ResultCreate and ResultUpdate
        /// </summary>
        public void AuthorizeResultUpdateAsync(string zaakUri)
        {
            // A null or empty URL is rejected with BadRequestException before parsing; a malformed
            // one still throws from new Uri.
            if (string.IsNullOrEmpty(zaakUri))
                throw new BadRequestException("Zaak url is empty.");

            var uuid = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], new Uri(zaakUri), "/zaken/");
            IDornenoItemFolder zaakEntity = this._zgwItemSvc.GetCase(uuid);
            var authModel = GetAuthorizationModel(zaakEntity, uuid);

            // Once processed, only the forced-update claim is passed; otherwise either forced
            // update or plain update is accepted.
            if (zaakEntity.IsProcessed == true)
            {
                Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.geforceerd-bijwerken" });
                return;
            }

            Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.geforceerd-bijwerken", "zaken.bijwerken" });
        }

        /// <summary>
        /// Validates claims for StatusCreate and StatusUpdate
        /// </summary>
        public void AuthorizeStatusUpdateAsync(string zaakUri)
        {
            if (string.IsNullOrEmpty(zaakUri))
                throw new BadRequestException("Zaak url is empty.");

            var uuid = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], new Uri(zaakUri), "/zaken/");
            // Unlike the other case checks, the folder comes straight from the expiring item
            // cache, looked up by the UUID's item key under the FOLDER type.
            IDornenoItemFolder zaakEntity = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(uuid.ToItemKey(), App, "FOLDER") as IDornenoItemFolder;
            var authModel = GetAuthorizationModel(zaakEntity, uuid);

            // A processed case is checked against the reopen claim only; an open case also accepts
            // adding statuses or creating cases.
            if (zaakEntity.IsProcessed == true)
            {
                Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.heropenen" });
                return;
            }

            Authorize(authModel, "Zaakregistratiecomponent", new string[] { "zaken.statussen.toevoegen", "zaken.aanmaken", "zaken.heropenen" });
        }
    }
}
