/*
 * Edits the Azure Key Vault client ID and client secret kept in the shared user settings. The
 * constructor autoconnects the builder widgets, adds a masking toggle to the secret entry and
 * copies both stored values in. OnOk writes the entry texts back and persists them with one
 * SaveUserSettings call.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
	public class AzureKeyVaultMyAccountSettingsWindow : BaseModalDialog
	{
		[Builder.ObjectAttribute]
		private readonly Entry txtClientId;

		[Builder.ObjectAttribute]
		private readonly Entry txtClientSecret;

		[Builder.ObjectAttribute]
		private readonly Button butOk;

		public AzureKeyVaultMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.AzureKeyVaultMyAccountSettingsWindow"))
		{
		}

		private AzureKeyVaultMyAccountSettingsWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
			BuilderHelper.Translate(this);
			// The toggle is not kept in a field; it is bound to the butVisibility widget and masks
			// or reveals only the secret entry.
			new PasswordVisibilityButton(builder.GetRawObject("butVisibility"), new Entry[] { this.txtClientSecret });
			this.txtClientId.Text = DataSourceManager.UserSettings.AzureKeyVaultClientID;
			this.txtClientSecret.Text = DataSourceManager.UserSettings.AzureKeyVaultClientSecret;
		}

		private void OnOk(object sender, EventArgs args)
		{
			DataSourceManager.UserSettings.AzureKeyVaultClientID = this.txtClientId.Text;
			DataSourceManager.UserSettings.AzureKeyVaultClientSecret = this.txtClientSecret.Text;
			DataSourceManager.SaveUserSettings();
		}
	}
}
