using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    /// <summary>
    /// State of the web (device) sign-in the user completes in the browser.
    /// </summary>
    public static partial class WebAuthentication
    {
        public static bool AuthenticationComplete => WebSignIn.IsCompleted;

        public static bool DeviceTimeoutHit => WebSignIn.IsTimedOut;
    }
}
