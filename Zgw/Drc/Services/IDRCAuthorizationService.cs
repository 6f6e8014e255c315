/*
 * Declares the authorization checks for creating, reading and updating informatieobjecten and for
 * creating and listing objectinformatieobjecten; only the create check, keyed by type URL, returns
 * a task.
 */
using System;
using System.Threading.Tasks;
using Dorneno.Zgw.Base;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Drc.Services.Interfaces;


namespace Dorneno.Zgw.Drc.Services
{
  public interface IDRCAuthorizationService : IBaseApiService
  {
    Task AuthorizeInformatieObjectCreateAsync(string typeUrl);
    void AuthorizeInformatieObjectReadAsync(Guid uuid);
    void AuthorizeInformatieObjectUpdateAsync(Guid uuid);
    void AuthorizeObjectinformatieObjectCreateAsync(Uri informatieobjectUri);
    void AuthorizeObjectInformatieObjectListAsync(Uri informatieobjectUri);
  }
}
