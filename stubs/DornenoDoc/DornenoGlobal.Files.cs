// Stand-in for the platform's shared helpers the document services use: ids, time stamps,
// extension lists and content types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Dorneno.DornenoDoc
{
    public static partial class DornenoGlobal
    {
        private static readonly Dictionary<string, string> s_ContentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".pdf", "application/pdf" }, { ".txt", "text/plain" }, { ".xml", "application/xml" }, { ".json", "application/json" },
            { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".gif", "image/gif" }, { ".zip", "application/zip" },
            { ".doc", "application/msword" }, { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" }, { ".html", "text/html" },
            { ".exe", "application/x-msdownload" }, { ".bat", "application/x-bat" },
        };

        /// <summary>A new unique id.</summary>
        public static string DornenoGetUID() { return Guid.NewGuid().ToString("N").ToUpperInvariant(); }

        public static string TimestampString() { return DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture); }

        /// <summary>Wraps a pipe-separated list in pipes: "exe|bat" becomes "|exe|bat|".</summary>
        public static void AddPipeIfMissing(ref string sList)
        {
            sList = sList ?? string.Empty;
            if (!sList.StartsWith("|")) sList = "|" + sList;
            if (!sList.EndsWith("|")) sList += "|";
        }

        public static string GetContentTypeFromExtension(string sFileName, string sDefault)
        {
            string s;
            return s_ContentTypes.TryGetValue(Path.GetExtension(sFileName ?? string.Empty), out s) ? s : sDefault;
        }

        /// <summary>The extension (with its dot) of a content type; sDefault when it is unknown.</summary>
        public static string GetExtensionFromContentType(string sContentType, string sDefault)
        {
            return s_ContentTypes.Where(kv => string.Equals(kv.Value, (sContentType ?? string.Empty).Split(';')[0].Trim(), StringComparison.OrdinalIgnoreCase)).Select(kv => kv.Key).FirstOrDefault() ?? sDefault;
        }
    }
}
