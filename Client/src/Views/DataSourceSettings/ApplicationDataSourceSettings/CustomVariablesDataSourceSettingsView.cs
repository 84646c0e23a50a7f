using Client.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using System.Windows.Forms;
namespace Client.Views.DataSourceSettings.ApplicationDataSourceSettings {
    
    /// <summary>
    /// Represents the CustomVariablesDataSourceSettingsView class.
    /// </summary>
    public class CustomVariablesDataSourceSettingsView : Gtk.Frame, Client.Interfaces.ISettingPage {

        // column id of the treeview
        private const int MODEL_VALUE_COLUMN_ID = 3;

        [Gtk.Builder.Object]
        private readonly Gtk.TreeView tvCustomVariables;
        [Gtk.Builder.Object]
        private readonly Gtk.ListStore storeCustomVariables;
        [Gtk.Builder.Object]
        private readonly Gtk.Button butAdd;
        [Gtk.Builder.Object]
        private readonly Gtk.Button butEdit;
        [Gtk.Builder.Object]
        private readonly Gtk.Button butDelete;

        private Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource;

        /// <summary>
        /// Initializes a new instance of the CustomVariablesDataSourceSettingsView class.
        /// </summary>
        public CustomVariablesDataSourceSettingsView(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource) : 
                this(dataSource, Client.Helpers.BuilderHelper.CreateBuilder("Views.DataSourceSettings.ApplicationDataSourceSettings.CustomVariablesDat" +
                        "aSourceSettingsView")) {
        }

        /// <summary>
        /// Prevents a default instance of the CustomVariablesDataSourceSettingsView class from being created.
        /// </summary>
        private CustomVariablesDataSourceSettingsView(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource, Gtk.Builder builder) : 
                base(builder.GetObject("MainWidget").Handle) {
            builder.Autoconnect(this);
            Client.Helpers.BuilderHelper.Translate(this);
            this.dataSource = dataSource;
            this.LoadSettings();
            this.SetControlStates();
        }
        
        /// <summary>
        /// Gets the reference of the custom variables list.
        /// </summary>
        private List<Daldevel.RemoteDesktopManager.Business.DataSourceVariable> CustomVariablesList {
            // Builds a new list on every read from the store's current rows, in row order, so it
            // shows unsaved edits but is not a live reference.
            get {
                var list = new List<Daldevel.RemoteDesktopManager.Business.DataSourceVariable>();
                this.storeCustomVariables.Foreach((model, path, iter) => {
                    list.Add((DataSourceVariable)model.GetValue(iter, MODEL_VALUE_COLUMN_ID));
                    // Returning false lets Foreach go on to the next row.
                    return false;
                });
                return list;
            }
        }
        
        /// <summary>
        /// Save the settings.
        /// </summary>
        /// <returns>Returns true if settings are saved; otherwise false.</returns>
        public bool Save() {
            Daldevel.RemoteDesktopManager.Business.DataSourceSettings loc_setting = this.dataSource.GetDataSourceSettings().Clone();
            // The store contents replace the stored variable array completely, so deleted rows are
            // dropped on save.
            loc_setting.DataSourceVariables = this.CustomVariablesList.ToArray();
            Daldevel.RemoteDesktopManager.Managers.DataSourceManager.SaveDataSourceSettings(this.dataSource, loc_setting);
            return true;
        }

        /// <summary>
        /// Get the current credential repository custom variable (selected item in the tvCustomVariables gtk treeview).
        /// </summary>
        /// <returns>Returns selected custom variable if any; otherwise null.</returns>
        private Daldevel.RemoteDesktopManager.Business.DataSourceVariable GetCurrentCustomVariable() {
            Gtk.ITreeModel model;
            Gtk.TreeIter iter;

            bool isSelected = this.tvCustomVariables.Selection.GetSelected(out model, out iter);

            if (!isSelected) {
                return null;
            }

            return (Daldevel.RemoteDesktopManager.Business.DataSourceVariable)model.GetValue(iter, MODEL_VALUE_COLUMN_ID);
        }

