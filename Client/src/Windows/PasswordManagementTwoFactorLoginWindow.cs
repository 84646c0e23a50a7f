/*
 * Asks for a two-factor validation code for the password manager and picks the header image and
 * label from the given mode. The caller decides whether the remember-this-device box is shown,
 * then reads ValidationCode and RememberDevice after the dialog closes.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Gtk;

namespace Client.Windows
{
	public class PasswordManagementTwoFactorLoginWindow : BaseModalDialog
	{
		[Builder.Object] private readonly Image imgHeader;
		[Builder.Object] private readonly Label lblHeader;
		[Builder.Object] private readonly Entry txtValidationCode;
		[Builder.Object] private readonly CheckButton chkRememberThisDevice;
		[Builder.Object] private readonly Button butValidate;

		public PasswordManagementTwoFactorLoginWindow(PasswordManagerAccessTwoFactorMode? mode, bool rememberMeVisible) : this(mode, rememberMeVisible, BuilderHelper.CreateBuilder("Windows." + nameof(PasswordManagementTwoFactorLoginWindow)))
		{
        }

		private PasswordManagementTwoFactorLoginWindow(PasswordManagerAccessTwoFactorMode? mode, bool rememberMeVisible, Builder builder) : base (builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

			// Appends ": " to the translated header text so the method name added below follows
			// it, for example the header, then ": ", then the YubiKey label.
			this.lblHeader.Text += ": ";

			// A null mode and any mode without a case below both fall back to no image and the
			// generic code label.
			if (mode.HasValue)
			{
				switch (mode.Value)
				{
					case PasswordManagerAccessTwoFactorMode.GoogleAuthenticator:
						this.imgHeader.Pixbuf = ImageResources.DashboardGoogleAuthenticatorLarge.ToPixbuf();
						this.lblHeader.Text += UIResources.lblGoogleAuthenticator;
						break;
					case PasswordManagerAccessTwoFactorMode.YubiKey:
						this.imgHeader.Pixbuf = ImageResources.DashboardYubikeyLarge.ToPixbuf();
						this.lblHeader.Text += UIResources.lblYubiKey;
						break;
					case PasswordManagerAccessTwoFactorMode.MicrosoftAuthenticator:
						this.imgHeader.Pixbuf = ImageResources.DashboardMicrosoftAuthenticatorLarge.ToPixbuf();
						this.lblHeader.Text += UIResources.lblMicrosoftAuthenticator;
						break;
					case PasswordManagerAccessTwoFactorMode.Duo:
						this.imgHeader.Pixbuf = ImageResources.DashboardDuoLarge.ToPixbuf();
						this.lblHeader.Text += UIResources.lblDuo;
						break;
					case PasswordManagerAccessTwoFactorMode.Email:
						this.imgHeader.Pixbuf = ImageResources.DashboardMailLarge.ToPixbuf();
						this.lblHeader.Text += UIResources.lblEmail;
						break;
					default:
						this.imgHeader.Pixbuf = null;
						this.lblHeader.Text += UIResources.lblCode;
						break;
				}
			}
			else
			{
				this.imgHeader.Pixbuf = null;
				this.lblHeader.Text += UIResources.lblCode;
			}

			this.chkRememberThisDevice.Visible = rememberMeVisible;
		}

		/// <summary>
		/// Returned exactly as typed, without trimming.
		/// </summary>
		public string ValidationCode => this.txtValidationCode.Text;

		public bool RememberDevice => this.chkRememberThisDevice.Active;

		/// <summary>
		/// Validate is enabled once at least one character is entered; no format or length is
		/// checked here.
		/// </summary>
		private void OnValidationCodeChange(object sender, EventArgs args)
		{
			this.butValidate.Sensitive = !String.IsNullOrEmpty(this.txtValidationCode.Text);
        }
	}
}
