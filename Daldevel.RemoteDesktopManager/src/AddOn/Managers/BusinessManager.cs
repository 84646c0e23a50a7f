namespace Daldevel.RemoteDesktopManager.AddOn.Managers
{
    /// <summary>
    /// Services the library and its add-ons share.
    /// </summary>
    public static partial class BusinessManager
    {
        public static ImageService ImageService { get; set; } = new ImageService();
    }
}
