using Gtk;

namespace Client.Views.Controls
{
    /// <summary>
    /// Read-only wrapped text giving the user a piece of information.
    /// </summary>
    public class InfoTextView : TextView
    {
        public InfoTextView()
        {
            this.Editable = false;
            this.CursorVisible = false;
            this.WrapMode = WrapMode.WordChar;
        }

        public string Text
        {
            get => this.Buffer.Text;
            set => this.Buffer.Text = value ?? string.Empty;
        }
    }
}
