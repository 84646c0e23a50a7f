using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public static partial class UIService
    {
        /// <summary>
        /// The client's entry editor, registered at start.
        /// </summary>
        public static Func<ConnectionEditorParameters, ConnectionEditorResult> ConnectionEditorHandler { get; set; }

        /// <summary>
        /// The client's CyberArk my account settings dialog, registered at start; true on OK.
        /// </summary>
        public static Func<bool> CyberArkMyAccountSettingsHandler { get; set; }

        /// <summary>
        /// Opens the entry editor; null when no editor is registered.
        /// </summary>
        public static ConnectionEditorResult ShowConnectionEditor(ConnectionEditorParameters parameters)
        {
            return ConnectionEditorHandler?.Invoke(parameters);
        }

        public static bool ShowCyberArkMyAccountSettings()
        {
            return CyberArkMyAccountSettingsHandler?.Invoke() ?? false;
        }
    }

    public partial class ConnectionEditorParameters
    {
        public Connection Connection { get; set; }
    }

    public partial class ConnectionEditorResult
    {
        /// <summary>
        /// The user saved the entry with OK.
        /// </summary>
        public bool Edited { get; set; }
    }
}
