namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Library side of the user interface state.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Which entries the user is looking at.
        /// </summary>
        public static ViewMode ViewMode { get; set; }
    }

    public enum ViewMode
    {
        DataSource = 0,
        PrivateVault
    }
}
