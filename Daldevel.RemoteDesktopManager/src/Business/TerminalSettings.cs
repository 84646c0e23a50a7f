namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Settings of a terminal (SSH) entry, and the base of those of other entries that hold their own private key.
    /// </summary>
    public partial class TerminalSettings
    {
        public PrivateKeyType PrivateKeyType { get; set; }

        public string PrivateKeyFileName { get; set; } = string.Empty;

        public string PrivateKeyData { get; set; } = string.Empty;

        public string PrivateKeyPassPhrase { get; set; } = string.Empty;

        public bool PrivateKeyPromptForPassPhrase { get; set; }
    }
}
