/*
 * Declares updating a case status, reading one by UUID, and a paged listing filtered by owning
 * case and status type.
 */
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Zrc.Interfaces;
using System;
using System.Threading.Tasks;

namespace Dorneno.Zgw.Zrc.Services.Interface
{
    public interface IStatusService : IBaseApiService
    {
        Task<Status> UpdateAsync(Status statusBody);
        Task<Status> ReadAsync(Guid uuid);
        Task<StatusListAsyncResponse> ListAsync(Guid caseGuid, Uri statustype, int? page);
    }
}
