// Stand-in for the platform's per-user application status rows (APP_STATUS): a value kept per
// user, item key, status type and name, e.g. the lock key of a checked-out document.
using System.Data;

namespace Dorneno.DornenoApp
{
    public partial class User
    {
        internal const string AppStatusTable = "CREATE TABLE IF NOT EXISTS APP_STATUS (USER_ID VARCHAR(255), ITEM_KEY VARCHAR(36) COLLATE NOCASE, STATUS_TYPE INTEGER, NAME VARCHAR(80), SESSION_VALUE TEXT)";

        public void SetAppStatus(string sItemKey, int iType, string sName, string sValue)
        {
            DeleteAppStatus(sItemKey, iType, sName, null);
            m_App.DataConn.Execute("INSERT INTO APP_STATUS (USER_ID, ITEM_KEY, STATUS_TYPE, NAME, SESSION_VALUE) VALUES (@p0, @p1, @p2, @p3, @p4)", UserId ?? string.Empty, sItemKey, iType, sName, sValue);
        }

        public void DeleteAppStatus(string sItemKey, int iType, string sName, string sValue)
        {
            m_App.DataConn.Execute("DELETE FROM APP_STATUS WHERE USER_ID = @p0 AND ITEM_KEY = @p1 AND STATUS_TYPE = @p2 AND NAME = @p3", UserId ?? string.Empty, sItemKey, iType, sName);
        }

        /// <summary>The stored value, null when the user has none.</summary>
        public string GetAppStatus(string sItemKey, int iType, string sName)
        {
            DataRow dr = GetAppStatusAsDataRow(sItemKey, iType, sName);
            return dr == null ? null : dr["SESSION_VALUE"] as string;
        }

        public DataRow GetAppStatusAsDataRow(string sItemKey, int iType, string sName)
        {
            DataTable dt = m_App.DataConn.Query("SELECT * FROM APP_STATUS WHERE USER_ID = @p0 AND ITEM_KEY = @p1 AND STATUS_TYPE = @p2 AND NAME = @p3", UserId ?? string.Empty, sItemKey, iType, sName);
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }
    }
}
