using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Cloud drive account handling.
    /// </summary>
    public static partial class GoogleDriveManager
    {
        /// <summary>
        /// Signs the user in to the cloud drive; returns the account's refresh token, empty when
        /// the sign-in was not completed.
        /// </summary>
        public static string ValidateGoogleDriveAccount()
        {
            return GoogleDriveSignIn.Authorize();
        }
    }
}
