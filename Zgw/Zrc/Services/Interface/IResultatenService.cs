/*
 * Declares updating a case result, reading one by UUID, and a paged listing filtered by owning
 * case and result type.
 */
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Zrc.Interfaces;
using System;
using System.Threading.Tasks;

namespace Dorneno.Zgw.Zrc.Services.Interface
{
    public interface IResultatenService : IBaseApiService
    {
        Task<Resultaat> UpdateAsync(Resultaat resultBody, Guid? uuid = null);
        Task<Resultaat> ReadAsync(Guid uuid);
        Task<ResultaatListAsyncResponse> ListAsync(Guid caseGuid, Uri resultaattype, int? page);
    }
}
