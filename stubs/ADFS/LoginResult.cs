// Stand-in for the sign-in library's login outcome (Dorneno.ADFS.LoginResult).
namespace Dorneno.ADFS
{
    public enum LoginResult
    {
        Success,
        Error,
        CanceledByUser,
        UserSuccessfulAuthenticated,
        FailureUnknownDDWEUser,
        FailureNotUniqueDDWEUser,
        FailureNoAvailableUsers,
        FailureUserMustBelongToDDOSGroup,
    }
}
