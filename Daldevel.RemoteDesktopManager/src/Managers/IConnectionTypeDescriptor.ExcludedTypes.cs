namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial interface IConnectionTypeDescriptor
    {
        /// <summary>
        /// A type the program uses itself, never offered to the user.
        /// </summary>
        bool IsSystem { get; }

        bool IsSupported { get; }

        string SvgName { get; }

        ImagePaletteType ImagePaletteType { get; }
    }
}
