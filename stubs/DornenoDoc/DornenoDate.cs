// Stand-in for the platform's date helpers (Dorneno.DornenoDoc.DornenoDate).
using System;
using System.Globalization;

namespace Dorneno.DornenoDoc
{
    public static class DornenoDate
    {
        /// <summary>A date as the search filters take it in a language: dd-MM-yyyy for NL, else yyyy-MM-dd.</summary>
        public static string CustomDateFormat(DateTime dt, string sLanguage)
        {
            return dt.ToString(string.Equals(sLanguage, "NL", StringComparison.OrdinalIgnoreCase) ? "dd-MM-yyyy" : "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
