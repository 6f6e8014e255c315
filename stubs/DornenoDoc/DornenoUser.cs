// Stand-in for the platform's document-layer user (Dorneno.DornenoDoc.DornenoUser).
using System.Data;
using Dorneno.DornenoApp;

namespace Dorneno.DornenoDoc
{
    public partial class DornenoUser : User
    {
        public DornenoUser(App app, string sUserId) : base(app, sUserId) { }

        /// <summary>Finds a user by name (case-insensitive); sUserId is the stored key.</summary>
        public static bool FindUserByName(App app, string sName, out string sUserId)
        {
            sUserId = null;
            DataTable dt = app.DataConn.Query("SELECT USER_ID FROM DORNENO_USER WHERE USER_ID = @p0 COLLATE NOCASE", sName ?? string.Empty);
            if (dt.Rows.Count != 1)
                return false;
            sUserId = (string)dt.Rows[0][0];
            return true;
        }
    }
}
