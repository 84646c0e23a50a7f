namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class GoogleDriveConnectionDataSource
    {
        /// <summary>
        /// The account the file is read with; its refresh token says it was validated.
        /// </summary>
        public GoogleDriveSettings GoogleDriveConnection { get; set; } = new GoogleDriveSettings();

        public string Username { get; set; } = string.Empty;

        /// <summary>
        /// The data source's file on the cloud drive.
        /// </summary>
        public string Filename { get; set; } = string.Empty;

        public string MasterKeyPassword { get; set; } = string.Empty;

        public bool PromptForMasterKeyPassword { get; set; }
    }
}
