/*
 * Edits the general properties of a data entry connection: its name, its folder, its display mode
 * and its display monitor, with its large image shown alongside. The constructor fills the folder
 * list from the connections cached by the current engine, the display mode list with the modes the
 * entry's types allow, and the monitor list, each with the current value preselected. Save checks
 * the name, then writes each value in turn and returns false at the first combo with no active
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;
using Client.Helpers;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Client.Views.Connections.DataEntrySettings
{
    public class DataEntryGeneralSettingsView : Grid, ISettingPage
    {
        /// <summary>
        /// Save and OnDisplayModeChanged read enum values from column 1 of displayStore and
        /// monitorStore, so those stores must hold the enum value at that index.
        /// </summary>
        private const int COLUMN_TEXT = 0;
        private const int COLUMN_ENUM = 1;

#pragma warning disable 649, 169
        [Builder.Object] private readonly ComboBox cbFolderList;
        [Builder.Object] private readonly ComboBox cbDisplayMode;
        [Builder.Object] private readonly ComboBox cbDisplayMonitor;
        [Builder.Object] private readonly ListStore folderStore;
        [Builder.Object] private readonly ListStore displayStore;
        [Builder.Object] private readonly ListStore monitorStore;

        [Builder.Object] private readonly Entry txtName;
        [Builder.Object] private readonly Image imgConnectionImage;
#pragma warning restore 649, 169

        public DataEntryGeneralSettingsView(Connection connection, string selectedGroup = null) : this(connection, BuilderHelper.CreateBuilder("Views.Connections.DataEntrySettings.DataEntryGeneralSettingsView"), selectedGroup)
        {
        }

        private DataEntryGeneralSettingsView(Connection connection, Builder builder, string selectedGroup = null) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // Set before LoadGroups, FillDisplayMode and the monitor lambda, all of which read
            // Connection.
            Connection = connection;
            imgConnectionImage.Pixbuf = Daldevel.RemoteDesktopManager.Services.Extensions.ToPixbuf(connection.LargeImage);
            txtName.Text = connection.Name;

            LoadGroups(connection, selectedGroup);
            FillDisplayMode();

            EnumHelper.PopulateLocalized<DisplayMonitor>(cbDisplayMonitor, value => value == Connection.DisplayMonitor);
        }

        private Connection Connection { get; }
        public bool Save()
        {
            // Set before any validation, so it stays set even when Save returns false.
            Connection.Encrypt = true;

            if (String.IsNullOrEmpty(txtName.Text))
            {
                UIManager.ShowErrorMessage(MsgResources.TheDataEntryNameIsRequired);
                return false;
            }

            // The name is written before the combo checks, so a later false return leaves the new
            // name already applied.
            this.Connection.Name = txtName.Text;

            TreeIter displayIter;
            if (!cbDisplayMode.GetActiveIter(out displayIter))
            {
                return false;
            }

            this.Connection.DisplayMode = (ConnectionDisplayMode)displayStore.GetValue(displayIter, COLUMN_ENUM);

            TreeIter monitorIter;
            if (!cbDisplayMonitor.GetActiveIter(out monitorIter))
            {
                return false;
            }

            this.Connection.DisplayMonitor = (DisplayMonitor)monitorStore.GetValue(monitorIter, COLUMN_ENUM);

            TreeIter folderIter;
            if (!cbFolderList.GetActiveIter(out folderIter))
            {
                return false;
            }

            // The folder list has a single text column; choosing its empty row saves Group as an
            // empty string.
            string strFolder = cbFolderList.Model.GetValue(folderIter, 0) as string;

            this.Connection.Group = strFolder;

            return true;
        }

        #region Load Data

        /// <summary>
        /// A new entry placed in a given folder (selectedGroup set and name empty) is offered only
        /// that folder, with the combo locked; otherwise every folder that allows adding entries is
        /// listed. For example, name "" with selectedGroup "Work" lists just "Work" and disables
        /// the combo, while an entry named "Mail" lists every allowed folder.
        /// </summary>
        private void LoadGroups(Connection connection, string selectedGroup)
        {
            if (selectedGroup == null || (connection.Name != String.Empty))
            {
                // Folders come from the private vault's cache while the private connection manager
                // is current, and from the current UI engine's cache otherwise.
                var connections = PrivateConnectionManager.IsCurrent ? EngineCurrencyManager.PrivateVaultEngine.ConnectionsCache : EngineCurrencyManager.CurrentUIEngine.ConnectionsCache;
                var groupConnections = connections.Where(conn => conn.GroupDetails.AllowAddEntryInGroup).ToList();

                foreach (string groupName in groupConnections.Select(conn => conn.Group).Distinct().ToArray())
                {
                    // Folders whose path ends with this entry's name are left out; an empty name
                    // leaves out none.
                    if (connection.Name == string.Empty || !groupName.EndsWith(connection.Name))
                    {
                        var group = folderStore.AppendValues(groupName);

                        // Preselects selectedGroup when it is given and the connection's own
                        // folder otherwise; if neither matches a listed row, no folder row is
                        // selected here.
                        if (groupName == (selectedGroup ?? connection.Group))
                        {
                            cbFolderList.SetActiveIter(group);
                        }
                    }
                }

                // In this branch an empty row is added last and preselected when the connection's
                // group is an empty string.
                TreeIter defaultIter = folderStore.AppendValues(string.Empty);
                if (connection.Group == string.Empty)
                {
                    cbFolderList.SetActiveIter(defaultIter);
                }
            }
            else
            {
                cbFolderList.SetActiveIter(folderStore.AppendValues(selectedGroup));
                cbFolderList.Sensitive = false;
            }
        }

        private void FillDisplayMode()
        {
            // Fullscreen and MaximizedToParent are never offered; External joins the exclusions
            // unless at least one of the entry's types supports it.
            List<ConnectionDisplayMode> excludedModes = new List<ConnectionDisplayMode>(new[] { ConnectionDisplayMode.Fullscreen, ConnectionDisplayMode.MaximizedToParent });

            bool supportExternal = false;
            foreach (DataEntryConnectionTypeInfo connectionTypeInfo in this.Connection.DataEntry.ConnectionTypeInfos)
            {
                // The loop stops at the first type whose descriptor supports external display; for
                // example, types [A without support, B with support] keep External in the list.
                if (DataEntryConnectionTypeManager.Find(connectionTypeInfo.DataEntryConnectionType, connectionTypeInfo.SubConnectionType).SupportExternal)
                {
                    supportExternal = true;
                    break;
                }
            }

            if (!supportExternal)
            {
                excludedModes.Add(ConnectionDisplayMode.External);
            }

            EnumHelper.PopulateLocalized<ConnectionDisplayMode>(cbDisplayMode, value => value == Connection.DisplayMode, excludedModes.ToArray());
        }
        #endregion Load Data

        private void OnBrowseFolder(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Disables the monitor choice while Embedded is selected; when no row is active, the
        /// monitor combo is left as it was.
        /// </summary>
        private void OnDisplayModeChanged(object sender, EventArgs args)
        {
            TreeIter iter;
            if (!cbDisplayMode.GetActiveIter(out iter))
            {
                return;
            }

            this.cbDisplayMonitor.Sensitive = (ConnectionDisplayMode)displayStore.GetValue(iter, COLUMN_ENUM) != ConnectionDisplayMode.Embedded;
        }
    }
}
