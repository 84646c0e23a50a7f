/*
 * Supplies every image the client asks for as a fresh ImageData sized from two constants, with no
 * drawing or lookup behind it. Each property is expression-bodied, so every read builds a new
 * object and two reads never return the same instance. The SVG getters ignore both the name and
 * the palette and only pick the size, so any name, even an unknown one, yields an image.
 */
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
    /// <summary>
    /// The program's images. The program ships none, so each is a blank placeholder of its size
    /// (small 16, large 32 pixels).
    /// </summary>
    public static partial class ImageResources
    {
        /// <summary>
        /// Side in pixels of every small image; width and height both use it, so small images are
        /// square.
        /// </summary>
        private const int Small = 16;
        private const int Large = 32;

        public static ImageData CredentialPMProSmall => new ImageData(Small, Small);
        public static ImageData StatusSuccessSmall => new ImageData(Small, Small);
        public static ImageData StatusFailSmall => new ImageData(Small, Small);
        public static ImageData DashboardGoogleAuthenticatorLarge => new ImageData(Large, Large);
        public static ImageData DashboardYubikeyLarge => new ImageData(Large, Large);
        public static ImageData DashboardMicrosoftAuthenticatorLarge => new ImageData(Large, Large);
        public static ImageData DashboardDuoLarge => new ImageData(Large, Large);
        public static ImageData DashboardMailLarge => new ImageData(Large, Large);
        public static ImageData RibbonContactLarge => new ImageData(Large, Large);
        public static ImageData RibbonCredentialsLarge => new ImageData(Large, Large);
        public static ImageData RibbonDocumentLarge => new ImageData(Large, Large);
        public static ImageData RibbonGroupLarge => new ImageData(Large, Large);
        public static ImageData RibbonDataEntryLarge => new ImageData(Large, Large);
        public static ImageData RibbonSessionToolLarge => new ImageData(Large, Large);
        public static ImageData RibbonVPNLarge => new ImageData(Large, Large);
        public static ImageData RibbonSyncLarge => new ImageData(Large, Large);

        /// <summary>
        /// Neither svgName nor palette is read; the result depends only on which of the two methods
        /// is called.
        /// </summary>
        public static ImageData GetSvgSmallImage(string svgName, ImagePaletteType palette) => new ImageData(Small, Small);

        public static ImageData GetSvgLargeImage(string svgName, ImagePaletteType palette) => new ImageData(Large, Large);
    }
}
