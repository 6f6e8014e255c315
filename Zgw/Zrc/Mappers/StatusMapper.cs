using System;
using System.Collections.Generic;
using System.Linq;
using Dorneno.DornenoApp;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Zrc.Interfaces;

namespace Dorneno.Zgw.Zrc.Mappers
{
    /// <summary>
    /// A case's status is the status type whose description its mapped status field holds; the
    /// status has the case's uuid and the time of the case's last change.
    /// </summary>
    public static class StatusMapper
    {
        /// <summary>Null when the case has no status.</summary>
        public static Status ToStatus(IDornenoItemFolder zaakFolder, App app, Dictionary<string, string> uriDict)
        {
            string description = zaakFolder.GetStringDornenoFieldValueFromFieldMap("status", false, false);
            if (string.IsNullOrEmpty(description))
                return null;
            Guid uuid = new Guid(zaakFolder.ItemKey);
            var statusType = zaakFolder.CaseType?.CaseTypeStatusses?.Statusses?.FirstOrDefault(s => string.Equals(s.Description, description, StringComparison.OrdinalIgnoreCase));
            return new Status
            {
                Url = Utility.BuildEntityUrl(uriDict["zrcRootUri"], uuid, "statussen").ToString(),
                Uuid = uuid,
                Zaak = Utility.BuildEntityUrl(uriDict["zrcRootUri"], uuid, "zaken").ToString(),
                Statustype = statusType == null ? null : Utility.BuildEntityUrl(uriDict["zaaktypenUrl"], new Guid(statusType.StatusId), "statustypen").ToString(),
                DatumStatusGezet = zaakFolder.GetDateDornenoFieldValueFromFieldMap("ITEM_TIMESTAMP", true),
            };
        }

        /// <summary>The case's status, when it has one of the status type asked (any when statusTypeId is empty).</summary>
        public static StatusListAsyncResponse ToStatusListAsyncResponse(IDornenoItemFolder zaakFolder, string statusTypeId, App app, Dictionary<string, string> uriDict)
        {
            var response = new StatusListAsyncResponse();
            Status status = ToStatus(zaakFolder, app, uriDict);
            if (status != null && (string.IsNullOrEmpty(statusTypeId) || (status.Statustype ?? string.Empty).EndsWith(statusTypeId, StringComparison.OrdinalIgnoreCase)))
                response.Results.Add(status);
            response.Count = response.Results.Count;
            return response;
        }
    }
}
