/*
 * Edits an online drive connection data source through a Builder-loaded form. The constructor
 * copies the data source into the widgets and adds a backup tab. Save validates the form, writes
 * the widgets back to the data source and then passes the data source to the backup tab. The
 * connection-mode combo decides which credential panel is shown and which credential fields Save
 * keeps. A drive manager is kept between file browses and is rebuilt only when the server, user
 * name, application password or prompt setting changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Helpers;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Client.Views.DataSources
{
    public class DODConnectionView : BaseDataSourceView
    {
        /// <summary>
        /// Column of the combo's model that holds each row's RDMOConnectionMode value.
        /// EnumHelper.PopulateLocalized fills it and ConnectionMode reads it back.
        /// </summary>
        private const int CONNECTION_MODE_COLUMN_VALUE = 1;

        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.ComboBox cbConnectionMode;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.CheckButton chkAllowCustomImages;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.CheckButton chkAllowOfflineMode;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.CheckButton chkAutoRefresh; 
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.CheckButton chkDisableRevealPassword;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.CheckButton chkPromptForCredentials;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.CheckButton chkPromptMasterKey;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Label createFreeAccount;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Label lblApplicationPassword;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Label lblServer;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.SpinButton sbAutoRefreshInterval;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Stack stkConnectionMode;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtApplicationPassword;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtFilename;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtMasterKey;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtName;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtServer;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtUsername;

        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Notebook notebook;

        /// <summary>
        /// Backup settings tab, inserted as notebook page 1. Save hands the data source to it last.
        /// </summary>
        private readonly BackupDataSourceView backupView;
        private readonly DaldevelOnlineDriveConnectionDataSource dataSource;
        /// <summary>
        /// Kept between file browses so that browsing again with unchanged settings reuses the same
        /// manager. It is null until the first browse.
        /// </summary>
        private DaldevelOnlineDriveManager daldevelOnlineDriveManager;


        public DODConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : this(dataSource, isReadOnly, BuilderHelper.CreateBuilder("Views.DataSources.DODConnectionView"))
        {
        }
        private DODConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly, Gtk.Builder builder) : base(builder.GetObject("MainView").Handle)
        {
            builder.Autoconnect(this);

            this.dataSource = dataSource as DaldevelOnlineDriveConnectionDataSource;

            // When the data source is not an online drive source, the constructor stops here: no
            // widget is filled and no backup tab is added.
            if (this.dataSource == null)
            {
                return;
            }

            this.backupView = new BackupDataSourceView(this.dataSource);
            // Inserting at index 1 is what lets Save jump to this tab with notebook.Page = 1 when
            // the backup settings fail.
            this.notebook.InsertPage(this.backupView, new Gtk.Label {Text = "[Backup]", Name = "gbBackup"}, 1);

            this.Translate();


            if (isReadOnly)
            {
                this.SetReadOnly();
            }

            // Translate runs first, so the text read here is already localized. Wrapping it in a
            // link makes the label raise the activate-link signal that OnCreateFreeAccount
            // handles.
            string localized = this.createFreeAccount.Text;
            this.createFreeAccount.Markup = "<a href=\"dummy\">" + localized + "</a>";

            this.txtName.Text = this.dataSource.Name;
            this.txtUsername.Text = this.dataSource.UserName;
            this.txtApplicationPassword.Text = this.dataSource.ApplicationPassword;
            this.chkPromptForCredentials.Active = this.dataSource.AlwaysAskForPassword;
            this.txtFilename.Text = this.dataSource.FileName;
            this.chkAllowOfflineMode.Active = this.dataSource.OfflineMode == OfflineMode.Manually;
            this.chkDisableRevealPassword.Active = this.dataSource.DisableRevealPassword;
            // An interval of 0 means auto refresh is off. This mirrors Save, which writes 0 when
            // the box is unchecked.
            this.chkAutoRefresh.Active = this.dataSource.AutoRefreshInterval != 0;
            this.sbAutoRefreshInterval.Value = this.dataSource.AutoRefreshInterval;

            this.txtMasterKey.Text = this.dataSource.MasterKeyPassword;
            this.chkPromptMasterKey.Active = this.dataSource.PromptForMasterKeyPassword;

            // Default and False both show as unchecked. Save writes Default for an unchecked box,
            // so a stored False comes back as Default after saving.
            switch (dataSource.AllowCustomImage)
            {
                case DefaultBoolean.True:
                    this.chkAllowCustomImages.Active = true;
                    break;
                case DefaultBoolean.Default:
                case DefaultBoolean.False:
                    this.chkAllowCustomImages.Active = false;
                    break;
            }

            // An empty stored server shows the built-in default address. Save then stores that
            // address, even though the box is hidden outside development computers.
            this.txtServer.Text = string.IsNullOrEmpty(this.dataSource.Server) ? "https://cloud.vendor.example" : this.dataSource.Server;

            this.lblServer.Visible = SystemService.IsDevelopmentComputer;
            this.txtServer.Visible = SystemService.IsDevelopmentComputer;

            // Fills the combo with localized mode names and selects the row whose value equals the
            // stored mode.
            EnumHelper.PopulateLocalized<RDMOConnectionMode>(this.cbConnectionMode, mode => mode == this.dataSource.ConnectionMode);

            if (String.IsNullOrEmpty(this.dataSource.Name))
                this.dataSource.Name = this.dataSource.ID.ToString();
        }
        /// <summary>
        /// Reads the value column of the active combo row. With no active row it returns the enum's
        /// default value, which Save and the browse login then use like any chosen mode.
        /// </summary>
        private RDMOConnectionMode ConnectionMode
        {
            get
            {
                if (this.cbConnectionMode.GetActiveIter(out Gtk.TreeIter iter))
                {
                    return (RDMOConnectionMode)this.cbConnectionMode.Model.GetValue(iter, CONNECTION_MODE_COLUMN_VALUE);
                }
                return default;
            }
        }

        public override bool Save()
        {
            if (!this.ValidateDataSource())
            {
                return false;
            }

            // Must run before FileName and OfflineMode are overwritten below, because it compares
            // the stored values with the form. OR-ing keeps a flag that is already set. For
            // example, a stored "vault.dod" and a box of "other.dod" mark the cache dirty. A box
            // of "vault" becomes "vault.dod" during validation and does not.
            this.dataSource.IsOfflineCacheDirty = this.dataSource.IsOfflineCacheDirty || this.IsOfflineCacheDirty(this.dataSource);
            this.dataSource.Name = this.txtName.Text;
            this.dataSource.UserName = this.txtUsername.Text;
            this.dataSource.FileName = this.txtFilename.Text;
            this.dataSource.ConnectionMode = this.ConnectionMode;
            // Credentials of the unused mode are dropped. The application password is kept only in
            // ApplicationPassword mode, and the credential prompt only in Default mode.
            this.dataSource.ApplicationPassword = this.ConnectionMode == RDMOConnectionMode.ApplicationPassword ? this.txtApplicationPassword.Text : String.Empty;
            this.dataSource.AlwaysAskForPassword = this.ConnectionMode == RDMOConnectionMode.Default && this.chkPromptForCredentials.Active;
            // An unchecked box maps to AutomaticSnapshotOnSave, so any stored offline mode other
            // than Manually becomes AutomaticSnapshotOnSave once saved.
            this.dataSource.OfflineMode = this.chkAllowOfflineMode.Active ? OfflineMode.Manually : OfflineMode.AutomaticSnapshotOnSave;
            this.dataSource.DisableRevealPassword = this.chkDisableRevealPassword.Active;
            this.dataSource.UseDefaultDaldevelOnlineCredentials = true;
            this.dataSource.AllowCustomImage = this.chkAllowCustomImages.Active ? DefaultBoolean.True : DefaultBoolean.Default;
            this.dataSource.AutoRefreshInterval = this.chkAutoRefresh.Active ? this.sbAutoRefreshInterval.ValueAsInt : 0;
            this.dataSource.Server = this.txtServer.Text;
            this.dataSource.PromptForMasterKeyPassword = this.chkPromptMasterKey.Active;
            // When the prompt box is checked, an empty master key password is stored instead of
            // the box's text.
            this.dataSource.MasterKeyPassword = this.chkPromptMasterKey.Active ? String.Empty : this.txtMasterKey.Text;

            // The widget values above are already written to the data source when this runs. A
            // backup failure therefore returns false with those changes still applied, after
            // switching to the backup tab.
            if (!this.backupView.SaveDataSource(this.dataSource))
            {
                this.notebook.Page = 1;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns true when the file name or the manual offline choice in the form differs from
        /// what the source holds.
        /// </summary>
        private bool IsOfflineCacheDirty(DaldevelOnlineDriveConnectionDataSource source)
        {
            if (source.FileName != this.txtFilename.Text)
            {
                return true;
            }

            return (source.OfflineMode == OfflineMode.Manually) != this.chkAllowOfflineMode.Active;
        }

        /// <summary>
        /// Only greys out the interval. Save decides by the check box, not by the spin button's
        /// sensitivity.
        /// </summary>
        private void OnAutoRefresh(object sender, EventArgs args)
        {
            this.sbAutoRefreshInterval.Sensitive = this.chkAutoRefresh.Active;
        }
        /// <summary>
        /// Lets the user pick a drive file from the account. It requires a user name, logs in
        /// through the kept or a new manager, lists the drive's data sources and writes the chosen
        /// name into the filename box.
        /// </summary>
        private void OnBrowseFile(object sender, EventArgs args)
        {
            if (string.IsNullOrEmpty(this.txtUsername.Text))
            {
                UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired);
                return;
            }

            try
            {
                // Same rule as Save: the application password is sent only in ApplicationPassword
                // mode, otherwise an empty string is sent.
                string appPassword = this.ConnectionMode == RDMOConnectionMode.ApplicationPassword ? this.txtApplicationPassword.Text : String.Empty;

                // A change in any of these four settings since the last browse builds a new
                // manager. Otherwise the previous one is reused.
                if (this.daldevelOnlineDriveManager == null
                    || this.daldevelOnlineDriveManager.Server != this.txtServer.Text
                    || this.daldevelOnlineDriveManager.ApplicationPassword != appPassword
                    || this.daldevelOnlineDriveManager.UserName != this.txtUsername.Text
                    || this.daldevelOnlineDriveManager.AlwaysAskForPassword != this.chkPromptForCredentials.Active)
                {
                    this.daldevelOnlineDriveManager = new DaldevelOnlineDriveManager(this.txtUsername.Text, this.txtServer.Text, this.chkPromptForCredentials.Active, appPassword);
                }

                var dataSourceInfos = this.daldevelOnlineDriveManager.GetDriveDataSources();

                // A failed or cancelled login ends the browse without a message.
                if (!this.daldevelOnlineDriveManager.IsLogged)
                {
                    return;
                }

                var dataSourceNames = new List<string>();

                if (dataSourceInfos != null)
                {
                    // Drive names are URL-decoded for display, so "My%20Vault" becomes "My Vault".
                    // A null list still opens the selector, with no entries.
                    dataSourceNames.AddRange(dataSourceInfos.Select(dataSourceInfo => HttpUtility.UrlDecode(dataSourceInfo.Name)));
                }

                var window = new OnlineDriveSelectorWindow(dataSourceNames.ToArray());
                try
                {
                    // Only Accept updates the filename. The finally block destroys the dialog on
                    // every path, including this early return.
                    if ((Gtk.ResponseType) window.Run() != Gtk.ResponseType.Accept)
                    {
                        return;
                    }

                    this.txtFilename.Text = window.DataSourceInfoName;
                }
                finally
                {
                    window.Destroy();
                }
            }
            catch (Exception ex)
            {
                // Any failure in login, listing or the dialog is logged silently, and the filename
                // is left as it was.
                LogManager.LogSilentError(ex, true);
            }
        }
        private void OnClearOfflineCache(object sender, EventArgs args)
        {
            ActionManager.DeleteOnlineDriveFile(this.dataSource);
        }
        /// <summary>
        /// Shows the stack child "appPassword" only in ApplicationPassword mode and "default" for
        /// every other mode. The application-password label follows the same choice.
        /// </summary>
        private void OnConnectionModeChanged(object sender, EventArgs args)
        {
            string active = this.ConnectionMode == RDMOConnectionMode.ApplicationPassword ? "appPassword" : "default";

            this.lblApplicationPassword.Visible = active == "appPassword";

            this.stkConnectionMode.SetVisibleChildFull(active, Gtk.StackTransitionType.None);
        }
        /// <summary>
        /// Connected before the default handler, so account creation runs ahead of the label's own
        /// link handling.
        /// </summary>
        [GLib.ConnectBefore]
        private void OnCreateFreeAccount(object sender, Gtk.ActivateLinkArgs args)
        {
            ActionManager.CreateRDMOAccount();
        }
        /// <summary>
        /// Opens whatever the server box holds, which may be the default address filled in by the
        /// constructor.
        /// </summary>
        private void OnNavigate(object sender, EventArgs args)
        {
            WebBrowserService.OpenBrowser(this.txtServer.Text);
        }

        /// <summary>
        /// Checks run in order, and the first failure shows its message and returns false. The name
        /// must contain non-whitespace, while the filename only needs to be non-empty before the
        /// file-name rule is applied.
        /// </summary>
        private bool ValidateDataSource()
        {
            if (String.IsNullOrWhiteSpace(this.txtName.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheDataSourceNameIsRequired);
                return false;
            }
            if (String.IsNullOrEmpty(this.txtFilename.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheFilenameIsRequired);
                return false;
            }
            if (!ValidationUtils.IsValidFileName(this.txtFilename.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheFileNameIsInvalid);
                return false;
            }
            // A missing extension is appended, so validation also changes the filename box. For
            // example, "vault" becomes "vault.dod"; "vault.DOD" is kept.
            if (!this.txtFilename.Text.EndsWith(".dod", StringComparison.OrdinalIgnoreCase))
            {
                this.txtFilename.Text += ".dod";
            }

            return true;
        }
    }
}
