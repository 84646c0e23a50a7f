/*
 * Edits a data source's offline behaviour: the offline mode, its expiration, the prompt to refresh
 * all vaults on startup, and the prompts for credentials and two-factor authentication before
 * going offline. All loading happens in the constructor: it adds two InfoTextView warnings to the
 * grid, shows or hides options according to the data source's Security capabilities, fills the
 * mode combo and sets each widget's value. Save reads the chosen mode from the combo's list store
 * and returns false without saving when nothing is selected. OnOfflineModeChange hides the
 * expiration box for OfflineMode.NoExpiration.
 */
namespace Client.Views.DataSourceSettings.ApplicationDataSourceSettings {
    using Client.Helpers;
    using Client.Views.Controls;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using System;
    
    /// <summary>
    /// Represents the OfflineDataSourceSettingsView class.
    /// </summary>
    public class OfflineDataSourceSettingsView : Gtk.Box, Client.Interfaces.ISettingPage {

        /// <summary>
        /// Column indexes in storeOfflineMode; Save and OnOfflineModeChange cast column
        /// COMBO_BOX_VALUE to OfflineMode, so that column must hold the enum value.
        /// </summary>
        private const int COMBO_BOX_NAME = 0;
        private const int COMBO_BOX_VALUE = 1;

        [Gtk.Builder.Object]
        private readonly Gtk.Grid gridOffline;
        [Gtk.Builder.Object]
        private readonly Gtk.ComboBox cbOfflineMode;
        [Gtk.Builder.Object]
        private readonly Gtk.ListStore storeOfflineMode;
        [Gtk.Builder.Object]
        private readonly Gtk.Box boxExpiration;
        [Gtk.Builder.Object]
        private readonly Gtk.SpinButton sbExpiration;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkPromptRefreshAllVaultsOnStartup;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkPromptForCredentialsBeforeGoingOffline;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkPromptForTwoFactorBeforeGoingOffline;

        /// <summary>
        /// Created in code rather than loaded from the builder definition, and placed into
        /// gridOffline by the constructor.
        /// </summary>
        private readonly InfoTextView credentialWarning;
        private readonly InfoTextView twoFactorWarning;

        private Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource;

        /// <summary>
        /// Initializes a new instance of the OfflineDataSourceSettingsView class.
        /// </summary>
        public OfflineDataSourceSettingsView(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource) : 
                this(dataSource, Client.Helpers.BuilderHelper.CreateBuilder("Views.DataSourceSettings.ApplicationDataSourceSettings.OfflineDataSourceSetti" +
                        "ngsView")) {
        }

        /// <summary>
        /// Prevents a default instance of the OfflineDataSourceSettingsView class from being created.
        /// </summary>
        private OfflineDataSourceSettingsView(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource, Gtk.Builder builder) : 
                base(builder.GetObject("MainWidget").Handle) {
            builder.Autoconnect(this);
            Client.Helpers.BuilderHelper.Translate(this);

            this.dataSource = dataSource;

            // The credential warning text comes from the data source's Security and may be empty;
            // the widget is then hidden.
            credentialWarning = new InfoTextView() { Text = this.dataSource.Security.OfflinePasswordValidationWarning };
            twoFactorWarning = new InfoTextView() { Text = UIResources.lblPromptForTwoFactorWarning };

            // Attach arguments are column, row, column span and row span: column 1, row 3,
            // spanning two columns; the two-factor warning goes to row 5.
            this.gridOffline.Attach(credentialWarning, 1, 3, 2, 1);
            this.gridOffline.Attach(twoFactorWarning, 1, 5, 2, 1);


            var settings = dataSource.GetDataSourceSettings();


            this.chkPromptForCredentialsBeforeGoingOffline.Visible = this.dataSource.Security.IsOfflinePasswordValidationSupported;
            this.credentialWarning.Visible = !string.IsNullOrEmpty(credentialWarning.Text);
            this.chkPromptForTwoFactorBeforeGoingOffline.Visible = this.dataSource.Security.IsOfflineTwoFactorSupported;
            // The two-factor warning is shown when the data source does not support server-side
            // two-factor authentication.
            this.twoFactorWarning.Visible = !this.dataSource.Security.IsTwoFactorServerSideSupported;
            this.chkPromptRefreshAllVaultsOnStartup.Visible = this.dataSource.Security.IsPromptRefreshAllVaultsOnStartupSupported;

            // The lambda matches the stored OfflineMode, and that is how the saved mode is chosen
            // in the combo.
            EnumHelper.PopulateLocalized<OfflineMode>(this.cbOfflineMode, value => (value == settings.OfflineMode), OfflineMode.Undefined);

            // Values are loaded even into hidden check buttons, and Save writes them back
            // unchanged, so hiding an option does not reset it.
            this.sbExpiration.Value = settings.OfflineModeExpiration;
            this.chkPromptRefreshAllVaultsOnStartup.Active = settings.PromptRefreshAllVaultsOnStartup;
            // Only PromptForOfflinePassword.Yes shows as checked; any other stored value shows
            // unchecked and is saved back as No.
            this.chkPromptForCredentialsBeforeGoingOffline.Active = settings.PromptForOfflinePassword == PromptForOfflinePassword.Yes;
            this.chkPromptForTwoFactorBeforeGoingOffline.Active = settings.PromptForTwoFactorBeforeGoingOffline;
        }
        
        /// <summary>
        /// Save the settings.
        /// </summary>
        /// <returns>Returns true if settings are saved; otherwise false.</returns>
        public bool Save() {
            var dataSourceSettings = this.dataSource.GetDataSourceSettings().Clone();


            TreeIter iter;

            // With no active combo entry, Save returns false before assigning any field or calling
            // the save.
            if (!this.cbOfflineMode.GetActiveIter(out iter)) {
                return false;
            }

            dataSourceSettings.OfflineMode = (OfflineMode)this.storeOfflineMode.GetValue(iter, COMBO_BOX_VALUE);

            // ValueAsInt gives the spin button's value as an integer.
            dataSourceSettings.OfflineModeExpiration = this.sbExpiration.ValueAsInt;
            dataSourceSettings.PromptRefreshAllVaultsOnStartup = this.chkPromptRefreshAllVaultsOnStartup.Active;

            dataSourceSettings.PromptForOfflinePassword = this.chkPromptForCredentialsBeforeGoingOffline.Active ? PromptForOfflinePassword.Yes : PromptForOfflinePassword.No;
            dataSourceSettings.PromptForTwoFactorBeforeGoingOffline = this.chkPromptForTwoFactorBeforeGoingOffline.Active;

            DataSourceManager.SaveDataSourceSettings(this.dataSource, dataSourceSettings);

            return true;
        }

        /// <summary>
        /// On offline mode change, Event handler.
        /// </summary>
        private void OnOfflineModeChange(object sender, EventArgs args) {
            TreeIter iter;

            // With no active entry, the expiration box keeps its current visibility.
            if (!this.cbOfflineMode.GetActiveIter(out iter)) {
                return;
            }

            // For example, selecting NoExpiration hides the expiration box, and any other mode
            // shows it.
            this.boxExpiration.Visible = (OfflineMode)this.storeOfflineMode.GetValue(iter, COMBO_BOX_VALUE) != OfflineMode.NoExpiration;
        }
    }
}
