using System.Linq;
using System.Windows.Forms;
using Client.Windows;
using Gtk;
using Window = Gtk.Window;

namespace Client
{
    /// <summary>
    /// The program's messages and common dialogs, shown modal over the current modal window.
    /// </summary>
    public static partial class UIManager
    {
        public static void ShowValidationMessage(string message) => ShowMessageDialog(MessageType.Warning, ButtonsType.Ok, message);

        public static void ShowErrorMessage(string message, string title = null, Window parent = null) => ShowMessageDialog(MessageType.Error, ButtonsType.Ok, message, title, parent);

        public static void ShowWarningMessage(string message) => ShowMessageDialog(MessageType.Warning, ButtonsType.Ok, message);

        public static void ShowMessage(string message) => ShowMessageDialog(MessageType.Info, ButtonsType.Ok, message);

        public static DialogResult ShowYesNoQuestionMessage(string message)
        {
            return ShowMessageDialog(MessageType.Question, ButtonsType.YesNo, message) == ResponseType.Yes ? DialogResult.Yes : DialogResult.No;
        }

        public static bool ShowConfirmationMessage(string message)
        {
            return ShowMessageDialog(MessageType.Question, ButtonsType.OkCancel, message) == ResponseType.Ok;
        }

        /// <summary>
        /// The newest visible modal window; null when none is open.
        /// </summary>
        public static Window GetCurrentModalWindow()
        {
            return Window.ListToplevels().FirstOrDefault(w => w.Modal && w.Visible);
        }

        /// <summary>
        /// Opens the password generator; the generated password when the user uses it, else null.
        /// </summary>
        public static string ShowPasswordGenerator(bool canUsePassword = true, Window parent = null)
        {
            var window = new PasswordGeneratorWindow(canUsePassword);
            if (parent != null)
                window.TransientFor = parent;
            try
            {
                return window.Run() == (int)ResponseType.Ok ? window.Password : null;
            }
            finally
            {
                window.Destroy();
            }
        }

        private static ResponseType ShowMessageDialog(MessageType type, ButtonsType buttons, string message, string title = null, Window parent = null)
        {
            var dialog = new MessageDialog(parent ?? GetCurrentModalWindow(), DialogFlags.Modal, type, buttons, false, "{0}", message);
            // The wrapper takes over GTK's own reference of the new window, which Destroy drops (see BuilderHelper.Hold).
            Client.Helpers.BuilderHelper.Hold(dialog.Handle);
            if (title != null)
                dialog.Title = title;
            try
            {
                return (ResponseType)dialog.Run();
            }
            finally
            {
                dialog.Destroy();
            }
        }
    }
}
