using LibraryUIService = Daldevel.RemoteDesktopManager.Kernel.UIService;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Client.Kernel
{
    /// <summary>
    /// Client side of the UI service: puts the program's dialogs behind the library's services.
    /// </summary>
    public static partial class UIService
    {
        public static void Register()
        {
            LibraryUIService.ErrorMessageHandler = message => UIManager.ShowErrorMessage(message);
            LibraryUIService.MasterKeyPromptHandler = ActionManager.PromptForMasterKey;
            LibraryUIService.ValidationMessageHandler = UIManager.ShowValidationMessage;
            LibraryUIService.ConfirmationMessageHandler = UIManager.ShowConfirmationMessage;
            ActionService.BrowseCredentialsHandler = connections => ActionManager.BrowseCredentials(connections);
        }
    }
}
