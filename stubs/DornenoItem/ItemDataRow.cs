// Stand-in for the platform's item field row: the stored fields of one item by name (TEXT1, DATE1,
// SUBJECT1, ITEM_CREATED, PROCESSED, ...). Values are kept as text; dates as yyyy-MM-ddTHH:mm:ss.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dorneno.DornenoItem
{
    public class ItemDataRow
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public object this[string sField]
        {
            get { string s; return sField != null && Values.TryGetValue(sField, out s) ? s : null; }
            set
            {
                if (string.IsNullOrEmpty(sField)) throw new ArgumentException("No field name given.");
                string s = ToText(value);
                if (s == null) Values.Remove(sField); else Values[sField] = s;
            }
        }

        internal static string ToText(object o)
        {
            if (o == null || o == DBNull.Value) return null;
            if (o is DateTime) return ((DateTime)o).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            if (o is DateTimeOffset) return ToText(((DateTimeOffset)o).DateTime);
            if (o is bool) return (bool)o ? "1" : "0";
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }
    }
}
