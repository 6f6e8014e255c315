/*
 * Authorizes document registry requests by building a ClaimsAuthorizationModel from a
 * confidentiality level and an informatieobjecttype URL, then passing it to the inherited
 * Authorize with the component name and one scope. Create checks use the informatieobjecttype
 * fetched from the request's URL. Read, update and list checks load the case document by uuid,
 * taking the uuid from a URL under drcRootUri where needed, and go through GetAuthorizationModel.
 * That method resolves the confidentiality from an expiring cache, then from the document's
 * container metadata, then from the informatieobjecttype itself. A value found in either of the
 * last two places is cached for ten minutes.
 */
using Dorneno.DornenoDoc;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;
using System;
using System.Threading.Tasks;
using System.Web;

namespace Dorneno.Zgw.Drc.Services
{
    public class DRCAuthorizationService : BaseAuthorizationService, IDRCAuthorizationService {
        private const string CONFIDENTIALITYFIELD = "TEXT4";

        public DRCAuthorizationService(IClaimsAuthorizationService claimsAuthsvc, ITokenService tokenSvc, IZgwItemService itemSvc) 
            :  base(claimsAuthsvc, tokenSvc, itemSvc){} 
        /// <summary>
        /// The type is fetched from the given URL. When it cannot be found, no requirements are
        /// built, Authorize is not called, and the method returns normally.
        /// </summary>
        public async Task AuthorizeInformatieObjectCreateAsync(string informatieobjecttypeUrl) {
            InformatieObjectType informatieObjectType = await _zgwItemSvc.GetInformatieObjectType(new Uri(informatieobjecttypeUrl));
            if (informatieObjectType != null) {
                ClaimsAuthorizationModel requirements = new ClaimsAuthorizationModel(informatieObjectType.Vertrouwelijkheidaanduiding.ToString(), informatieobjecttypeUrl);
                Authorize(requirements, "Documentregistratiecomponent", new string[] { "documenten.aanmaken" });
            }
        }

        public void AuthorizeObjectinformatieObjectCreateAsync(Uri informatieobjectUri)
        {
            // The uuid is the part of the URL that follows drcRootUri and the
            // /enkelvoudiginformatieobjecten/ segment.
            var uuid = Utility.GetUuidFromUrl(zgwUriDict["drcRootUri"], informatieobjectUri, "/enkelvoudiginformatieobjecten/");
            var itemDocument = _zgwItemSvc.GetCaseDocument(uuid);
            // As with create, an unknown document skips the check instead of failing it.
            if (itemDocument != null)
            {
                ClaimsAuthorizationModel requirements = GetAuthorizationModel(itemDocument, uuid);
                Authorize(requirements, "Documentregistratiecomponent", new string[] { "documenten.aanmaken" });
            }
        }

        public void AuthorizeInformatieObjectReadAsync(Guid uuid)
        {
            // Unlike the URI-based create, there is no null check here, so a missing document goes
            // straight into GetAuthorizationModel.
            IDornenoItemDocument itemDocument = _zgwItemSvc.GetCaseDocument(uuid);
            ClaimsAuthorizationModel requirements = GetAuthorizationModel(itemDocument, uuid);
            Authorize(requirements, "Documentregistratiecomponent", new string[] { "documenten.lezen" }); 
        }

        public void AuthorizeInformatieObjectUpdateAsync(Guid uuid)
        {
            IDornenoItemDocument itemDocument = _zgwItemSvc.GetCaseDocument(uuid);
            ClaimsAuthorizationModel requirements = GetAuthorizationModel(itemDocument, uuid);
            Authorize(requirements, "Documentregistratiecomponent", new string[] { "documenten.bijwerken" });
        }

        public void AuthorizeObjectInformatieObjectListAsync(Uri informatieobjectUri)
        {
            // Listing by an object URL is authorized as a read of that single document, so it
            // needs the documenten.lezen scope.
            Guid uuid = Utility.GetUuidFromUrl(zgwUriDict["drcRootUri"], informatieobjectUri, "/enkelvoudiginformatieobjecten/");
            this.AuthorizeInformatieObjectReadAsync(uuid);
        }

        /// <summary>
        /// The type URL is required first; without it a NotFoundException is thrown before any
        /// confidentiality lookup.
        /// </summary>
        private ClaimsAuthorizationModel GetAuthorizationModel(IDornenoItemDocument itemDocument, Guid uuid)
        {
            string informatieobjectTypeUrl = _zgwItemSvc.GetInformatieobjectTypeUrl(itemDocument, App, zgwUriDict);
            if (string.IsNullOrEmpty(informatieobjectTypeUrl))
            {
                throw new NotFoundException($"InformatieobjectTypeUrl information not found for Uuid:'{uuid}'");
            }
            string confidentialityLevel = null;
            // The key is per document uuid, so every check on the same document within the cache
            // window reuses one value.
            string confidentialityCacheKey = $"ZGW_CaseDocument_{uuid}_DocumentType_Confidentiality";
            object confidentialityCacheLooupObject = App.Cache.ExpiringCache[confidentialityCacheKey];
            if (confidentialityCacheLooupObject != null)
            {
                confidentialityLevel = confidentialityCacheLooupObject.ToString();
            }
            else if (itemDocument?.Container?.MetaDataItem != null)
            {
                // Spaces become underscores so stored text such as "zeer geheim" matches the enum
                // name form "zeer_geheim".
                confidentialityLevel = DornenoGlobal.ConvertNullAndTrim(itemDocument.Container.MetaDataItem.ItemDataRow[CONFIDENTIALITYFIELD])?.Replace(' ', '_');
                if (string.IsNullOrEmpty(confidentialityLevel))
                {
                    // An empty metadata field falls back to the most restrictive level, and that
                    // fallback is cached like a real value.
                    confidentialityLevel = Vertrouwelijkheidaanduiding.zeer_geheim.ToString();
                    System.Diagnostics.Trace.TraceWarning("Confidentiality is not set with DocumentType Book Metadata item with ItemKey : " + (itemDocument?.Container?.MetaDataItem.ItemKey) + ", so considering it Very Secure");
                }
                // Insert with NoAbsoluteExpiration and a ten-minute TimeSpan gives a sliding
                // expiration: each read within ten minutes keeps the entry alive.
                App.Cache.ExpiringCache.Insert(confidentialityCacheKey, confidentialityLevel, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, 10, 0));
            }
            else
            {
                // The async type lookup runs on a thread-pool thread and this synchronous method
                // blocks on its result.
                var informatieobjectType = Task.Run(async () => await _zgwItemSvc.GetInformatieObjectType(new Uri(informatieobjectTypeUrl))).Result;
                if (informatieobjectType == null)
                {
                    throw new Exception($"Unable to retrieve DocumentType Confidentiality for Uuid:'{uuid}'");
                }
                confidentialityLevel = informatieobjectType.Vertrouwelijkheidaanduiding.ToString();
                App.Cache.ExpiringCache.Insert(confidentialityCacheKey, confidentialityLevel, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, 10, 0));
            }
            // This also catches a cached entry whose text is empty.
            if (string.IsNullOrEmpty(confidentialityLevel))
            {
                throw new Exception($"Unable to retrieve DocumentType Confidentiality for Uuid:'{uuid}'");
            }
            return new ClaimsAuthorizationModel(confidentialityLevel, informatieobjectTypeUrl);
        }
    }
}
