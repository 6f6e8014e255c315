// Stand-in for the platform's shared helpers (Dorneno.DornenoDoc.DornenoGlobal).
using System;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;

namespace Dorneno.DornenoDoc
{
    public static partial class DornenoGlobal
    {
        /// <summary>The file system the services use.</summary>
        public static IFileSystem FileSystem = new System.IO.Abstractions.FileSystem();

        public static string ConvertNullAndTrim(object o)
        {
            return o == null || o == DBNull.Value ? string.Empty : Convert.ToString(o, CultureInfo.InvariantCulture).Trim();
        }

        public static int ConvertNullToInt32(object o)
        {
            int i;
            return o == null || o == DBNull.Value ? 0 : (o is int ? (int)o : int.TryParse(Convert.ToString(o, CultureInfo.InvariantCulture), out i) ? i : 0);
        }

        public static DateTime ConvertNullToDate(object o)
        {
            if (o == null || o == DBNull.Value)
                return DateTime.MinValue;
            if (o is DateTime)
                return (DateTime)o;
            DateTime dt;
            return DateTime.TryParse(Convert.ToString(o, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? dt : DateTime.MinValue;
        }

        public static string AssemblePath(string sPath, string sName) { return Path.Combine(sPath ?? string.Empty, sName ?? string.Empty); }

        public static CultureInfo GetCultureInfoFromLanguage(string sLanguage)
        {
            return string.Equals(sLanguage, "NL", StringComparison.OrdinalIgnoreCase) ? new CultureInfo("nl-NL") : CultureInfo.InvariantCulture;
        }
    }
}
