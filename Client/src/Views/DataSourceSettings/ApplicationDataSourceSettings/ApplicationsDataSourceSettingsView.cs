/*
 * Edits one data source's application-level settings: lock triggers and the idle timeout, password
 * and template policies, the forced welcome page and the per-platform chkRDM* access flags. The
 * constructor binds the widgets from a builder definition, translates them, copies the stored
 * settings into them with LoadSettings and then derives which widgets are enabled or shown with
 * SetControlStates. OnToggle re-runs SetControlStates so dependent widgets follow the check
 * buttons. Save writes every widget back into a clone of the current settings and hands that clone
 * to DataSourceManager.SaveDataSourceSettings, so settings this page never touches keep their
 * stored values.
 */
namespace Client.Views.DataSourceSettings.ApplicationDataSourceSettings {
    
    
    /// <summary>
    /// Represents the ApplicationsDataSourceSettingsView class.
    /// </summary>
    public class ApplicationsDataSourceSettingsView : Gtk.Frame, Client.Interfaces.ISettingPage {

        /// <summary>
        /// Shown only while chkOnIdle is active, together with sbLockOnIdleTimeOut.
        /// </summary>
        [Gtk.Builder.Object]
        private readonly Gtk.Label lblMinutes;
        [Gtk.Builder.Object]
        private readonly Gtk.Entry txtUseWebOrHtmlWelcomePage;
        [Gtk.Builder.Object]
        private readonly Gtk.Button butNavigate;
        /// <summary>
        /// Its value is saved as AutoLockTimeOut only while chkOnIdle is active; otherwise 0 is
        /// saved, whatever the spin button shows.
        /// </summary>
        [Gtk.Builder.Object]
        private readonly Gtk.SpinButton sbLockOnIdleTimeOut;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkRDMWindows;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkRDMAndroid;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkRDMLinux;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkRDMMac;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkRDMiOS;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkAllowLocalSpecificSettings;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkDisableQuickConnect;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkAllowLocalTemplates;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkDisableRdmAgentAndJump;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkDisableDragAndDrop;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkDisableDefaultTemplatesEditing;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkDisableStackTrace;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkAllowLocalPasswordTemplate;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkDisableDataSourcePassword;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkDisableLocalPassword;
        /// <summary>
        /// Controls whether txtUseWebOrHtmlWelcomePage and butNavigate are enabled, and whether the
        /// entry's text is saved at all.
        /// </summary>
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkUseWebOrHtmlWelcomePage;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkForceApplicationPasswordWindows;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkForceApplicationPasswordGoogle;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkOnMinimize;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkOnWindowsLock;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkOnGoOffline;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkOnIdle;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkOnStandby;
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkGoOfflineIfAvailable;
        /// <summary>
        /// Enabled only while at least one of idle, minimize, standby or Windows-lock is checked
        /// and chkGoOfflineIfAvailable is not; Save applies the same rule to the stored value.
        /// </summary>
        [Gtk.Builder.Object]
        private readonly Gtk.CheckButton chkAutomaticallyReconnectOnActivity;

        /// <summary>
        /// The data source whose settings are read at construction and written by Save.
        /// </summary>
        private Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource;

        /// <summary>
        /// Initializes a new instance of the ApplicationsDataSourceSettingsView class.
        /// </summary>
        public ApplicationsDataSourceSettingsView(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource) : 
                this(dataSource, Client.Helpers.BuilderHelper.CreateBuilder("Views.DataSourceSettings.ApplicationDataSourceSettings.ApplicationsDataSource" +
                        "SettingsView")) {
        }

        /// <summary>
        /// Prevents a default instance of the ApplicationsDataSourceSettingsView class from being created.
        /// </summary>
        private ApplicationsDataSourceSettingsView(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource, Gtk.Builder builder) : 
                base(builder.GetObject("MainWidget").Handle) {
            // Fills the Gtk.Builder.Object fields from the builder definition and binds its signal
            // handlers to this object's methods; every later step dereferences those fields, so it
            // must run first.
            builder.Autoconnect(this);
            Client.Helpers.BuilderHelper.Translate(this);
            this.dataSource = dataSource;
            // Loading must come before SetControlStates, because the enabled and visible states
            // are computed from the check buttons' loaded values.
            this.LoadSettings();
            this.SetControlStates();
        }

