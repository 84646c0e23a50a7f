namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One two-factor recovery code; a used code is no longer valid.
    /// </summary>
    public partial class RecoveryCodeItem
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public bool IsValid { get; set; }
    }
}
