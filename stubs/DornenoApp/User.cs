// Stand-in for the platform's user object (Dorneno.DornenoApp.User): the users are rows of the
// DORNENO_USER table; passwords are kept as SHA-256 hex of the password.
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using Dorneno.ADFS;

namespace Dorneno.DornenoApp
{
    public partial class User
    {
        protected readonly App m_App;

        public User(App app) : this(app, null) { }

        public User(App app, string sUserId)
        {
            m_App = app;
            UserId = sUserId;
        }

        /// <summary>The logged-in user, null before a login.</summary>
        public string UserId { get; protected set; }

        public static string HashPassword(string sPassword)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(sPassword ?? string.Empty)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        protected DataRow GetUserRow(string sUserId)
        {
            DataTable dt = m_App.DataConn.Query("SELECT * FROM DORNENO_USER WHERE USER_ID = @p0 COLLATE NOCASE", sUserId ?? string.Empty);
            return dt.Rows.Count == 1 ? dt.Rows[0] : null;
        }

        private bool Flag(string sColumn)
        {
            DataRow dr = GetUserRow(UserId);
            return dr != null && dr[sColumn] != DBNull.Value && Convert.ToInt32(dr[sColumn]) != 0;
        }

        /// <summary>Checks the password of a known, unlocked user; on success that user is logged in.</summary>
        public LoginResult Login(string sUserId, string sPassword)
        {
            DataRow dr = GetUserRow(sUserId);
            if (dr == null)
                return LoginResult.FailureUnknownDDWEUser;
            if (Convert.ToInt32(dr["ACCOUNT_LOCKED"]) != 0)
                return LoginResult.FailureNoAvailableUsers;
            if (!string.Equals(Convert.ToString(dr["PASSWORD_HASH"]), HashPassword(sPassword), StringComparison.OrdinalIgnoreCase))
                return LoginResult.Error;
            UserId = Convert.ToString(dr["USER_ID"]);
            return LoginResult.Success;
        }

        public bool IsAdminUser(bool bRefresh) { return Flag("IS_ADMIN"); }

        public bool IsAccountLocked() { return Flag("ACCOUNT_LOCKED"); }

        /// <summary>True when the user may log in with a password rather than only through ADFS.</summary>
        public bool UseDDWEAuthentication(string sUserId, bool bRefresh)
        {
            DataRow dr = GetUserRow(sUserId);
            return dr == null || Convert.ToInt32(dr["USE_DDWE_AUTH"]) != 0;
        }
    }
}
