// Stand-in for the platform's item (Dorneno.DornenoItem.DornenoItem): one row of the ITEM table
// (key = Guid text, type FOLDER/DOCUMENT/BLOB/CONTAINER, parent key, fields as JSON, memo), seen
// through every IDornenoItem* view. Relations are ITEM_REL rows, blob files live in App.FilesPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Dorneno.DornenoApp;
using Dorneno.DornenoApp.Item;
using Dorneno.DornenoDoc.Ztc;
using Newtonsoft.Json;

namespace Dorneno.DornenoItem
{
    public partial class DornenoItem : IDornenoItemFolder, IDornenoItemContainer, IDornenoItemDocument, IDornenoItemBlob
    {
        private App m_App;
        private string m_sMemo;
        private DornenoFormFields m_FormFields;
        private readonly Hashtable m_DisplayContext = new Hashtable();

        public DornenoItem() { ItemDataRow = new ItemDataRow(); Rights = new DornenoItemRights(); }

        public App Application { get { return m_App; } set { m_App = value; } }
        public string ItemKey { get; private set; }
        public string ItemType { get; private set; }
        public string ParentItem { get; private set; }
        public bool Exists { get; private set; }
        public ItemDataRow ItemDataRow { get; private set; }
        public DornenoItemRights Rights { get; private set; }
        public DornenoFilter Filter { get; set; }
        public bool DisableMathMacros { get; set; }
        public string Memo { get { return m_sMemo ?? string.Empty; } set { m_sMemo = value; } }
        public bool IsProcessed { get { return Convert.ToString(ItemDataRow["PROCESSED"]) == "1"; } }
        public DornenoFormFields FormFields { get { return m_FormFields ?? (m_FormFields = new DornenoFormFields(m_App, ItemType == "CONTAINER" ? ItemKey : ParentItem)); } }
        public CaseType CaseType { get { return ZtcCommon.GetZtcCaseTypeInfo(this)?.CaseType; } }

        public static DornenoItem GetItemFromType(string sItemType) { return new DornenoItem { ItemType = sItemType }; }
        public static IDornenoItem GetIDornenoItemFromType(string sItemType) { return GetItemFromType(sItemType); }

        public static IDornenoItem GetIDornenoItemFromExpiringCache(string sItemKey, App app, string sItemType = "")
        {
            return GetIDornenoItemFromKey(sItemKey, app, sItemType);
        }

        /// <summary>
        /// Loads an item; a key that is not stored gives an item with Exists false, a stored item of
        /// another type than the one asked for gives null.
        /// </summary>
        public static IDornenoItem GetIDornenoItemFromKey(string sItemKey, App app, string sItemType = "")
        {
            DornenoItem item = new DornenoItem { Application = app, ItemKey = sItemKey, ItemType = sItemType };
            DataTable dt = app.DataConn.Query("SELECT * FROM ITEM WHERE ITEM_KEY = @p0", sItemKey ?? string.Empty);
            if (dt.Rows.Count == 0)
                return item;
            item.Load(dt.Rows[0]);
            if (!string.IsNullOrEmpty(sItemType) && !string.Equals(item.ItemType, sItemType, StringComparison.OrdinalIgnoreCase))
                return null;
            return item;
        }

        private void Load(DataRow dr)
        {
            ItemKey = Convert.ToString(dr["ITEM_KEY"]);
            ItemType = Convert.ToString(dr["ITEM_TYPE"]);
            ParentItem = dr["PARENT_KEY"] == DBNull.Value ? null : Convert.ToString(dr["PARENT_KEY"]);
            m_sMemo = dr["MEMO"] == DBNull.Value ? null : Convert.ToString(dr["MEMO"]);
            ItemDataRow.Values.Clear();
            string sFields = dr["FIELDS"] == DBNull.Value ? null : Convert.ToString(dr["FIELDS"]);
            if (!string.IsNullOrEmpty(sFields))
                foreach (KeyValuePair<string, string> kv in JsonConvert.DeserializeObject<Dictionary<string, string>>(sFields))
                    ItemDataRow.Values[kv.Key] = kv.Value;
            Exists = true;
        }

        internal static string GetParentKey(App app, string sItemKey)
        {
            DataTable dt = app.DataConn.Query("SELECT PARENT_KEY FROM ITEM WHERE ITEM_KEY = @p0", sItemKey);
            return dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value ? null : Convert.ToString(dt.Rows[0][0]);
        }

