// Stand-in for the platform's item functions of the application object (App.Item): relation
// types, relations, memos. Its tables are created with the others by DataConn when missing.
using System;
using System.Collections.Generic;
using System.Data;

namespace Dorneno.DornenoApp.Item
{
    public enum MemoNode { SIGN }

    public class AppItem
    {
        private readonly App m_App;

        internal static readonly string[] Tables =
        {
            "CREATE TABLE IF NOT EXISTS ITEM (ITEM_KEY VARCHAR(36) PRIMARY KEY COLLATE NOCASE, ITEM_TYPE VARCHAR(20), PARENT_KEY VARCHAR(36) COLLATE NOCASE, FIELDS TEXT, MEMO TEXT)",
            "CREATE TABLE IF NOT EXISTS ITEM_REL (REL_KEY VARCHAR(36) PRIMARY KEY COLLATE NOCASE, REL_TYPE VARCHAR(60), PARENT_KEY VARCHAR(36) COLLATE NOCASE, CHILD_KEY VARCHAR(36) COLLATE NOCASE)",
            "CREATE TABLE IF NOT EXISTS ITEM_FIELDMAP (CONTAINER_KEY VARCHAR(36) COLLATE NOCASE, ZGW_NAME VARCHAR(80) COLLATE NOCASE, ITEM_FIELD VARCHAR(40))",
            "CREATE TABLE IF NOT EXISTS ITEM_FILE_VERSION (ITEM_KEY VARCHAR(36) COLLATE NOCASE, VersionMajor INTEGER, LastModified TEXT, FilePath TEXT)",
            "CREATE TABLE IF NOT EXISTS ORG_UNIT (UNIT_ID VARCHAR(36) PRIMARY KEY, RSIN VARCHAR(9), NAME TEXT)",
        };

        public AppItem(App app) { m_App = app; }

        /// <summary>The relation type between two item types, e.g. FOLDER-DOCUMENT.</summary>
        public string GetRelType(string sParentType, string sChildType) { return sParentType + "-" + sChildType; }

        /// <summary>Stores a relation unless it is already there; returns its key.</summary>
        public string AddRelation(string sRelType, string sParentKey, string sChildKey)
        {
            DataTable dt = m_App.DataConn.Query("SELECT REL_KEY FROM ITEM_REL WHERE REL_TYPE = @p0 AND PARENT_KEY = @p1 AND CHILD_KEY = @p2", sRelType, sParentKey, sChildKey);
            if (dt.Rows.Count > 0)
                return Convert.ToString(dt.Rows[0][0]);
            string sKey = Guid.NewGuid().ToString("D").ToUpperInvariant();
            m_App.DataConn.Execute("INSERT INTO ITEM_REL (REL_KEY, REL_TYPE, PARENT_KEY, CHILD_KEY) VALUES (@p0, @p1, @p2, @p3)", sKey, sRelType, sParentKey, sChildKey);
            return sKey;
        }

        public bool SetItemMemo(string sItemKey, string sMemo)
        {
            return m_App.DataConn.Execute("UPDATE ITEM SET MEMO = @p1 WHERE ITEM_KEY = @p0", sItemKey, sMemo) == 1;
        }

        /// <summary>The stand-in keeps no XML memo nodes (no signing info): always empty.</summary>
        public string GetMemoDataFromXml(string sItemKey, MemoNode node, string sDefault) { return sDefault; }
    }
}
