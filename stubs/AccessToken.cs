// Stand-in for the platform's access tokens (Dorneno.AccessToken), checked without a server: a
// token is a row of ACCESS_TOKEN (TOKEN, USER_ID, CREATED = Unix seconds, UTC) in the
// configuration's database; it is valid for its user while it is at most iMaxAgeSeconds old.
using System;
using System.Data;
using Dorneno.DornenoApp;

namespace Dorneno
{
    public static class AccessToken
    {
        internal const string CreateTable = "CREATE TABLE IF NOT EXISTS ACCESS_TOKEN (TOKEN VARCHAR(255) PRIMARY KEY, USER_ID VARCHAR(255), CREATED INTEGER)";

        /// <summary>True when sToken is a known, fresh token of configuration sSection; bConsume removes it once used.</summary>
        public static bool Validate(string sSection, string sToken, out string sUsername, bool bConsume, int iMaxAgeSeconds)
        {
            sUsername = null;
            App app = new App(App.GetDornenoAdminIniPath(), sSection);
            long lNow = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            DataTable dt = app.DataConn.Query("SELECT USER_ID FROM ACCESS_TOKEN WHERE TOKEN = @p0 AND CREATED >= @p1 AND CREATED <= @p2", sToken ?? string.Empty, lNow - iMaxAgeSeconds, lNow + 5);
            if (bConsume)
                app.DataConn.Execute("DELETE FROM ACCESS_TOKEN WHERE TOKEN = @p0", sToken ?? string.Empty);
            if (dt.Rows.Count != 1)
                return false;
            sUsername = Convert.ToString(dt.Rows[0][0]);
            return true;
        }
    }
}
