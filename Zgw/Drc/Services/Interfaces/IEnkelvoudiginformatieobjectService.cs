/*
 * Declares the document operations on enkelvoudiginformatieobjecten: a paged list filtered by
 * identificatie and bronorganisatie, reading or downloading a given version, creation, locking,
 * unlocking, and full or partial update.
 */
using System;
using System.Threading.Tasks;
using System.Web.Http;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Drc.Interfaces;

namespace Dorneno.Zgw.Drc.Services.Interfaces
{
  public interface IEnkelvoudiginformatieobjectService : IBaseApiService
  {
    Task<Response> List([FromUri] string identificatie = null, [FromUri] string bronorganisatie = null, [FromUri] int? page = null);
    Task<EnkelvoudigInformatieObject> ReadAsync(Guid uuid, int? versie, string registratieOp);
    /// <summary>
    /// Because versie and registratieOp have defaults, a download can be requested by uuid alone.
    /// </summary>
    Task<FileResponse> DownloadAsync(Guid uuid, int? versie = default, string registratieOp = default);
    Task<EnkelvoudigInformatieObjectData> CreateAsync(EnkelvoudigInformatieObjectData body);
    Task<LockEnkelvoudigInformatieObject> LockAsync(LockEnkelvoudigInformatieObject body, Guid uuid);
    void UnlockAsync(UnlockEnkelvoudigInformatieObject body, Guid uuid);
    /// <summary>
    /// The body type carries lock data alongside the object fields.
    /// </summary>
    Task<EnkelvoudigInformatieObjectWithLockData> UpdateAsync(Guid uuid, EnkelvoudigInformatieObjectWithLockData body, bool isPartialUpdate);
  }
}
