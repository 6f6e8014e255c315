/*
 * Builds controllers and their services by hand. GetService looks an interface up in a fixed table
 * or accepts any concrete ApiController. Create then calls the constructor with the most
 * parameters and resolves each parameter through GetService again. Nothing is cached or disposed,
 * so every resolution makes a fresh object graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Dependencies;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Drc.Services;
using Dorneno.Zgw.Drc.Services.Interfaces;
using Dorneno.Zgw.Zrc.Services;
using Dorneno.Zgw.Zrc.Services.Interface;

namespace Dorneno.Zgw.Zrc.Web
{
    /// <summary>
    /// Creates the controllers and, for each, new instances of the services they take (each service
    /// is started from the controller's request context before use).
    /// </summary>
    public class ZgwDependencyResolver : IDependencyResolver
    {
        /// <summary>
        /// Maps each service interface to its single implementation; an interface not listed here
        /// resolves to null.
        /// </summary>
        private static readonly Dictionary<Type, Type> s_Services = new Dictionary<Type, Type>
        {
            { typeof(IZaakService), typeof(ZaakService) },
            { typeof(IStatusService), typeof(StatusService) },
            { typeof(IResultatenService), typeof(ResultatenService) },
            { typeof(IZaakinformatieobjectenService), typeof(ZaakinformatieobjectenService) },
            { typeof(IZRCAuthorizationService), typeof(ZRCAuthorizationService) },
            { typeof(IEnkelvoudiginformatieobjectService), typeof(EnkelvoudiginformatieobjectService) },
            { typeof(IObjectinformatieobjectService), typeof(ObjectinformatieobjectService) },
            { typeof(IDRCAuthorizationService), typeof(DRCAuthorizationService) },
            { typeof(IZgwItemService), typeof(ZgwItemService) },
            { typeof(IClaimsAuthorizationService), typeof(ClaimsAuthorizationService) },
            { typeof(ITokenService), typeof(TokenService) },
        };

        /// <summary>A new instance of a service interface or a controller; null for other types (Web API's defaults apply).</summary>
        public object GetService(Type serviceType)
        {
            Type type;
            if (s_Services.TryGetValue(serviceType, out type))
                return Create(type);
            // Any concrete ApiController subclass is built without being listed in the table.
            return typeof(ApiController).IsAssignableFrom(serviceType) && !serviceType.IsAbstract ? Create(serviceType) : null;
        }

        private object Create(Type type)
        {
            // The widest constructor wins; among several with the same count, GetConstructors'
            // order decides. A type with no public constructor makes First throw
            // InvalidOperationException.
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            // Parameters resolve recursively, and a parameter type that is neither listed nor a
            // controller gets null. Example: a controller taking IZaakService gets a new
            // ZaakService, which is built from its own widest constructor in the same way.
            return ctor.Invoke(ctor.GetParameters().Select(p => GetService(p.ParameterType)).ToArray());
        }

        /// <summary>
        /// Offers no multiple-instance services of its own.
        /// </summary>
        public IEnumerable<object> GetServices(Type serviceType) { return Enumerable.Empty<object>(); }

        /// <summary>
        /// The resolver serves as its own scope, which works because it keeps no per-instance
        /// state.
        /// </summary>
        public IDependencyScope BeginScope() { return this; }

        /// <summary>
        /// Nothing to release, since created objects are not tracked.
        /// </summary>
        public void Dispose() { }
    }
}
