/*
 * Declares reading, listing by case and information-object URLs, creating and updating the links
 * between cases and information objects.
 */
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Zrc.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dorneno.Zgw.Zrc.Services.Interface
{
    public interface IZaakinformatieobjectenService : IBaseApiService
    {
        Task<ZaakInformatieObject> ReadAsync(Guid uuid);
        Task<ICollection<ZaakInformatieObject>> ListAsync(Uri zaak, Uri informatieobject);
        Task<ZaakInformatieObject> CreateAsync(ZaakInformatieObject body);
        Task<ZaakInformatieObject> UpdateAsync(ZaakInformatieObject body);
    }
}
