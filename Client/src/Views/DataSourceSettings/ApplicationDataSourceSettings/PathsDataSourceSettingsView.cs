/*
 * Lets the user view and change the default template folder path of a data source. The constructor
 * binds the entry and loads the stored DefaultTemplatePath into it. OnBrowse can replace that text
 * with a folder chosen in a dialog. Save writes the entry text into a clone of the current
 * settings and passes the clone to DataSourceManager.SaveDataSourceSettings, leaving every other
 * setting as stored.
 */
using Gtk;
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client.Views.DataSourceSettings.ApplicationDataSourceSettings {
    
    
    /// <summary>
    /// Represents the PathsDataSourceSettingsView class.
    /// </summary>
    public class PathsDataSourceSettingsView : Gtk.Frame, Client.Interfaces.ISettingPage {

        /// <summary>
        /// Holds the folder path, either typed in or filled in by OnBrowse.
        /// </summary>
        [Gtk.Builder.Object]
        private readonly Gtk.Entry txtDefaultTemplates;

        private Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource;

        /// <summary>
        /// Initializes a new instance of the PathsDataSourceSettingsView class.
        /// </summary>
        public PathsDataSourceSettingsView(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource) : 
                this(dataSource, Client.Helpers.BuilderHelper.CreateBuilder("Views.DataSourceSettings.ApplicationDataSourceSettings.PathsDataSourceSetting" +
                        "sView")) {
        }

        /// <summary>
        /// Prevents a default instance of the PathsDataSourceSettingsView class from being created.
        /// </summary>
        private PathsDataSourceSettingsView(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource, Gtk.Builder builder) : 
                base(builder.GetObject("MainWidget").Handle) {
            // Must run before LoadSettings, which writes to txtDefaultTemplates.
            builder.Autoconnect(this);
            Client.Helpers.BuilderHelper.Translate(this);
            this.dataSource = dataSource;
            this.LoadSettings();
        }
        
        /// <summary>
        /// Save the settings.
        /// </summary>
        /// <returns>Returns true if settings are saved; otherwise false.</returns>
        public bool Save() {
            Daldevel.RemoteDesktopManager.Business.DataSourceSettings loc_setting = this.dataSource.GetDataSourceSettings().Clone();
            // The text is stored exactly as typed; an empty or nonexistent path is not checked
            // here.
            loc_setting.DefaultTemplatePath = this.txtDefaultTemplates.Text;
            Daldevel.RemoteDesktopManager.Managers.DataSourceManager.SaveDataSourceSettings(this.dataSource, loc_setting);
            return true;
        }
        
        /// <summary>
        /// Load the settings.
        /// </summary>
        private void LoadSettings() {
            Daldevel.RemoteDesktopManager.Business.DataSourceSettings loc_setting = this.dataSource.GetDataSourceSettings();
            this.txtDefaultTemplates.Text = loc_setting.DefaultTemplatePath;
        }

        /// <summary>
        /// On browse button click, Event Handle
        /// </summary>
        private void OnBrowse(object sender, System.EventArgs args) {
            // The dialog is parented to the current modal window and only allows choosing a
            // folder, with Cancel and Open buttons mapped to Cancel and Ok.
            var fileChooserDialog = new FileChooserDialog(string.Empty, UIManager.GetCurrentModalWindow(), Gtk.FileChooserAction.SelectFolder, UIResources.lblCancel, Gtk.ResponseType.Cancel, UIResources.lblOpen, Gtk.ResponseType.Ok);
            // Browsing always starts at the user's profile folder, not at the current entry value.
            fileChooserDialog.SetCurrentFolder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

            // The entry changes only on Ok with a non-blank selection; on Cancel or a blank
            // selection the previous text stays.
            if (fileChooserDialog.Run() == (int)ResponseType.Ok && !string.IsNullOrWhiteSpace(fileChooserDialog.Filename)) {
                this.txtDefaultTemplates.Text = fileChooserDialog.Filename;
            }

            // The dialog is destroyed after Run returns, whichever button was pressed.
            fileChooserDialog.Destroy();
        }
    }
}