        /// <summary>
        /// Load the settings.
        /// </summary>
        private void LoadSettings() {
            Daldevel.RemoteDesktopManager.Business.DataSourceVariable[] dataSourceVariables = this.dataSource.GetDataSourceSettings().DataSourceVariables;

            // A null array leaves the store untouched and skips the Clear below.
            if (dataSourceVariables == null) {
                return;
            }

            this.storeCustomVariables.Clear();

            foreach (Daldevel.RemoteDesktopManager.Business.DataSourceVariable customVariable in dataSourceVariables) {
                // The fourth value must be the object itself, because GetCurrentCustomVariable and
                // CustomVariablesList cast column MODEL_VALUE_COLUMN_ID back to
                // DataSourceVariable.
                this.storeCustomVariables.AppendValues(customVariable.Name, customVariable.Value, customVariable.Description, customVariable);
            }
        }
        
        /// <summary>
        /// Update the controls state.
        /// </summary>
        private void SetControlStates() {
            // Edit and Delete are usable only while a row is selected.
            this.butEdit.Sensitive = this.butDelete.Sensitive = this.GetCurrentCustomVariable() != null;
        }

        /// <summary>
        /// On selection changed, Event Handler.
        /// </summary>
        private void OnSelectionChanged(object sender, System.EventArgs args) {
            this.SetControlStates();
        }

        /// <summary>
        /// On add custom variable, Event Handler.
        /// </summary>
        private void OnAdd(object sender, System.EventArgs args) {
            // The current list is passed to the dialog, likely so it can check the new entry
            // against existing ones; a null variable means add.
            var variableWindow = new EditDataSourceVariablesWindow(this.CustomVariablesList.ToArray(), null);
            try {
                if ((Gtk.ResponseType)variableWindow.Run() == Gtk.ResponseType.Ok) {
                    //Only at this point are we sure we want to add this DataSourceVariable
                    if (variableWindow.DataSourceVariable == null)
                        return;

                    this.storeCustomVariables.AppendValues(variableWindow.DataSourceVariable.Name, variableWindow.DataSourceVariable.Value, variableWindow.DataSourceVariable.Description, variableWindow.DataSourceVariable);
                    this.SetControlStates();
                }
            } finally {
                // The dialog is destroyed on every path, including the early return.
                variableWindow.Destroy();
            }
        }

        /// <summary>
        /// On edit custom variable, Event Handler.
        /// </summary>
        private void OnEdit(object sender, System.EventArgs args) {
            DataSourceVariable dataSourceVariable = this.GetCurrentCustomVariable();

            if (dataSourceVariable == null) {
                return;
            }

            var variableWindow = new EditDataSourceVariablesWindow(this.CustomVariablesList.ToArray(), dataSourceVariable);
            try {
                if ((Gtk.ResponseType)variableWindow.Run() == Gtk.ResponseType.Ok) {
                    // Rows are matched by Name and Value, not by reference, so every row with that
                    // same pair is removed, once Foreach is done with the store.
                    var matches = new List<Gtk.TreeIter>();
                    this.storeCustomVariables.Foreach((model, path, iter) => {
                        if (((DataSourceVariable)model.GetValue(iter, MODEL_VALUE_COLUMN_ID)).Name == dataSourceVariable.Name && ((DataSourceVariable)model.GetValue(iter, MODEL_VALUE_COLUMN_ID)).Value == dataSourceVariable.Value) {
                            matches.Add(iter);
                        }

                        return false;
                    });
                    foreach (var match in matches) {
                        var iter = match;
                        this.storeCustomVariables.Remove(ref iter);
                    }

                    //Only at this point are we sure we want to add this DataSourceVariable
                    this.storeCustomVariables.AppendValues(variableWindow.DataSourceVariable.Name, variableWindow.DataSourceVariable.Value, variableWindow.DataSourceVariable.Description, variableWindow.DataSourceVariable);
                    this.SetControlStates();
                }
            } finally {
                variableWindow.Destroy();
            }
        }

        /// <summary>
        /// On delete custom variable, Event Handler.
        /// </summary>
        private void OnDelete(object sender, System.EventArgs args) {
            // Confirms before checking the selection, so the question appears even when nothing is
            // selected.
            if (UIManager.ShowYesNoQuestionMessage(MsgResources.DoYouReallyWantToDeleteTheSelectedCustomVariables) != DialogResult.Yes) {
                return;
            }

            Gtk.TreeIter iter;

            if (this.tvCustomVariables.Selection.GetSelected(out iter)) {
                this.storeCustomVariables.Remove(ref iter);
            }

            this.SetControlStates();
        }
    }
}
