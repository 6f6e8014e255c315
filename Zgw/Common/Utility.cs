using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Dorneno.DornenoDoc;
using Dorneno.Zgw.Exceptions;

namespace Dorneno.Zgw.Common
{
    /// <summary>URL, key and conversion helpers of the ZGW layer.</summary>
    public static class Utility
    {
        /// <summary>
        /// The uuid after a path segment (e.g. "/zaken/") of a URL under a root URL. A URL outside
        /// the root is a BadRequestException; a URL without the segment or a uuid after it gives
        /// Guid.Empty.
        /// </summary>
        public static Guid GetUuidFromUrl(string rootUri, Uri url, string segment)
        {
            if (url == null)
                throw new BadRequestException("No url given.");
            string s = url.ToString();
            if (!s.StartsWith((rootUri ?? string.Empty).TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase))
                throw new BadRequestException($"Url '{url}' is not a valid url under '{rootUri}'.");
            int i = s.IndexOf(segment, StringComparison.OrdinalIgnoreCase);
            Guid uuid;
            if (i < 0 || !Guid.TryParse(s.Substring(i + segment.Length).Split('/', '?')[0], out uuid))
                return Guid.Empty;
            return uuid;
        }

        /// <summary>root/entity/uuid[/suffix], e.g. http://host/zrcapi/v1/zaken/{uuid}.</summary>
        public static Uri BuildEntityUrl(string rootUri, Guid uuid, string entity, string suffix = null)
        {
            return new Uri((rootUri ?? string.Empty).TrimEnd('/') + "/" + entity + "/" + uuid.ToString("D") + (string.IsNullOrEmpty(suffix) ? string.Empty : "/" + suffix));
        }

        /// <summary>The item key of a uuid: the platform keeps keys as upper-case Guid text.</summary>
        public static string ToItemKey(this Guid uuid) { return uuid.ToString("D").ToUpperInvariant(); }

        /// <summary>The 0-based index of the first record of a page (page 1 or none is 0).</summary>
        public static int GetStartRecordNumber(int? page, int pageSize) { return Math.Max((page ?? 1) - 1, 0) * pageSize; }

        public static string AddQueryParams(string url, string name, string value)
        {
            return url + (url.Contains("?") ? "&" : "?") + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? string.Empty);
        }

        /// <summary>Copies each readable property of source to the writable property of the same name and a fitting type on target.</summary>
        public static void CopyPropertiesFrom(object target, object source)
        {
            foreach (var sp in source.GetType().GetProperties().Where(p => p.CanRead))
            {
                var tp = target.GetType().GetProperty(sp.Name);
                if (tp != null && tp.CanWrite && tp.PropertyType.IsAssignableFrom(sp.PropertyType))
                    tp.SetValue(target, sp.GetValue(source));
            }
        }

        /// <summary>The file type of base64 content by its first bytes; MimeTypeInfo.Unknown when not known.</summary>
        public static IMimeTypeInfo GetMimeTypeInfoFromBase64(string content)
        {
            byte[] data;
            try { data = Convert.FromBase64String(content ?? string.Empty); }
            catch (FormatException) { return MimeTypeInfo.Unknown; }
            var signatures = new[] { Tuple.Create("%PDF", ".pdf"), Tuple.Create("\x89PNG", ".png"), Tuple.Create("\xFF\xD8\xFF", ".jpg"), Tuple.Create("GIF8", ".gif"), Tuple.Create("PK\x03\x04", ".zip") };
            foreach (var sig in signatures)
                if (data.Length >= sig.Item1.Length && sig.Item1.Select((c, i) => (byte)c == data[i]).All(b => b))
                    return new MimeTypeInfo(DornenoGlobal.GetContentTypeFromExtension(sig.Item2, "application/octet-stream"), sig.Item2);
            return MimeTypeInfo.Unknown;
        }

        public static string ConvertNullAndTrim(this object o) { return DornenoGlobal.ConvertNullAndTrim(o); }

        public static int ConvertNullToInt32(this object o) { return DornenoGlobal.ConvertNullToInt32(o); }

        public static string GetAttributeValueFromNode(this XmlNode node, string name)
        {
            return node?.Attributes?[name]?.Value ?? string.Empty;
        }
    }
}