        /// <summary>
        /// Save the settings.
        /// </summary>
        /// <returns>Returns true if settings are saved; otherwise false.</returns>
        public bool Save() {
            // Save edits the object returned by Clone rather than the one GetDataSourceSettings
            // returns, and every field not assigned below keeps its stored value.
            Daldevel.RemoteDesktopManager.Business.DataSourceSettings loc_setting = this.dataSource.GetDataSourceSettings().Clone();
            // The cast truncates the spin button's double value, so 15.0 saves as 15; with
            // chkOnIdle unchecked, 0 is saved even if the spin button shows 15.
            loc_setting.AutoLockTimeOut = this.chkOnIdle.Active ? ((int)(this.sbLockOnIdleTimeOut.Value)) : 0;
            // Each DefaultBoolean setting is written as either True or False, depending on its
            // check button.
            loc_setting.AutoLockOnIdle = this.chkOnIdle.Active ? Daldevel.RemoteDesktopManager.DefaultBoolean.True : Daldevel.RemoteDesktopManager.DefaultBoolean.False;
            loc_setting.AutoLockOnMinimize = this.chkOnMinimize.Active ? Daldevel.RemoteDesktopManager.DefaultBoolean.True : Daldevel.RemoteDesktopManager.DefaultBoolean.False;
            loc_setting.AutoLockOnWindowsLock = this.chkOnWindowsLock.Active ? Daldevel.RemoteDesktopManager.DefaultBoolean.True : Daldevel.RemoteDesktopManager.DefaultBoolean.False;
            loc_setting.AutoLockOnStandby = this.chkOnStandby.Active ? Daldevel.RemoteDesktopManager.DefaultBoolean.True : Daldevel.RemoteDesktopManager.DefaultBoolean.False;
            loc_setting.AutoLockOnGoOffline = this.chkOnGoOffline.Active ? Daldevel.RemoteDesktopManager.DefaultBoolean.True : Daldevel.RemoteDesktopManager.DefaultBoolean.False;
            loc_setting.AutoLockGoOfflineIfAvailable = this.chkGoOfflineIfAvailable.Active ? Daldevel.RemoteDesktopManager.DefaultBoolean.True : Daldevel.RemoteDesktopManager.DefaultBoolean.False;
            // True only when the box is checked, at least one of idle, minimize, standby or
            // Windows-lock is checked, and go-offline-if-available is not. For example, reconnect,
            // minimize and go-offline-if-available all checked saves False. chkOnGoOffline plays
            // no part in this rule.
            loc_setting.AutoLockAutomaticallyReconnectOnActivity = (this.chkAutomaticallyReconnectOnActivity.Active && ((this.chkOnIdle.Active || this.chkOnMinimize.Active || this.chkOnStandby.Active || this.chkOnWindowsLock.Active) && !this.chkGoOfflineIfAvailable.Active)) ? Daldevel.RemoteDesktopManager.DefaultBoolean.True : Daldevel.RemoteDesktopManager.DefaultBoolean.False;
            loc_setting.ForceApplicationPasswordWindows = this.chkForceApplicationPasswordWindows.Active;
            loc_setting.ForceApplicationGoogleAuthentification = this.chkForceApplicationPasswordGoogle.Active;
            loc_setting.DisableStackTrace = this.chkDisableStackTrace.Active;
            loc_setting.DisableLocalPassword = this.chkDisableLocalPassword.Active;
            loc_setting.DisableDataSourcePassword = this.chkDisableDataSourcePassword.Active;
            loc_setting.DisableQuickConnect = this.chkDisableQuickConnect.Active;
            loc_setting.AllowLocalTemplates = this.chkAllowLocalTemplates.Active;
            loc_setting.DisableDefaultTemplatesEditing = this.chkDisableDefaultTemplatesEditing.Active;
            loc_setting.DisableDragAndDrop = this.chkDisableDragAndDrop.Active;
            loc_setting.AllowLocalSpecificSettings = this.chkAllowLocalSpecificSettings.Active;
            loc_setting.ForceDefaultHtmlWelcomePage = this.chkUseWebOrHtmlWelcomePage.Active;
            loc_setting.DisableRdmAgentAndJump = this.chkDisableRdmAgentAndJump.Active;
            loc_setting.AllowAccessWindowsRDM = this.chkRDMWindows.Active;
            loc_setting.AllowAccessMacRDM = this.chkRDMMac.Active;
            loc_setting.AllowAccessAndroidRDM = this.chkRDMAndroid.Active;
            loc_setting.AllowAccessIOSRDM = this.chkRDMiOS.Active;
            loc_setting.AllowAccessLinuxRDM = this.chkRDMLinux.Active;
            // The welcome page text is kept only when the page is forced; otherwise an empty
            // string is stored, dropping any text left in the entry.
            loc_setting.DefaultHtmlWelcomePage = this.chkUseWebOrHtmlWelcomePage.Active ? this.txtUseWebOrHtmlWelcomePage.Text : string.Empty;
            loc_setting.AllowLocalPasswordTemplates = this.chkAllowLocalPasswordTemplate.Active;
            // Returns true once this call returns; any exception it raises reaches the caller.
            Daldevel.RemoteDesktopManager.Managers.DataSourceManager.SaveDataSourceSettings(this.dataSource, loc_setting);
            return true;
        }
        
