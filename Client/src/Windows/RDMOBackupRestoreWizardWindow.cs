/*
 * A dialog that shows the details of one backup history record and restores that backup to one of
 * three destinations. The constructor loads the layout and connects handlers, then fills the
 * labels from the record, or blanks them when there is none. OnDataChange keeps OK enabled only
 * when a record exists and the chosen destination has its required input. It also toggles the
 * master key widgets. OnOk hands the work to BackupManager according to the active radio button.
 * OnSelect cancels this dialog and reopens the backup history window in restore mode so another
 * record can be picked.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Gtk;
using System;
using System.Collections.Generic;
using System.Globalization;
using BuilderHelper = Client.Helpers.BuilderHelper;
using UIResources = Daldevel.RemoteDesktopManager.Properties.UIResources;

namespace Client.Windows
{
    public class RDMOBackupRestoreWizardWindow : BaseModalDialog
    {
        #pragma warning disable CS0649, CS0169
        #pragma warning disable CS8618
        [Builder.Object] private readonly Image imgFavorite;
        [Builder.Object] private readonly Label lblId;
        [Builder.Object] private readonly Label lblDate;
        [Builder.Object] private readonly Label lblUsername;
        [Builder.Object] private readonly Label lblMachineName;
        [Builder.Object] private readonly Label lblEntryCount;
        [Builder.Object] private readonly Label lblItemCount;
        [Builder.Object] private readonly Label lblMode;
        [Builder.Object] private readonly Label lblNote;
        [Builder.Object] private readonly Button butSelect;
        [Builder.Object] private readonly RadioButton radCurrentDataSource;
        [Builder.Object] private readonly RadioButton radAddNewDataSource;
        [Builder.Object] private readonly RadioButton radFileWithEncryption;
        [Builder.Object] private readonly CheckButton chkBackupBeforeRestore;
        [Builder.Object] private readonly Entry txtName;
        [Builder.Object] private readonly Entry txtMasterKey;
        [Builder.Object] private readonly SizeGroup sgMasterKey;
        [Builder.Object] private readonly Button butOk;
        #pragma warning restore CS8618
        #pragma warning restore CS0649, CS0169

        /// <summary>
        /// Builds the layout from the named resource and passes it to the private constructor,
        /// which needs the builder to get at the named objects.
        /// </summary>
        public RDMOBackupRestoreWizardWindow(RDMOBackupHistory? history) : this(history, BuilderHelper.CreateBuilder("Windows.RDMOBackupRestoreWizardWindow"))
        {

        }

        private RDMOBackupRestoreWizardWindow(RDMOBackupHistory? history, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            // Autoconnect fills the [Builder.Object] fields and hooks up the handlers, so it must
            // run before any field below is used.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);


            // The instance is discarded, so it is created only for what its constructor does with
            // the button and the master key entry.
            _ = new Views.Controls.PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibility"), txtMasterKey);

            History = history;

            // With no record, every detail is blanked and the star hidden; OnDataChange then keeps
            // OK disabled.
            if (History == null)
            {
                lblId.Text = string.Empty;
                lblDate.Text = string.Empty;
                lblUsername.Text = string.Empty;
                lblMachineName.Text = string.Empty;
                lblEntryCount.Text = string.Empty;
                lblItemCount.Text = string.Empty;
                lblMode.Text = string.Empty;
                lblNote.Text = string.Empty;
                imgFavorite.Visible = false;
            }
            else
            {
                // Pads the ID to at least five digits, so 42 shows as "00042" while 123456 stays
                // unchanged.
                lblId.Text = History.ID.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0');
                // The stored date is in UTC, so it is shifted to local time before the
                // application's date format and the short time are joined.
                lblDate.Text = History.UtcDate.ToLocalTime().ToString(FormatManager.GetDateFormat(false)) + " " + History.UtcDate.ToLocalTime().ToShortTimeString();
                lblUsername.Text = History.UserName;
                lblMachineName.Text = History.MachineName;
                lblEntryCount.Text = History.EntryCount.ToString(CultureInfo.InvariantCulture);
                lblItemCount.Text = History.ItemCount.ToString(CultureInfo.InvariantCulture);
                lblMode.Text = History.ManualBackup ? UIResources.lblManual : UIResources.lblAutomatic;
                lblNote.Text = History.Note;
                imgFavorite.Visible = History.Star;
            }
        }

        private RDMOBackupHistory? History { get; }

        private string BackupDataSourceName => BackupManager.DestinationName;

        private void OnSelect(object sender, EventArgs args)
        {
            // Responding Cancel before hiding means a caller waiting on this dialog sees no
            // restore, while the history window opens for a new choice.
            Respond(ResponseType.Cancel);
            Hide();
            ActionManager.ShowBackupHistory(RDMOBackupHistoryWindow.BackupHistoryMode.Restore);
        }

        private void OnOk(object sender, EventArgs args)
        {
            if (radCurrentDataSource.Active)
            {
                if (chkBackupBeforeRestore.Active)
                {
                    // The pre-restore backup covers the root connection first and then every
                    // loaded connection, using the entry count from the current engine's
                    // statistics.
                    var connections = new List<Connection>();
                    connections.Add(RootConnectionManager.RootConnection);
                    connections.AddRange(ConnectionManager.Connections);
                    BackupManager.BackupForce(ConnectionManager.DataSource, connections.ToArray(), EngineCurrencyManager.CurrentUIEngine.Stats.EntryCount);
                }

                // History is assumed non-null here because OK can only be enabled while a record
                // exists; Restore's return value is ignored.
                _ = BackupManager.Restore(History!.ID.ToString());
                Respond(ResponseType.Ok);
                Hide();
            }
            else if (radAddNewDataSource.Active)
            {
                _ = BackupManager.RestoreToNewDatasource(BackupDataSourceName, History!.ID.ToString(), txtName.Text);
                Respond(ResponseType.Ok);
                Hide();
            }
            else if (radFileWithEncryption.Active)
            {
                // When the encrypted-file restore returns false the dialog stays open, so the user
                // can change the master key and try again.
                if (!BackupManager.RestoreToSecureRdmFile(BackupDataSourceName, History!.ID.ToString(), StringUtils.ToSecureString(txtMasterKey.Text)))
                {
                    return;
                }

                Respond(ResponseType.Ok);
                Hide();
            }
        }

        private void OnPasswordGenerator(object sender, EventArgs args)
        {
            var generatedPassword = UIManager.ShowPasswordGenerator(true);
            if (!string.IsNullOrEmpty(generatedPassword))
            {
                txtMasterKey.Text = generatedPassword;
            }
        }

        private void OnDataChange(object sender, EventArgs args)
        {
            // OK needs a record plus the selected option's input, e.g. "add new data source" with
            // an empty name leaves it disabled, while "current data source" needs nothing more.
            butOk.Sensitive = History != null && (radCurrentDataSource.Active || (radAddNewDataSource.Active && !string.IsNullOrEmpty(txtName.Text)) || (radFileWithEncryption.Active && !string.IsNullOrEmpty(txtMasterKey.Text)));
            // Each widget grouped with the master key is enabled only while the encrypted-file
            // option is selected.
            Array.ForEach(sgMasterKey.Widgets, SetMasterKeyWidgetSensitive);
        }

        private void SetMasterKeyWidgetSensitive(Widget widget)
        {
            widget.Sensitive = radFileWithEncryption.Active;
        }
    }
}
