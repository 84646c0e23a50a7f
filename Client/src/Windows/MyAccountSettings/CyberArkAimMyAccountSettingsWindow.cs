/*
 * Edits the CyberArk AIM application ID, certificate mode and certificate thumbprint in the shared
 * user settings. The constructor loads the stored values and fills the mode combo with localized
 * enum values, selecting the stored mode. OnBrowse picks a thumbprint through a modal selection
 * window and OnClear resets the fields. OnOk reads the mode back from the combo's store,
 * validates, saves and closes the dialog.
 */
using System;
using Client.Helpers;
using Client.Windows.Select;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
	public class CyberArkAimMyAccountSettingsWindow : BaseModalDialog
	{
		/// <summary>
		/// Column indices of storeCertificateMode: the displayed name and the enum value read back
		/// in OnOk.
		/// </summary>
		private const int COMBO_BOX_NAME = 0;
		
        private const int COMBO_BOX_VALUE = 1;

		[Builder.ObjectAttribute]
		private readonly Entry txtApplicationId;

		[Builder.ObjectAttribute]
		private readonly Gtk.ComboBox cbCertificateMode;

		[Builder.ObjectAttribute]
		private readonly ListStore storeCertificateMode;

		[Builder.ObjectAttribute]
		private readonly Entry txtThumbprint;
        
        [Builder.ObjectAttribute]
        private readonly SizeGroup sgManual;

        public CyberArkAimMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.CyberArkAimMyAccountSettingsWindow"))
		{
		}

		private CyberArkAimMyAccountSettingsWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
			BuilderHelper.Translate(this);
			this.txtApplicationId.Text = DataSourceManager.UserSettings.CyberArkAimApplicationID;
			// The predicate decides which enum value becomes the active row, here the one equal to
			// the stored mode.
			EnumHelper.PopulateLocalized<CyberArkAimCertificateMode>(this.cbCertificateMode, (CyberArkAimCertificateMode mode) => mode == DataSourceManager.UserSettings.CyberArkAimCertificateMode, null);
			this.txtThumbprint.Text = DataSourceManager.UserSettings.CyberArkAimCertificateThumbprint;
		}

		private void OnBrowse(object sender, EventArgs args)
		{
			SelectCertificateThumbprintWindow window = new SelectCertificateThumbprintWindow();
			try
			{
				// Any response other than Ok leaves the thumbprint as it was. The window is destroyed
				// in every case.
				if (window.Run() != (int)ResponseType.Ok)
				{
					return;
				}
				this.txtThumbprint.Text = window.Thumbprint;
	        }
			finally
			{
				window.Destroy();
			}
	    }

		private void OnClear(object sender, EventArgs args)
		{
			this.cbCertificateMode.Active = 0;
			this.txtApplicationId.Text = string.Empty;
			this.txtThumbprint.Text = string.Empty;
		}

		private void OnOk(object sender, EventArgs args)
		{
			TreeIter treeIter;
            // With no active mode row, nothing is validated or saved, and the dialog stays open.
            if (!cbCertificateMode.GetActiveIter(out treeIter))
			{
				return;
			}
			CyberArkAimCertificateMode cyberArkAimCertificateMode = (CyberArkAimCertificateMode)storeCertificateMode.GetValue(treeIter, COMBO_BOX_VALUE);
            // Validation is skipped only when the application ID is empty and no manual thumbprint
            // is involved, which saves an empty configuration. Otherwise the ID is required, and
            // in Manual mode a thumbprint is required too. For example, ID "app" in Manual mode
            // with an empty thumbprint shows the certificate error.
            if (!(string.IsNullOrEmpty(txtApplicationId.Text) & (string.IsNullOrEmpty(txtThumbprint.Text) || cyberArkAimCertificateMode != CyberArkAimCertificateMode.Manual)))
            {
                if (string.IsNullOrEmpty(txtApplicationId.Text))
                {
                    UIManager.ShowValidationMessage(MsgResources.TheApplicationIDIsRequired);
                    return;
                }
                else
                {
                    if ((string.IsNullOrEmpty(txtThumbprint.Text) & cyberArkAimCertificateMode == CyberArkAimCertificateMode.Manual))
                    {
                        UIManager.ShowValidationMessage(MsgResources.CyberArkAimTheCertificateIsRequired);
                        return;
                    }
                }
            }
			DataSourceManager.UserSettings.CyberArkAimApplicationID = this.txtApplicationId.Text;
            DataSourceManager.UserSettings.CyberArkAimCertificateMode = cyberArkAimCertificateMode;
            // The thumbprint is kept only for Manual mode; any other mode stores an empty string
            // even when the entry has text.
            DataSourceManager.UserSettings.CyberArkAimCertificateThumbprint = cyberArkAimCertificateMode == CyberArkAimCertificateMode.Manual ? txtThumbprint.Text : string.Empty;
			DataSourceManager.SaveUserSettings();
			this.Respond(ResponseType.Ok);
			this.Hide();
		}
	}
}
