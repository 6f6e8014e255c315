// Stand-in for the parts of the platform's application object that the ZGW layer uses: item
// functions, the expiring cache, item field types and the organisational units (ORG_UNIT rows).
using System;
using System.Data;
using Dorneno.DornenoApp.Item;

namespace Dorneno.DornenoApp
{
    public partial class App
    {
        private AppItem m_Item;
        private Cache m_Cache;

        public AppItem Item { get { return m_Item ?? (m_Item = new AppItem(this)); } }
        public Cache Cache { get { return m_Cache ?? (m_Cache = new Cache()); } }

        public enum FieldType { ftLetters, ftDate, ftNumber }

        /// <summary>The type of an item field, by its name: DATE*, ITEM_CREATED, ITEM_TIMESTAMP dates; NUM* numbers; the rest letters.</summary>
        public static FieldType ItemFieldType(string sField)
        {
            string s = (sField ?? string.Empty).ToUpperInvariant();
            if (s.StartsWith("DATE") || s == "ITEM_CREATED" || s == "ITEM_TIMESTAMP")
                return FieldType.ftDate;
            return s.StartsWith("NUM") ? FieldType.ftNumber : FieldType.ftLetters;
        }

        /// <summary>The unit with an RSIN, null when there is none.</summary>
        public string GetUnitIdFromRsin(string sRsin) { return UnitColumn("UNIT_ID", "RSIN", sRsin); }

        /// <summary>The RSIN of a unit, null when there is none.</summary>
        public string GetRsinFromUnitId(string sUnitId) { return UnitColumn("RSIN", "UNIT_ID", sUnitId); }

        private string UnitColumn(string sColumn, string sKeyColumn, string sValue)
        {
            DataTable dt = DataConn.Query("SELECT " + sColumn + " FROM ORG_UNIT WHERE " + sKeyColumn + " = @p0", sValue ?? string.Empty);
            return dt.Rows.Count == 0 ? null : Convert.ToString(dt.Rows[0][0]);
        }
    }
}
