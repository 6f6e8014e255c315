using System;
using System.Collections.Generic;
using System.Linq;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Zrc.Interfaces;

namespace Dorneno.Zgw.Zrc.Mappers
{
    /// <summary>A case's result is the result type whose description its mapped result field holds; it has the case's uuid.</summary>
    public static class ResultatenMapper
    {
        /// <summary>Null when the case has no result.</summary>
        public static Resultaat ToResultaat(IDornenoItemFolder zaakFolder, Dictionary<string, string> uriDict)
        {
            string description = zaakFolder.GetStringDornenoFieldValueFromFieldMap("resultaat", false, false);
            if (string.IsNullOrEmpty(description))
                return null;
            Guid uuid = new Guid(zaakFolder.ItemKey);
            var resultType = zaakFolder.CaseType?.CaseTypeResults?.Results?.FirstOrDefault(r => string.Equals(r.Description, description, StringComparison.OrdinalIgnoreCase));
            return new Resultaat
            {
                Url = Utility.BuildEntityUrl(uriDict["zrcRootUri"], uuid, "resultaten").ToString(),
                Uuid = uuid,
                Zaak = Utility.BuildEntityUrl(uriDict["zrcRootUri"], uuid, "zaken").ToString(),
                Resultaattype = resultType == null ? null : Utility.BuildEntityUrl(uriDict["zaaktypenUrl"], new Guid(resultType.ResultId), "resultaattypen").ToString(),
            };
        }

        /// <summary>The case's result, when it has one of the result type asked (any when resultTypeId is empty).</summary>
        public static ResultaatListAsyncResponse ToResultaatListAsyncResponse(IDornenoItemFolder zaakFolder, string resultTypeId, Dictionary<string, string> uriDict)
        {
            var response = new ResultaatListAsyncResponse();
            Resultaat result = ToResultaat(zaakFolder, uriDict);
            if (result != null && (string.IsNullOrEmpty(resultTypeId) || (result.Resultaattype ?? string.Empty).EndsWith(resultTypeId, StringComparison.OrdinalIgnoreCase)))
                response.Results.Add(result);
            response.Count = response.Results.Count;
            return response;
        }
    }
}
