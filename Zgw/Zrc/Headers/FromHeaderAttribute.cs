using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Metadata;

namespace Dorneno.Zgw.Zrc.Headers
{
    /// <summary>
    /// Binds a parameter (or every parameter of a type that carries it) from a request header: a
    /// string gets the header's value, another type is made from the value by its string
    /// constructor; an absent header gives null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter)]
    public class FromHeaderAttribute : ParameterBindingAttribute
    {
        public FromHeaderAttribute(string headerName) { HeaderName = headerName; }

        public string HeaderName { get; private set; }

        public override HttpParameterBinding GetBinding(HttpParameterDescriptor parameter) { return new HeaderBinding(parameter, HeaderName); }

        private class HeaderBinding : HttpParameterBinding
        {
            private readonly string m_HeaderName;

            public HeaderBinding(HttpParameterDescriptor descriptor, string headerName) : base(descriptor) { m_HeaderName = headerName; }

            public override Task ExecuteBindingAsync(ModelMetadataProvider metadataProvider, HttpActionContext actionContext, CancellationToken cancellationToken)
            {
                IEnumerable<string> values;
                string value = actionContext.Request.Headers.TryGetValues(m_HeaderName, out values) ? values.FirstOrDefault() : null;
                Type type = Descriptor.ParameterType;
                SetValue(actionContext, value == null || type == typeof(string) ? value : Activator.CreateInstance(type, value));
                return Task.FromResult(0);
            }
        }
    }
}
