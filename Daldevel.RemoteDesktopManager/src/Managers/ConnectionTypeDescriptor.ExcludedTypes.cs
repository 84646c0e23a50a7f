/*
 * Virtual defaults for every descriptor: only the None type counts as system, and every type is
 * supported.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class ConnectionTypeDescriptor
    {
        public virtual bool IsSystem => this.ConnectionType == ConnectionType.None;

        public virtual bool IsSupported => true;

        /// <summary>
        /// For example, a TypeID of "SSHShell" gives "sshshell".
        /// </summary>
        public virtual string SvgName => this.TypeID.ToLowerInvariant();

        public virtual ImagePaletteType ImagePaletteType => ImagePaletteType.AutoDetect;
    }
}
