// Stand-in for the platform's form definition of a book: its field map (ZGW name -> item field),
// kept in ITEM_FIELDMAP rows of the nearest container that has any.
using System;
using System.Collections.Generic;
using System.Data;
using Dorneno.DornenoApp;

namespace Dorneno.DornenoItem
{
    public class DornenoFormFields
    {
        private readonly Dictionary<string, string> m_Map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal DornenoFormFields(App app, string sItemKey)
        {
            for (int i = 0; i < 20 && !string.IsNullOrEmpty(sItemKey); i++)
            {
                DataTable dt = app.DataConn.Query("SELECT ZGW_NAME, ITEM_FIELD FROM ITEM_FIELDMAP WHERE CONTAINER_KEY = @p0", sItemKey);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                        m_Map[Convert.ToString(dr[0])] = Convert.ToString(dr[1]);
                    return;
                }
                sItemKey = DornenoItem.GetParentKey(app, sItemKey);
            }
        }

        /// <summary>The item field mapped to a ZGW name, null when the map lacks it.</summary>
        public string GetDornenoFieldFromFieldMap(string sZgwName)
        {
            string s;
            return sZgwName != null && m_Map.TryGetValue(sZgwName, out s) ? s : null;
        }
    }
}