        /// <summary>
        /// Load the settings.
        /// </summary>
        private void LoadSettings() {
            // Reads the stored settings directly, with no clone, because this method only copies
            // values into widgets.
            Daldevel.RemoteDesktopManager.Business.DataSourceSettings loc_setting = this.dataSource.GetDataSourceSettings();
            this.chkDisableLocalPassword.Active = loc_setting.DisableLocalPassword;
            this.chkDisableDataSourcePassword.Active = loc_setting.DisableDataSourcePassword;
            this.chkDisableQuickConnect.Active = loc_setting.DisableQuickConnect;
            this.chkAllowLocalTemplates.Active = loc_setting.AllowLocalTemplates;
            this.chkDisableDragAndDrop.Active = loc_setting.DisableDragAndDrop;
            this.chkDisableDefaultTemplatesEditing.Active = loc_setting.DisableDefaultTemplatesEditing;
            this.chkAllowLocalSpecificSettings.Active = loc_setting.AllowLocalSpecificSettings;
            this.chkForceApplicationPasswordWindows.Active = loc_setting.ForceApplicationPasswordWindows;
            this.chkForceApplicationPasswordGoogle.Active = loc_setting.ForceApplicationGoogleAuthentification;
            // Each DefaultBoolean setting shows as checked only when it equals True; any other
            // value shows as unchecked.
            this.chkOnMinimize.Active = loc_setting.AutoLockOnMinimize == Daldevel.RemoteDesktopManager.DefaultBoolean.True;
            // GTK clamps the value to the spin button's adjustment range, so a stored timeout
            // outside that range is shown clamped, and Save then writes the clamped value.
            this.sbLockOnIdleTimeOut.Value = loc_setting.AutoLockTimeOut;
            this.chkOnIdle.Active = loc_setting.AutoLockOnIdle == Daldevel.RemoteDesktopManager.DefaultBoolean.True;
            this.chkOnWindowsLock.Active = loc_setting.AutoLockOnWindowsLock == Daldevel.RemoteDesktopManager.DefaultBoolean.True;
            this.chkOnStandby.Active = loc_setting.AutoLockOnStandby == Daldevel.RemoteDesktopManager.DefaultBoolean.True;
            this.chkOnGoOffline.Active = loc_setting.AutoLockOnGoOffline == Daldevel.RemoteDesktopManager.DefaultBoolean.True;
            this.chkGoOfflineIfAvailable.Active = loc_setting.AutoLockGoOfflineIfAvailable == Daldevel.RemoteDesktopManager.DefaultBoolean.True;
            this.chkAutomaticallyReconnectOnActivity.Active = loc_setting.AutoLockAutomaticallyReconnectOnActivity == Daldevel.RemoteDesktopManager.DefaultBoolean.True;
            this.chkDisableStackTrace.Active = loc_setting.DisableStackTrace;
            // The text is loaded even when the page is not forced, so it stays visible in the
            // disabled entry; Save still stores an empty string in that case.
            this.txtUseWebOrHtmlWelcomePage.Text = loc_setting.DefaultHtmlWelcomePage;
            this.chkUseWebOrHtmlWelcomePage.Active = loc_setting.ForceDefaultHtmlWelcomePage;
            this.chkDisableRdmAgentAndJump.Active = loc_setting.DisableRdmAgentAndJump;
            this.chkRDMWindows.Active = loc_setting.AllowAccessWindowsRDM;
            this.chkRDMMac.Active = loc_setting.AllowAccessMacRDM;
            this.chkRDMAndroid.Active = loc_setting.AllowAccessAndroidRDM;
            this.chkRDMiOS.Active = loc_setting.AllowAccessIOSRDM;
            this.chkRDMLinux.Active = loc_setting.AllowAccessLinuxRDM;
            this.chkAllowLocalPasswordTemplate.Active = loc_setting.AllowLocalPasswordTemplates;
        }

