/*
 * Sets, reads and lists the result of a case. A result type URL from the request is turned into an
 * id and matched against the results of the case's case type. The matching description is then
 * written into the folder field mapped to "resultaat". Each call loads the case folder through the
 * item service. ResultatenMapper builds every response from that folder and the base URLs in
 * zgwUriDict.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Services.Interface;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Zrc.Mappers;
using Dorneno.DornenoDoc;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Exceptions;
using Dorneno.DornenoDoc.Ztc;

namespace Dorneno.Zgw.Zrc.Services
{
    public class ResultatenService : Base.Services.BaseApiService, IResultatenService
    {
        IZgwItemService _zgwItemSvc;

        public ResultatenService(IZgwItemService itemSvc)
        {
            _zgwItemSvc = itemSvc;
        }

        public override void InitServiceFromController(Base.ServiceContext serviceContext)
        {
            base.InitServiceFromController(serviceContext);
            // The item service gets the same context as this service, so that case lookups run
            // under it.
            _zgwItemSvc.InitServiceFromController(serviceContext);
        }

        public async Task<Resultaat> UpdateAsync(Resultaat resultBody, Guid? uuid)
        {
            // The id is taken from the resultaattype URL under the zaaktypenUrl base and the
            // "/resultaattypen/" segment. An empty Guid is rejected as an invalid id.
            Guid resultTypeId = Utility.GetUuidFromUrl(zgwUriDict["zaaktypenUrl"], new Uri(resultBody.Resultaattype), "/resultaattypen/");
            if (resultTypeId == Guid.Empty)
            {
                throw new Exceptions.BadRequestException("Resultaattype url with invalid id.");
            }

            Guid caseId = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], new Uri(resultBody.Zaak), "/zaken/");
            IDornenoItemFolder zaakFolder = _zgwItemSvc.GetCase(caseId);
            ZtcInfo ztcInfo = ZtcCommon.GetZtcCaseTypeInfo(zaakFolder); 
            // Ids are compared ignoring case against the Guid's string form, so a stored id in
            // upper case still matches. A missing case type, result list or match all give null,
            // and all of these end as "Result not found".
            string resultTypeDescr = ztcInfo?.CaseType?.CaseTypeResults?.Results?.Where(r => string.Compare(resultTypeId.ToString(), r.ResultId, true) == 0)?.FirstOrDefault()?.Description;
            if (resultTypeDescr == null)
            {
                throw new Exceptions.BadRequestException("Result not found");
            }

            // The folder field that holds the result comes from the form field map, and nothing is
            // written when no mapping exists.
            var resultFieldName = zaakFolder.FormFields.GetDornenoFieldFromFieldMap("resultaat");
            if (string.IsNullOrEmpty(resultFieldName))
            {
                throw new Dorneno.Zgw.Exceptions.MappingNotFoundException("resultaat");
            }

            // The description text is stored, not the id. Commit saves it before the response is
            // mapped from the same folder.
            zaakFolder.ItemDataRow[resultFieldName] = resultTypeDescr;
            zaakFolder.Commit();
            // Task.FromResult wraps a value that is already computed, so the mapping runs
            // synchronously before the await.
            return await Task.FromResult(ResultatenMapper.ToResultaat(zaakFolder, zgwUriDict)).ConfigureAwait(true);
        }

        public async Task<Resultaat> ReadAsync(Guid guid)
        {
            IDornenoItemFolder itemFolder = _zgwItemSvc.GetCase(guid);
            Resultaat result = await Task.FromResult(ResultatenMapper.ToResultaat(itemFolder, zgwUriDict)).ConfigureAwait(true);
            // A null from the mapper counts as a case that has no result yet and becomes a
            // not-found error.
            if (result == null)
            {
                throw new Exceptions.NotFoundException("Case with Id : " + itemFolder.ItemKey + " has no result yet");
            }
            return result;
        }

        public async Task<ResultaatListAsyncResponse> ListAsync(Guid caseGuid, Uri resultType, int? page)
        {
            IDornenoItemFolder di = _zgwItemSvc.GetCase(caseGuid);
            string resTypeId = string.Empty;
            if (resultType != null)
            {
                // Without a resultType the filter passed to the mapper stays an empty string.
                resTypeId = DornenoGlobal.ConvertNullAndTrim(Utility.GetUuidFromUrl(zgwUriDict["zaaktypenUrl"], resultType, "/resultaattypen/"));
            }
            return await Task.FromResult(ResultatenMapper.ToResultaatListAsyncResponse(di, resTypeId, zgwUriDict)).ConfigureAwait(true);
        }
    }
}
