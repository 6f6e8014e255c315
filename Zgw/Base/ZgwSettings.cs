using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;

namespace Dorneno.Zgw.Base
{
    /// <summary>
    /// The web app's settings: the appSettings of Web.config (zrcRootUri, drcRootUri, zaaktypenUrl,
    /// dornenoAdminIni, zgwClientsFile) unless Values is given another set.
    /// </summary>
    public static class ZgwSettings
    {
        public static NameValueCollection Values { get; set; } = ConfigurationManager.AppSettings;

        public static string Get(string name) { return Values[name] ?? string.Empty; }

        /// <summary>A path setting; a relative path is taken from the application's folder.</summary>
        public static string GetPath(string name)
        {
            string path = Get(name);
            return path.Length == 0 ? path : Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
        }
    }
}
