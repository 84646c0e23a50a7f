/*
 * Reports and changes the cloud account session by delegating to CloudSignIn: a non-null Account
 * means signed in, and its value is the user name shown.
 */
using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The cloud account session, over the sign-in stand-in.
    /// </summary>
    public static partial class RDMOManager
    {
        public static bool IsLogged => CloudSignIn.Account != null;

        public static string LoggedUserName => CloudSignIn.Account;

        public static bool Login(bool showUI = false)
        {
            // Short-circuits: with an account already present it returns true without calling
            // CloudSignIn.SignIn.
            return IsLogged || CloudSignIn.SignIn();
        }

        public static void Logout(bool showUI = false)
        {
            CloudSignIn.SignOut();
        }
    }
}
