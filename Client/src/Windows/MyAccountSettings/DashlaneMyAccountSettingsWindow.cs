/*
 * Edits the Dashlane username, password and device ID (stored as DashlaneUki) in the shared user
 * settings. The constructor loads all three values and gives the password and device ID entries
 * their own masking toggles. OnButGenerateDeviceID derives a device ID from the current username
 * and password entries. OnButOk saves all three without validation, responds Ok and hides the
 * dialog.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
	public class DashlaneMyAccountSettingsWindow : BaseModalDialog
	{
		[Builder.ObjectAttribute]
		private readonly Button butOk;

		[Builder.ObjectAttribute]
		private readonly Entry txtUsername;

		[Builder.ObjectAttribute]
		private readonly Entry txtPassword;

		[Builder.ObjectAttribute]
		private readonly Entry txtDeviceID;

		public DashlaneMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.DashlaneMyAccountSettingsWindow"))
		{
		}

		private DashlaneMyAccountSettingsWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
			BuilderHelper.Translate(this);
			new PasswordVisibilityButton(builder.GetRawObject("butDeviceIDShowHide"), new Entry[] { this.txtDeviceID });
			new PasswordVisibilityButton(builder.GetRawObject("butPasswordShowHide"), new Entry[] { this.txtPassword });
			this.txtUsername.Text = DataSourceManager.UserSettings.DashlaneUsername;
			this.txtPassword.Text = DataSourceManager.UserSettings.DashlanePassword;
			this.txtDeviceID.Text = DataSourceManager.UserSettings.DashlaneUki;
		}

		private void OnButOk(object sender, EventArgs args)
		{
			DataSourceManager.UserSettings.DashlaneUsername = this.txtUsername.Text;
			DataSourceManager.UserSettings.DashlanePassword = this.txtPassword.Text;
			DataSourceManager.UserSettings.DashlaneUki = this.txtDeviceID.Text;
			DataSourceManager.SaveUserSettings();
			this.Respond(ResponseType.Ok);
			this.Hide();
		}

		private void OnButGenerateDeviceID(object sender, EventArgs args)
		{
			// Uses the entries as currently typed, not the saved values. The generated ID is
			// persisted only when OK is pressed.
			this.txtDeviceID.Text = DashlaneHelper.GetDeviceID(this.txtUsername.Text, this.txtPassword.Text);
		}
	}
}
