namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Settings of a cloud drive entry; the account is the user's own (my account settings) or the
    /// entry's user name with its refresh token.
    /// </summary>
    public partial class GoogleDriveSettings
    {
        public bool UseMyAccountSettings { get; set; }
        public bool UseCredentialRepository { get; set; }
        public string UserName { get; set; } = string.Empty;
        public string RefreshToken { get; set; } = string.Empty;
        public bool ShowFilesInTreeView { get; set; }
        public bool ShowLocalFiles { get; set; }
        public string LocalPath { get; set; } = string.Empty;

        /// <summary>
        /// True until the entry is saved the first time.
        /// </summary>
        public bool FirstSave { get; set; } = true;
    }
}
