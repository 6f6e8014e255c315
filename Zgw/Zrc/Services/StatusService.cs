/*
 * Moves a case to a new status, and reads or lists its status. UpdateAsync resolves the status
 * type from the request URL and finds it among the statuses of the case's case type. It writes
 * that status's description into the folder field mapped to "status". The status with the highest
 * sequence closes the case, which is allowed only once a result is set. Any other status given to
 * a processed case reopens it. All changes are saved by one Commit before StatusMapper builds the
 * response.
 */
using System;
using Dorneno.DornenoItem;
using Dorneno.DornenoDoc;
using System.Threading.Tasks;
using Dorneno.Zgw.Zrc.Interfaces;
using Dorneno.Zgw.Zrc.Services.Interface;
using Dorneno.Zgw.Zrc.Mappers;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Base.Services;
using Dorneno.DornenoDoc.Ztc;
using System.Linq;
using Dorneno.Zgw.Exceptions;

namespace Dorneno.Zgw.Zrc.Services
{
    public class StatusService : BaseApiService, IStatusService
    {
        IZgwItemService _zgwItemSvc;

        public StatusService(IZgwItemService itemSvc)
        {
            _zgwItemSvc = itemSvc;
        }

        public override void InitServiceFromController(Base.ServiceContext serviceContext)
        {
            base.InitServiceFromController(serviceContext);
            _zgwItemSvc.InitServiceFromController(serviceContext);
        }

        public async Task<Status> UpdateAsync(Status statusBody)
        {
            if (statusBody == null)
            {
                throw new BadRequestException("Empty status body.");
            }

            // The status type id comes from the statustype URL under zaaktypenUrl and
            // "/statustypen/", and an empty Guid is rejected.
            Guid statusTypeId = Utility.GetUuidFromUrl(zgwUriDict["zaaktypenUrl"], new Uri(statusBody.Statustype), "/statustypen/");

            if (statusTypeId == Guid.Empty)
            {
                throw new Exceptions.BadRequestException("Status url with invalid id.");
            }

            Guid caseId = Utility.GetUuidFromUrl(zgwUriDict["zrcRootUri"], new Uri(statusBody.Zaak), "/zaken/");
            IDornenoItemFolder zaakFolder = _zgwItemSvc.GetCase(caseId);
            ZtcInfo ztcInfo = ZtcCommon.GetZtcCaseTypeInfo(zaakFolder);
            // The lookup matches ignoring case against the Guid string and gives null when the
            // case type or its status list is missing.
            CaseTypeStatus requestStatusType = ztcInfo?.CaseType?.CaseTypeStatusses?.Statusses?.Where(r => string.Compare(statusTypeId.ToString(), r.StatusId, true) == 0)?.FirstOrDefault();
            // Null when the status list is empty or the case type info is missing; the lookup above
            // is null then too, so "Status not found" is thrown.
            int? maxStatusValue = ztcInfo?.CaseType?.CaseTypeStatusses?.Statusses?.Max(s => (int?)s.Sequence);

            if (requestStatusType == null)
            {
                throw new Exceptions.BadRequestException("Status not found");
            }

            // Closing depends on sequence alone. With sequences 1, 2 and 3 only the type with
            // sequence 3 closes the case, and if two types share the top sequence, either one
            // closes it.
            bool closeTheCase = requestStatusType.Sequence == maxStatusValue;
            // The mapping is checked before any field changes, so a failure here leaves the folder
            // untouched.
            string caseStatusFieldName = zaakFolder.GetDornenoFieldFromFieldMap("status");
            if (string.IsNullOrEmpty(caseStatusFieldName))
            {
                throw new Dorneno.Zgw.Exceptions.MappingNotFoundException("status");
            }

            if (closeTheCase)
            {
                // The result check also runs before any change is made, so a refused close writes
                // nothing.
                if (ServiceCommon.IsCaseAtEmptyOrDefaultResult(zaakFolder))
                {
                    throw new Exceptions.BadRequestException("The current request can not be processed because there is no Result set with the case and this request is trying to close the case by updating it with the last status.");
                }

                // Closing marks the folder as processed, stores DatumStatusGezet as the end date
                // and turns math macros off on the folder before the commit.
                zaakFolder.ItemDataRow["PROCESSED"] = "1";
                zaakFolder.SetItemFieldForFieldMap(statusBody.DatumStatusGezet, "einddatum", false, false, false);
                zaakFolder.DisableMathMacros = true;
            }
            else if (zaakFolder.IsProcessed)
            {
                // Any other status reopens a processed case: it is no longer processed and has no
                // end date.
                zaakFolder.ItemDataRow["PROCESSED"] = "0";
                zaakFolder.SetItemFieldForFieldMap(null, "einddatum", false, false, false);
            }

            // The description is set after the processed state, so the single Commit saves the
            // status, flag and end date together.
            zaakFolder.ItemDataRow[caseStatusFieldName] = requestStatusType.Description;
            zaakFolder.Commit();
            return await Task.FromResult(StatusMapper.ToStatus(zaakFolder, App, zgwUriDict)).ConfigureAwait(true);
        }

        public async Task<Interfaces.Status> ReadAsync(Guid guid)
        {
            IDornenoItemFolder dornenoCaseFolder = _zgwItemSvc.GetCase(guid);
            // Unlike the result read, no null check is made here, so the mapper's output is
            // returned as it is.
            return await Task.FromResult(StatusMapper.ToStatus(dornenoCaseFolder, App, zgwUriDict)).ConfigureAwait(true);
        }

        public async Task<StatusListAsyncResponse> ListAsync(Guid caseGuid, Uri statustype, int? page)
        {
            IDornenoItemFolder di = _zgwItemSvc.GetCase(caseGuid);
            string statTypeId = string.Empty;
            if (statustype != null)
            {
                // Without a statustype the filter stays an empty string.
                statTypeId = DornenoGlobal.ConvertNullAndTrim(Utility.GetUuidFromUrl(zgwUriDict["zaaktypenUrl"], statustype, "/statustypen/"));
            }
            return await Task.FromResult(StatusMapper.ToStatusListAsyncResponse(di, statTypeId, App, zgwUriDict)).ConfigureAwait(true);
        }
    }
}
