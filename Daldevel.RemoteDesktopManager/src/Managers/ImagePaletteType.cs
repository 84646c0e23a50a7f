namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Colours an SVG image is drawn in.
    /// </summary>
    public enum ImagePaletteType
    {
        AutoDetect = 0,
        Transparent,
        Error
    }

    /// <summary>
    /// Names of the program's SVG images.
    /// </summary>
    public static partial class SvgNames
    {
        public const string Checked = "checked";
        public const string Error = "error";
    }
}
