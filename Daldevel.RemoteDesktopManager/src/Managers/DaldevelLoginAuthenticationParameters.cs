/*
 * Plain holder for a login's authority, client ID, redirect URI and scopes; every property is
 * settable and unchecked, so each stays null until assigned.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public class DaldevelLoginAuthenticationParameters
    {
        public string Authority
        {
            get;
            set;

        }

        public string ClientID
        {
            get;
            set;
        }

        public string RedirectUri { get; set; }

        public string[] Scope { get; set; }

    }
}
