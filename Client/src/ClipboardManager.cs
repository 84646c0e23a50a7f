using Gtk;

namespace Client
{
    public static partial class ClipboardManager
    {
        private const uint SecureDelay = 30000;

        /// <summary>
        /// Puts the text on the clipboard and takes it off again after 30 seconds unless something else was copied.
        /// </summary>
        public static void CopySecure(string text)
        {
            var clipboard = Clipboard.Get(Gdk.Selection.Clipboard);
            clipboard.Text = text;

            GLib.Timeout.Add(SecureDelay, () =>
            {
                if (clipboard.WaitForText() == text)
                    clipboard.Text = string.Empty;
                return false;
            });
        }
    }
}
