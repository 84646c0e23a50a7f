using Core.Graphics;
using Gdk;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static partial class Extensions
    {
        /// <summary>
        /// A library image as a pixbuf (blank placeholder of its size).
        /// </summary>
        public static Pixbuf ToPixbuf(this Daldevel.Drawing.Image image)
        {
            return new ImageData(image.Width, image.Height).ToPixbuf();
        }
    }
}
