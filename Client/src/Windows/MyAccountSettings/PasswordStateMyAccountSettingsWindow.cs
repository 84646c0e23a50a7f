/*
 * Chooses how Passwordstate credentials are supplied: entered by hand in Manual mode, or linked to
 * an existing credential entry picked from a combo box or through a browser. Both combo-box stores
 * hold a display name in column 0 and a value in column 1. SelectedCredential reads the chosen
 * Connection or selects the combo row holding a given one. OnOk writes only the fields that belong
 * to the chosen mode, blanks the others, then saves the settings and answers Ok.
 */
using System;
using Cairo;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Resources;
using Gdk;
using Gtk;
using Key = Gdk.Key;

namespace Client.Windows.MyAccountSettings
{
    public partial class PasswordStateMyAccountSettingsWindow : BaseModalDialog
    {
        #region Enums

        /// <summary>
        /// Column indexes shared by both combo-box stores.
        /// </summary>
        private const int COMBO_BOX_NAME = 0;
        private const int COMBO_BOX_VALUE = 1;

        #endregion

        #region Controls

        [Builder.Object] private readonly ComboBox cbCredentialsMode;
        [Builder.Object] private readonly ListStore storeCredentialsMode;

        [Builder.Object] private readonly Entry txtUsername;
        [Builder.Object] private readonly Entry txtDomain;
        [Builder.Object] private readonly Entry txtPassword;
        [Builder.Object] private readonly ComboBox cbCredential;
        [Builder.Object] private readonly ListStore storeCredential;

        [Builder.Object] private readonly SizeGroup sgCustom;
        [Builder.Object] private readonly SizeGroup sgLinked;

        #endregion


        #region Properties

        private Connection SelectedCredential
        {
            get
            {
                // Null when the combo has no active entry.
                if (!cbCredential.GetActiveIter(out TreeIter itr))
                {
                    return null;
                }

                return storeCredential.GetValue(itr, COMBO_BOX_VALUE) as Connection;
            }
            set
            {
                // Clearing first means a value that is not in the store leaves the combo with
                // nothing selected.
                cbCredential.Active = -1;

                if (!storeCredential.GetIterFirst(out TreeIter itr))
                {
                    return;
                }

                do
                {
                    // Rows are scanned from the first; the first match becomes active and ends the
                    // search.
                    if (storeCredential.GetValue(itr, COMBO_BOX_VALUE) as Connection == value)
                    {
                        cbCredential.SetActiveIter(itr);
                        return;
                    }
                } while (storeCredential.IterNext(ref itr));
            }
        }

        #endregion

        #region Constructors

        public PasswordStateMyAccountSettingsWindow()
            : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.PasswordStateMyAccountSettingsWindow"))
        {
        }

        #endregion

        #region Events

        private void OnBrowse(object sender, EventArgs args)
        {
            // A null result from the browser leaves the current selection as it was.
            Connection credential = ActionManager.BrowseCredentials();

            if (credential == null)
            {
                return;
            }

            // The setter selects the returned credential only if the combo already lists it.
            SelectedCredential = credential;
        }

        private void OnClear(object sender, EventArgs args)
        {
            // The mode is reset to the first entry, but the linked credential selection is left as
            // it is.
            cbCredentialsMode.Active = 0;
            txtUsername.Text = String.Empty;
            txtDomain.Text = String.Empty;
            txtPassword.Text = String.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            if (!cbCredentialsMode.GetActiveIter(out TreeIter itr))
            {
                return;
            }

            // Column 1 of the mode store holds the CredentialMode value that every field below
            // depends on.
            CredentialMode mode = (CredentialMode)storeCredentialsMode.GetValue(itr, COMBO_BOX_VALUE);

            // Linked mode needs a selected credential; nothing is written to the settings before.
            if (mode == CredentialMode.Linked && SelectedCredential == null)
            {
                UIManager.ShowWarningMessage(MsgResources.CredentialIsRequired);
                return;
            }

            DataSourceManager.UserSettings.PasswordstateCredentialMode = mode;
            // Only Manual mode keeps the typed username, domain and password; any other mode
            // stores empty text, so Linked mode with "admin" typed in still saves an empty
            // username.
            DataSourceManager.UserSettings.PasswordstateUsername = mode == CredentialMode.Manual ? txtUsername.Text : String.Empty;
            DataSourceManager.UserSettings.PasswordstateDomain = mode == CredentialMode.Manual ? txtDomain.Text : String.Empty;
            DataSourceManager.UserSettings.PasswordstatePassword = mode == CredentialMode.Manual ? txtPassword.Text : String.Empty;
            // The ID is stored only in Linked mode.
            DataSourceManager.UserSettings.PasswordstateCredentialID = DataSourceManager.UserSettings.PasswordstateCredentialMode == CredentialMode.Linked ? SelectedCredential?.ID.ToString() ?? String.Empty : String.Empty;

            DataSourceManager.SaveUserSettings();

            Respond(ResponseType.Ok);
            Hide();
        }

        #endregion
    }
}