        /// <summary>The keys of the items of one type directly under a parent.</summary>
        public static string[] GetChildItemKeys(App app, string sParentKey, string sItemType)
        {
            return app.DataConn.Query("SELECT ITEM_KEY FROM ITEM WHERE PARENT_KEY = @p0 AND ITEM_TYPE = @p1 ORDER BY rowid", sParentKey, sItemType)
                .Rows.Cast<DataRow>().Select(dr => Convert.ToString(dr[0])).ToArray();
        }

        /// <summary>Creates and stores a new item under a parent that exists.</summary>
        public bool NewItem(string sParentKey, string sItemType)
        {
            if (string.IsNullOrEmpty(sParentKey) || !GetIDornenoItemFromKey(sParentKey, m_App).Exists)
                return false;
            ItemKey = Guid.NewGuid().ToString("D").ToUpperInvariant();
            ItemType = sItemType;
            ParentItem = sParentKey;
            ItemDataRow["ITEM_CREATED"] = DateTime.Now;
            ItemDataRow["ITEM_CREATED_BY"] = m_App.User?.UserId;
            m_App.DataConn.Execute("INSERT INTO ITEM (ITEM_KEY, ITEM_TYPE, PARENT_KEY, FIELDS) VALUES (@p0, @p1, @p2, @p3)", ItemKey, ItemType, ParentItem, JsonConvert.SerializeObject(ItemDataRow.Values));
            Exists = true;
            return true;
        }

        public bool Commit()
        {
            if (!Exists)
                return false;
            ItemDataRow["ITEM_TIMESTAMP"] = DateTime.Now;
            return m_App.DataConn.Execute("UPDATE ITEM SET FIELDS = @p1, MEMO = @p2 WHERE ITEM_KEY = @p0", ItemKey, JsonConvert.SerializeObject(ItemDataRow.Values), m_sMemo) == 1;
        }

        /// <summary>Deletes the item, the items under it, their relations and their files.</summary>
        public bool DeleteItem()
        {
            if (!Exists)
                return false;
            foreach (DataRow dr in m_App.DataConn.Query("SELECT ITEM_KEY FROM ITEM WHERE PARENT_KEY = @p0", ItemKey).Rows)
                GetIDornenoItemFromKey(Convert.ToString(dr[0]), m_App).DeleteItem();
            m_App.DataConn.Execute("DELETE FROM ITEM_REL WHERE PARENT_KEY = @p0 OR CHILD_KEY = @p0", ItemKey);
            m_App.DataConn.Execute("DELETE FROM ITEM_FILE_VERSION WHERE ITEM_KEY = @p0", ItemKey);
            m_App.DataConn.Execute("DELETE FROM ITEM WHERE ITEM_KEY = @p0", ItemKey);
            string sFolder = Path.Combine(m_App.FilesPath, ItemKey);
            if (Directory.Exists(sFolder))
                Directory.Delete(sFolder, true);
            Exists = false;
            return true;
        }

        public string[] GetRelItemKeys(string sRelItemType, string sRelType, bool bWithRelKey = false, GetRelItemKeysParameters parameters = null)
        {
            return GetRelItemKeys(sRelItemType, sRelType, bWithRelKey, null, parameters?.FilterKeys);
        }

        public string[] GetRelItemKeys(string sRelItemType, string sRelType, bool bWithRelKey, string sFilter)
        {
            return GetRelItemKeys(sRelItemType, sRelType, bWithRelKey, sFilter, null);
        }

        /// <summary>
        /// The items related through one relation type, seen from this item: the child keys when this
        /// item's type is the relation's first type, else the parent keys. With bWithRelKey each key
        /// is given as RELKEY:ITEMKEY. The filters the callers give are applied as SQL as they are.
        /// </summary>
        private string[] GetRelItemKeys(string sRelItemType, string sRelType, bool bWithRelKey, string sFilter, string sFilterKeys)
        {
            bool bThisIsParent = (sRelType ?? string.Empty).StartsWith(ItemType + "-", StringComparison.OrdinalIgnoreCase);
            string sSql = "SELECT * FROM (SELECT REL_KEY, REL_TYPE, PARENT_KEY, CHILD_KEY, " + (bThisIsParent ? "CHILD_KEY" : "PARENT_KEY")
                + " AS ITEM_KEY FROM ITEM_REL WHERE REL_TYPE = @p0 AND " + (bThisIsParent ? "PARENT_KEY" : "CHILD_KEY") + " = @p1) WHERE 1 = 1";
            if (!string.IsNullOrEmpty(sFilterKeys))
                sSql += " AND ITEM_KEY " + sFilterKeys;
            if (!string.IsNullOrEmpty(sFilter))
                sSql += " AND (" + sFilter + ")";
            return m_App.DataConn.Query(sSql + " ORDER BY rowid", sRelType, ItemKey).Rows.Cast<DataRow>()
                .Select(dr => bWithRelKey ? dr["REL_KEY"] + ":" + dr["ITEM_KEY"] : Convert.ToString(dr["ITEM_KEY"])).ToArray();
        }

