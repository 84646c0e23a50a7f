/*
 * Builds a GTK grid from a builder definition that edits the private-vault settings of a
 * connection data source. The constructor copies the file name, master key, prompt flag and
 * connection type from the data source it is given into the widgets. SaveDataSource later writes
 * the widget values into whichever data source the caller passes, which may differ from the one
 * used for loading. The event handlers show or hide the widgets in sgConnectionType by type,
 * disable the master key entry while prompting is on, and fill the file name from a chosen online
 * drive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Gtk;
using Client.Helpers;
using Client.Windows;

namespace Client.Views.DataSources
{
    public class PrivateVaultDataSourceView : Grid
    {
        [Builder.ObjectAttribute] private readonly Entry txtFilename;
        [Builder.ObjectAttribute] private readonly Entry txtMasterKey;
        [Builder.ObjectAttribute] private readonly CheckButton ckbAlwaysAskMasterKey;
        [Builder.ObjectAttribute] private readonly ComboBox cbConnectionType;
        [Builder.ObjectAttribute] private readonly ListStore connectionTypeStore;
        [Builder.ObjectAttribute] private readonly SizeGroup sgConnectionType;

        /// <summary>
        /// Source of the initial widget values, and the fallback for CurrentConnectionType when the
        /// combo has no active row.
        /// </summary>
        private readonly BaseConnectionDataSource dataSource;

        public PrivateVaultDataSourceView(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder("Views.DataSources.PrivateVaultDataSourceView")) {}

        /// <summary>
        /// The base class wraps the native handle of the builder's root object, and Autoconnect
        /// must run before any field is read, because it is what fills the widget fields.
        /// </summary>
        private PrivateVaultDataSourceView(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetObject("PrivateVaultDataSourceView").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.dataSource = dataSource;

            txtFilename.Text = this.dataSource.PrivateVaultFileName;
            txtMasterKey.Text = this.dataSource.PrivateVaultMasterKeyPassword;
            ckbAlwaysAskMasterKey.Active = this.dataSource.PrivateVaultPromptForMasterKeyPassword;

            // The predicate marks the row whose enum value equals the stored connection type.
            EnumHelper.PopulateLocalized<PrivateVaultConnectionType>(cbConnectionType,
                value => value == this.dataSource.PrivateVaultConnectionType,
                null
            );
        }

        /// <summary>
        /// Reads the enum from column 1 of connectionTypeStore for the active row.
        /// </summary>
        private PrivateVaultConnectionType CurrentConnectionType
        {
            get {
                if (cbConnectionType.GetActiveIter(out var iter)) {
                    return (PrivateVaultConnectionType)connectionTypeStore.GetValue(iter, 1);
                }
                return dataSource.PrivateVaultConnectionType;
            }
        }

        /// <summary>
        /// Returns false and changes nothing when no connection type is selected. Only the
        /// ExistingFile type stores the file name, prompt flag and key; any other type clears the
        /// file name and leaves the prompt flag and key as they were.
        /// </summary>
        public bool SaveDataSource(BaseConnectionDataSource dataSource)
        {
            if (!cbConnectionType.GetActiveIter(out var iter)) {
                return false;
            }

            dataSource.PrivateVaultConnectionType = (PrivateVaultConnectionType)connectionTypeStore.GetValue(iter, 1);

            if (dataSource.PrivateVaultConnectionType == PrivateVaultConnectionType.ExistingFile) {
                dataSource.PrivateVaultFileName = txtFilename.Text;
                dataSource.PrivateVaultPromptForMasterKeyPassword = ckbAlwaysAskMasterKey.Active;
                // When prompting is on, the stored key is blanked even if the entry holds text.
                dataSource.PrivateVaultMasterKeyPassword = dataSource.PrivateVaultPromptForMasterKeyPassword ? string.Empty : txtMasterKey.Text;
            } else {
                dataSource.PrivateVaultFileName = string.Empty;
            }
            return true;
        }

        private void OnFilenameBrowse(object sender, EventArgs args)
        {
            // Without a logged-in session the method first tries Login, and it stops with no
            // change if that fails.
            if (!RDMOManager.IsLogged && !RDMOManager.Login()) {
                return;
            }

            var driveDataSourceInfos = RDMOManager.WebProxy.GetDriveDataSources();
            var drives = new List<string>();

            if (driveDataSourceInfos != null) {
                foreach (var driveDataSourceInfo in driveDataSourceInfos) {
                    // Drive names are URL-decoded before they are listed.
                    var name = HttpUtility.UrlDecode(driveDataSourceInfo.Name);
                    drives.Add(name);
                }
            }

            var driveSelectionWindow = new OnlineDriveSelectorWindow(drives.ToArray());

            try {
                if (driveSelectionWindow.Run() != (int)ResponseType.Accept) {
                    return;
                }

                // Appends ".dod" unless the name already ends with it, ignoring case: "Team"
                // becomes "Team.dod", while "Team.DOD" stays as it is.
                txtFilename.Text = driveSelectionWindow.DataSourceInfoName + (driveSelectionWindow.DataSourceInfoName.EndsWith(".dod", StringComparison.CurrentCultureIgnoreCase) ? string.Empty : ".dod") ;
            }
            finally {
                // Runs on acceptance, on cancel and on an exception alike, so the window is never
                // left open.
                driveSelectionWindow.Destroy();
            }
        }

        private void OnConnectionTypeChange(object sender, EventArgs args)
        {
            var visible = CurrentConnectionType == PrivateVaultConnectionType.ExistingFile;
            // Every widget in the size group follows the same visibility.
            sgConnectionType.Widgets.ForEach(widget => widget.Visible = visible);
        }

        private void OnAlwaysAskMasterKeyToggle(object sender, EventArgs args)
        {
            txtMasterKey.Sensitive = !ckbAlwaysAskMasterKey.Active;
        }
    }
}
