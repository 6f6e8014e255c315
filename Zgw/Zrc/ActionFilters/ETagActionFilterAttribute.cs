using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Web.Http.Filters;

namespace Dorneno.Zgw.Zrc.ActionFilters
{
    /// <summary>
    /// Gives a successful answer an ETag (a hash of its body) and a max-age; a request whose
    /// If-None-Match holds that ETag gets 304 Not Modified without a body.
    /// </summary>
    public class ETagActionFilterAttribute : ActionFilterAttribute
    {
        private readonly int m_MaxAgeSeconds;

        public ETagActionFilterAttribute(int maxAgeSeconds) { m_MaxAgeSeconds = maxAgeSeconds; }

        public override void OnActionExecuted(HttpActionExecutedContext context)
        {
            HttpResponseMessage response = context.Response;
            if (response == null || response.StatusCode != HttpStatusCode.OK || response.Content == null)
                return;
            byte[] body = response.Content.ReadAsByteArrayAsync().Result;
            string hash;
            using (MD5 md5 = MD5.Create())
                hash = BitConverter.ToString(md5.ComputeHash(body)).Replace("-", string.Empty);
            var etag = new EntityTagHeaderValue("\"" + hash + "\"");
            if (context.Request.Headers.IfNoneMatch.Any(t => t.Tag == etag.Tag))
                context.Response = new HttpResponseMessage(HttpStatusCode.NotModified);
            context.Response.Headers.ETag = etag;
            context.Response.Headers.CacheControl = new CacheControlHeaderValue { MaxAge = TimeSpan.FromSeconds(m_MaxAgeSeconds) };
        }
    }
}
