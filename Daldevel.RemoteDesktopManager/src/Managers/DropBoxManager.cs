using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class DropBoxManager
    {
        /// <summary>
        /// The token of the completed Dropbox sign-in; empty while the sign-in is pending.
        /// </summary>
        public static string DropboxAccessToken => DropboxSignIn.AccessToken;
    }
}
