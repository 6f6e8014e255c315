// Stand-in for the platform's user object (Dorneno.DornenoApp.User), the ADFS part: the user an
// ADFS login names must be a known, unlocked administrator of this configuration.
using Dorneno.ADFS;

namespace Dorneno.DornenoApp
{
    public partial class User
    {
        public LoginResult VerifyUserLogin(AdfsUserData userData, bool bAllowCreate, bool bCheckGroups)
        {
            System.Data.DataRow dr = userData == null ? null : GetUserRow(userData.JoinUserName);
            if (dr == null)
                return LoginResult.FailureUnknownDDWEUser;
            UserId = System.Convert.ToString(dr["USER_ID"]);
            if (IsAccountLocked())
                return LoginResult.FailureNoAvailableUsers;
            return IsAdminUser(true) ? LoginResult.Success : LoginResult.FailureUserMustBelongToDDOSGroup;
        }
    }
}
