/*
 * Modal prompt that shows a given username in a prefilled field and lets the user type a password;
 * afterwards only the Password property is read back, so edits to the username field are not
 * returned.
 */
using Client.Helpers;
using Gtk;

namespace Client.Windows
{
	public class ExternalCredentialsPomptWindow : BaseModalDialog
	{
		[Builder.Object] private readonly Entry txtPassword;
		[Builder.Object] private readonly Entry txtUsername;
		[Builder.Object] private readonly Image imgTitle;
		[Builder.Object] private readonly Label lblTitle;

		public ExternalCredentialsPomptWindow(string username) : this(username, BuilderHelper.CreateBuilder("Windows." + nameof(ExternalCredentialsPomptWindow)))
		{
        }

		private ExternalCredentialsPomptWindow(string username, Builder builder) : base (builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

			this.txtUsername.Text = username;
		}

		public string Password => this.txtPassword.Text;

	}
}
