/*
 * Declares the case operations: read, search, create, full or partial update, and delete. It also
 * covers reading and updating a case's properties and reading its decisions, each scoped by the
 * case UUID.
 */
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Zrc.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dorneno.Zgw.Zrc.Services.Interface
{
    public interface IZaakService : IBaseApiService
    {
        Task<Zaak> ReadAsync(Guid uuid);
        /// <summary>
        /// Takes an optional list of case-type URLs, the same shape that
        /// GetAuthorizedCaseTypesListAsync returns.
        /// </summary>
        Task<ZaakListAsyncResponse> ReadListAsync(ZaakZoek zaakZoek, int? page, IList<Uri> authorisedCaseTypes = null);
        Task DeleteAsync(Guid uuid);
        Task<Zaak> CreateAsync(Zaak body);
        Task<Zaak> UpdateAsync(Zaak zaakBody, Guid uuid, bool isPartialUpdate);
        Task<ZaakEigenschap> PropertyReadAsync(Guid uuid, Guid zaakUuid);
        Task<List<ZaakEigenschap>> PropertyListAsync(Guid zaakUuid);
        Task<ZaakEigenschap> PropertyUpdateAsync(ZaakEigenschap body, Guid zaakUuid);
        Task<List<ZaakBesluit>> ZaakBesluitListAsync(Guid zaakUuid);
        Task<ZaakBesluit> ZaakBesluitReadAsync(Guid uuid, Guid zaakUuid);
    }
}
