using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ApplicationManager
    {
        public static ApplicationDescriptor Descriptor { get; } = new ApplicationDescriptor();
    }

    /// <summary>
    /// What this application handles.
    /// </summary>
    public partial class ApplicationDescriptor
    {
        /// <summary>
        /// Every entry type the program knows, except none.
        /// </summary>
        public bool IsValidConnectionType(ConnectionType connectionType)
        {
            return connectionType != ConnectionType.None && Enum.IsDefined(typeof(ConnectionType), connectionType);
        }
    }
}
