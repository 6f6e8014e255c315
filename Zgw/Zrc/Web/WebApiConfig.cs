/*
 * Sets up routing, error handling, JSON output and object creation for the Web API app.
 */
using System.Web.Http;
using System.Web.Http.Routing;
using Dorneno.Zgw.Zrc.ActionFilters;
using Microsoft.Web.Http.Routing;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Dorneno.Zgw.Zrc.Web
{
    /// <summary>The Web API registration of the case-registration app, used by Application_Start.</summary>
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            var constraintResolver = new DefaultInlineConstraintResolver();
            // Lets attribute route templates use the apiVersion inline constraint.
            constraintResolver.ConstraintMap.Add("apiVersion", typeof(ApiVersionRouteConstraint));
            config.MapHttpAttributeRoutes(constraintResolver);
            // Registered globally, so every action's faults become JSON error bodies.
            config.Filters.Add(new ExceptionFilterAttribute());
            // With the XML formatter removed, JSON is the only format offered.
            config.Formatters.Remove(config.Formatters.XmlFormatter);
            config.Formatters.JsonFormatter.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            // Properties go out camelCased and enums by their names, so
            // Archiefnominatie.blijvend_bewaren is written as "blijvend_bewaren".
            config.Formatters.JsonFormatter.SerializerSettings.Converters.Add(new StringEnumConverter());
            // Controllers and services are built by ZgwDependencyResolver from here on.
            config.DependencyResolver = new ZgwDependencyResolver();
        }
    }
}