        /// <summary>
        /// Update the controls state.
        /// </summary>
        private void SetControlStates() {
            // These two check buttons are always enabled, whatever else is loaded.
            this.chkDisableRdmAgentAndJump.Sensitive = true;
            this.chkDisableQuickConnect.Sensitive = true;
            // Visibility depends on ConnectionManager.DataSource, not on this.dataSource, so the
            // current connection's data source decides it.
            this.chkDisableDefaultTemplatesEditing.Visible = Daldevel.RemoteDesktopManager.Managers.ConnectionManager.DataSource.SupportDisablingDefaultTemplateEditing;
            this.txtUseWebOrHtmlWelcomePage.Sensitive = this.chkUseWebOrHtmlWelcomePage.Active;
            this.butNavigate.Sensitive = this.chkUseWebOrHtmlWelcomePage.Active;
            // The minutes label and the timeout spin button are only relevant to the idle trigger,
            // so both follow chkOnIdle.
            this.lblMinutes.Visible = this.chkOnIdle.Active;
            this.sbLockOnIdleTimeOut.Visible = this.chkOnIdle.Active;
            this.sbLockOnIdleTimeOut.Sensitive = this.chkOnIdle.Active;
            // chkRDMWindows is disabled whenever ApplicationManager.IsRemoteDesktopManager is
            // true, but it keeps its loaded value, and Save writes that value back.
            this.chkRDMWindows.Sensitive = !Daldevel.RemoteDesktopManager.Managers.ApplicationManager.IsRemoteDesktopManager;
            // Same condition Save uses for AutoLockAutomaticallyReconnectOnActivity; keep the two
            // in step when changing either.
            this.chkAutomaticallyReconnectOnActivity.Sensitive = (this.chkOnIdle.Active || this.chkOnMinimize.Active || this.chkOnStandby.Active || this.chkOnWindowsLock.Active) && !this.chkGoOfflineIfAvailable.Active;
        }

        /// <summary>
        /// On check button toggle, Event Handle
        /// </summary>
        private void OnToggle(object sender, System.EventArgs args) {
            // Every toggle recomputes all dependent states, not only those that depend on the
            // button that changed.
            this.SetControlStates();
        }

        /// <summary>
        /// On navigate button click, Event Handle
        /// </summary>
        private void OnNavigate(object sender, System.EventArgs args) {
            // The entry text is passed to the browser service exactly as typed, with no check.
            Daldevel.RemoteDesktopManager.Kernel.WebBrowserService.OpenBrowser(this.txtUseWebOrHtmlWelcomePage.Text);
        }
    }
}
