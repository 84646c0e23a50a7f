namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A PMPro API token of a user on a workstation, kept in the user settings.
    /// </summary>
    public partial class PMProToken
    {
        public string UserName { get; set; } = string.Empty;

        public string Workstation { get; set; } = string.Empty;

        public string Token { get; set; } = string.Empty;
    }
}