        // ---- container (book) ----
        public IDictionary DisplayContext { get { return m_DisplayContext; } }
        public string OrderBy { get; set; }
        public bool CountFullDataSetCount { get; set; }
        public int FullDataSetCount { get; private set; }
        public IDornenoItem[] Items { get; private set; }

        /// <summary>
        /// Loads the items of one type under this book and its sub-books (or under the books named in
        /// DisplayContext["SelectedHierarchicalSubBookKeys"], pipe-separated, and their sub-books),
        /// filtered by Filter, sorted by OrderBy ("FIELD [DESC], ..."), from a 0-based record index.
        /// </summary>
        public void SetItemFromParent(string sItemType, int iRecordIndex, int iRecordCount)
        {
            string sSelected = Convert.ToString(m_DisplayContext["SelectedHierarchicalSubBookKeys"]);
            HashSet<string> books = new HashSet<string>(string.IsNullOrEmpty(sSelected) ? new[] { ItemKey } : sSelected.Split('|'), StringComparer.OrdinalIgnoreCase);
            DataTable dtAll = m_App.DataConn.Query("SELECT * FROM ITEM ORDER BY rowid");
            for (int iAdded = 1; iAdded > 0; )
            {
                iAdded = 0;
                foreach (DataRow dr in dtAll.Rows)
                    if (Convert.ToString(dr["ITEM_TYPE"]) == "CONTAINER" && books.Contains(Convert.ToString(dr["PARENT_KEY"])) && books.Add(Convert.ToString(dr["ITEM_KEY"])))
                        iAdded++;
            }
            List<DornenoItem> items = new List<DornenoItem>();
            foreach (DataRow dr in dtAll.Rows)
            {
                if (!string.Equals(Convert.ToString(dr["ITEM_TYPE"]), sItemType, StringComparison.OrdinalIgnoreCase) || !books.Contains(Convert.ToString(dr["PARENT_KEY"])))
                    continue;
                DornenoItem item = new DornenoItem { m_App = m_App };
                item.Load(dr);
                if (Filter == null || Filter.Matches(item.ItemDataRow))
                    items.Add(item);
            }
            if (!string.IsNullOrEmpty(OrderBy))
            {
                string[] asOrder = OrderBy.Split(',');
                items.Sort((a, b) =>
                {
                    foreach (string sPart in asOrder)
                    {
                        string[] asWords = sPart.Trim().Split(' ');
                        int i = DornenoFilter.Compare(asWords[0], Convert.ToString(a.ItemDataRow[asWords[0]]), Convert.ToString(b.ItemDataRow[asWords[0]]));
                        if (i != 0)
                            return asWords.Length > 1 && asWords[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) ? -i : i;
                    }
                    return 0;
                });
            }
            FullDataSetCount = CountFullDataSetCount ? items.Count : 0;
            Items = items.Skip(Math.Max(iRecordIndex, 0)).Take(iRecordCount > 0 ? iRecordCount : int.MaxValue).ToArray();
        }

        /// <summary>The nearest book, from this one upwards, that holds case-type (ZTC) info.</summary>
        public IDornenoItemContainer ExclusiveParentFolderBook
        {
            get
            {
                for (IDornenoItem item = this; item != null && item.Exists; item = item.ParentItem == null ? null : GetIDornenoItemFromKey(item.ParentItem, m_App))
                    if (item.ItemType == "CONTAINER" && ZtcCommon.ReadZtcInfo(item) != null)
                        return (IDornenoItemContainer)item;
                return this;
            }
        }

        /// <summary>A book's metadata (case-type info, confidentiality TEXT4) is kept on the book itself.</summary>
        public IDornenoItem MetaDataItem { get { return this; } }

        // ---- document ----
        public IDornenoItemContainer Container { get { return ParentItem == null ? null : GetIDornenoItemFromKey(ParentItem, m_App, "CONTAINER") as IDornenoItemContainer; } }
        public string CheckedOutBy { get { return Convert.ToString(ItemDataRow["CHECKED_OUT_BY"]); } }

        /// <summary>Checks the document out (to the current user) or in; an empty string on success.</summary>
        public string UpdateCheckInOutStatus(bool bCheckOut)
        {
            ItemDataRow["CHECKED_OUT_BY"] = bCheckOut ? (m_App.User?.UserId ?? "ZGW") : null;
            return Commit() ? string.Empty : "Item " + ItemKey + " is not stored.";
        }
    }
}
