/*
 * Plugs the client's dialogs into the library's static handler slots, so library code can show
 * errors, prompts and editors without knowing Gtk. Register has to run before any library call
 * that needs one of these handlers; Main calls it right after Application.Init.
 */
using LibraryUIService = Daldevel.RemoteDesktopManager.Kernel.UIService;
using Client.Windows;
using Client.Windows.MyAccountSettings;
using Daldevel.RemoteDesktopManager.Kernel;
using Gtk;

namespace Client.Kernel
{
    /// <summary>
    /// Client side of the UI service: puts the program's dialogs behind the library's services.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Every call assigns the same handlers again, so a second call leaves things as they were.
        /// </summary>
        public static void Register()
        {
            LibraryUIService.ErrorMessageHandler = message => UIManager.ShowErrorMessage(message);
            LibraryUIService.MasterKeyPromptHandler = ActionManager.PromptForMasterKey;
            LibraryUIService.ValidationMessageHandler = UIManager.ShowValidationMessage;
            LibraryUIService.ConfirmationMessageHandler = UIManager.ShowConfirmationMessage;
            // This handler is set on ActionService, not on the library UI service like the others.
            ActionService.BrowseCredentialsHandler = ActionManager.BrowseCredentials;
            LibraryUIService.ConnectionEditorHandler = ConnectionEditorWindow.Edit;
            LibraryUIService.PMProAccountEditorHandler = PMProAccountEditorWindow.Show;
            // Only an Ok response gives true, so Cancel or closing the window gives false. The
            // finally destroys the window even if Run throws.
            LibraryUIService.CyberArkMyAccountSettingsHandler = () =>
            {
                var window = new CyberArkMyAccountSettingsWindow();
                try
                {
                    return window.Run() == (int)ResponseType.Ok;
                }
                finally
                {
                    window.Destroy();
                }
            };
        }
    }
}
