// Plain stand-in for Swashbuckle.Core's annotations (not served by NuGet here); it only documents.
using System;

namespace Swashbuckle.Swagger.Annotations
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
    public class SwaggerResponseAttribute : Attribute
    {
        public SwaggerResponseAttribute(int iStatusCode, string sDescription = null, Type type = null) { }
    }
}
