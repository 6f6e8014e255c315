// Stand-in for Microsoft.AspNet.WebApi.Versioning (not served by NuGet here): the ApiVersion
// attribute and the "apiVersion" route constraint, which accepts a version such as 1 or 1.0.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Http.Routing;

namespace Microsoft.Web.Http
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class ApiVersionAttribute : Attribute
    {
        public ApiVersionAttribute(string sVersion) { Version = sVersion; }
        public string Version { get; private set; }
    }
}

namespace Microsoft.Web.Http.Routing
{
    public class ApiVersionRouteConstraint : IHttpRouteConstraint
    {
        public bool Match(HttpRequestMessage request, IHttpRoute route, string parameterName, IDictionary<string, object> values, HttpRouteDirection routeDirection)
        {
            object o;
            return values.TryGetValue(parameterName, out o) && o != null && Regex.IsMatch(o.ToString(), @"^\d+(\.\d+)?$");
        }
    }
}
