using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dorneno.DornenoApp;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Base.Models;
using Dorneno.Zgw.Base.Services;

namespace Dorneno.Zgw.Common
{
    /// <summary>Items of the platform by uuid and type, and the case and document types of the case-type books.</summary>
    public interface IZgwItemService : IBaseApiService
    {
        /// <summary>NotFoundException when there is no item of the type (any type when empty) with this key.</summary>
        IDornenoItem GetItem(Guid uuid, string itemType);
        IDornenoItem GetItem(string itemKey, string itemType);
        IDornenoItemFolder GetCase(Guid uuid);
        /// <summary>The document holding the blob of a document uuid; null when there is none.</summary>
        IDornenoItemDocument GetCaseDocument(Guid uuid);
        /// <summary>Null when no case-type book has this case type.</summary>
        Task<ZaakType> GetCaseType(Uri zaakTypeUrl);
        string GetCaseTypeContainerKey(Uri zaakTypeUrl);
        Task<InformatieObjectType> GetInformatieObjectType(Uri informatieobjecttypeUrl);
        string GetInformatieobjectTypeUrl(IDornenoItemDocument document, App app, Dictionary<string, string> uriDict);
    }
}
