using System;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Messages to the user; the client registers the handlers that show them at start.
    /// </summary>
    public static partial class UIService
    {
        public static Action<string> ErrorMessageHandler { get; set; }

        public static Action<string> ValidationMessageHandler { get; set; }

        public static Func<string, bool> ConfirmationMessageHandler { get; set; }

        public static Func<string, string> MasterKeyPromptHandler { get; set; }

        public static void ShowErrorMessage(string message) => ErrorMessageHandler?.Invoke(message);

        public static void ShowValidationMessage(string message) => ValidationMessageHandler?.Invoke(message);

        /// <summary>
        /// True when the user confirms.
        /// </summary>
        public static bool ShowConfirmationMessage(string message) => ConfirmationMessageHandler?.Invoke(message) ?? false;

        /// <summary>
        /// Asks the master key of the data source <paramref name="name"/>; null when the user cancels.
        /// </summary>
        public static string PromptForMasterKey(string name) => MasterKeyPromptHandler?.Invoke(name);
    }
}
