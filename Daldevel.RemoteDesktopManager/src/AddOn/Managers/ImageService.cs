using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.AddOn.Managers
{
    /// <summary>
    /// Images of the library; the private vault image is a blank placeholder of the asked size.
    /// </summary>
    public partial class ImageService
    {
        public virtual Image GetRepositoryPrivateVaultImage(int size) => new Image(size, size);
    }
}
