/*
 * Declares reading one link between an object and an informatieobject by uuid, listing links
 * filtered by their addresses, and creating a link.
 */
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Drc.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dorneno.Zgw.Drc.Services.Interfaces
{
  public interface IObjectinformatieobjectService : IBaseApiService
  {
    Task<ObjectInformatieObject> ReadAsync(Guid uuid);
    Task<ICollection<ObjectInformatieObject>> ListAsync(Uri @object, Uri informatieobject);
    Task<ObjectInformatieObject> CreateAsync(ObjectInformatieObject body);
  }
}
