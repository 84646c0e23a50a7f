/*
 * Builds the GTK editor for an RDMS connection data source and embeds a PrivateVaultDataSourceView
 * as a notebook tab. The constructor fills the widgets from the data source, and toggle and combo
 * handlers keep related fields enabled or visible. Save validates and then writes every widget
 * value into the data source. SaveTemp does the same into a fresh clone, which OnTestConnection
 * uses for a test login. Both clear the offline cache when the host or user name changes while
 * caching is in use.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using Client.Helpers;
using Client.Windows;

namespace Client.Views.DataSources
{
    public class RDMSConnectionView : BaseDataSourceView
    {
        /// <summary>
        /// Column holding the enum value in every combo store read here.
        /// </summary>
        private const int STORE_OBJECT_COLUMN = 1;

        [Builder.ObjectAttribute] private readonly Entry txtName;
        [Builder.ObjectAttribute] private readonly Entry txtPassword;
        [Builder.ObjectAttribute] private readonly ComboBox cbHost;
        [Builder.ObjectAttribute] private readonly ComboBox cbUsername;
        [Builder.ObjectAttribute] private readonly CheckButton ckbOffice365;
        [Builder.ObjectAttribute] private readonly CheckButton ckbUsername;
        [Builder.ObjectAttribute] private readonly CheckButton ckbPassword;
        [Builder.ObjectAttribute] private readonly CheckButton ckbAutoOffline;
        [Builder.ObjectAttribute] private readonly CheckButton ckbPromptOfflineMode;
        [Builder.ObjectAttribute] private readonly ComboBox cbAzureInteractiveMode;
        [Builder.ObjectAttribute] private readonly ComboBox cbCachingMode;
        [Builder.ObjectAttribute] private readonly ComboBox cbPingOnlineMethod;
        [Builder.ObjectAttribute] private readonly ComboBox cbRemoteToolsAccessMode;
        [Builder.ObjectAttribute] private readonly ListStore storeAzureInteractiveMode;
        [Builder.ObjectAttribute] private readonly ListStore cachingModeStore;
        [Builder.ObjectAttribute] private readonly ListStore pingOnlineMethodStore;
        [Builder.ObjectAttribute] private readonly ListStore hostStore;
        [Builder.ObjectAttribute] private readonly ListStore remoteToolsAccessModeStore;
        [Builder.ObjectAttribute] private readonly ListStore usernameStore;
        [Builder.ObjectAttribute] private readonly Notebook notebook;

        private readonly PrivateVaultDataSourceView privateVaultView;
        private readonly RDMSConnectionDataSource dataSource;
        /// <summary>
        /// Replaced by a new clone on each SaveTemp call and read by OnTestConnection.
        /// </summary>
        private RDMSConnectionDataSource dataSourceTemp;

        public RDMSConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : this(dataSource, isReadOnly, BuilderHelper.CreateBuilder("Views.DataSources.RDMSConnectionView")) {}

        private RDMSConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly, Builder builder) : base(builder.GetObject("MainView").Handle)
        {
            builder.Autoconnect(this);

            // With any other data source type the cast gives null, and the constructor stops
            // before the vault page is added or any widget is filled.
            this.dataSource = dataSource as RDMSConnectionDataSource;
            if (this.dataSource == null) {
                return;
            }

            privateVaultView = new PrivateVaultDataSourceView(this.dataSource);
            // The vault editor becomes the second tab, at index 1, and is given the same data
            // source for its initial values.
            notebook.InsertPage(privateVaultView, new Label {Text = "[Private Vault]", Name = "gbPrivateVault"}, 1);
            BuilderHelper.Translate(this);

            if (isReadOnly) {
                BuilderHelper.SetReadOnly(this);
            }

            // An empty or whitespace server is replaced with the default name on the data source
            // object itself, before the host entry is filled.
            if (string.IsNullOrWhiteSpace(this.dataSource.Server)) {
                this.dataSource.Server = RDMSConnectionDataSource.DefaultServerName;
            }

            txtName.Text = this.dataSource.Name;
            txtPassword.Text = this.dataSource.Password;
            cbHost.Entry.Text = this.dataSource.Server;
            cbUsername.Entry.Text = this.dataSource.UserName;
            ckbOffice365.Active = this.dataSource.UseAzureADAuthentication;
            ckbUsername.Active = this.dataSource.PromptForUserName;
            ckbPassword.Active = this.dataSource.PromptForPassword;
            ckbPromptOfflineMode.Active = this.dataSource.PromptForOfflineMode;
            ckbAutoOffline.Active = this.dataSource.AutoGoOffline;

            // Each name is added as a suggestion in the user name combo.
            foreach (string username in AvailableUserNames) {
                usernameStore.AppendValues(username);
            }

            // Each call selects the row whose enum value equals the value stored on the data
            // source.
            EnumHelper.PopulateLocalized(cbCachingMode,
                value => value == this.dataSource.SessionCachingType,
                new[] {SessionCachingType.Default}
            );
            EnumHelper.PopulateLocalized(cbPingOnlineMethod,
                value => value == this.dataSource.PingOnlineMethod,
                new[] {PingOnlineMethod.DoNotPingRDMS, PingOnlineMethod.PingUsingRDMSServiceParameters}
            );
            EnumHelper.PopulateLocalized(cbRemoteToolsAccessMode,
                value => value == this.dataSource.RemoteCommandMode,
                new[] {RemoteCommandMode.OnlyDesktopManager, RemoteCommandMode.DesktopManagerAndDataSource}
            );
            EnumHelper.PopulateLocalized(cbAzureInteractiveMode,
                value => value == this.dataSource.AzureInteractiveMode,
                new[] {AzureInteractiveMode.ApplicationSetting}
            );
        }

        /// <summary>
        /// A new one-element array is built on each read.
        /// </summary>
        private string[] AvailableUserNames
        {
            get {
                return new[] {
                    "%username%"
                };
            }
        }

        /// <summary>
        /// Returns the active combo value, or the stored caching type when no row is active.
        /// </summary>
        private SessionCachingType CurrentCachingMode {
            get {
                if (cbCachingMode.GetActiveIter(out var iter)) {
                    return (SessionCachingType) cachingModeStore.GetValue(iter, STORE_OBJECT_COLUMN);
                }
                return dataSource.SessionCachingType;
            }
        }

        /// <summary>
        /// Same pattern as CurrentCachingMode, applied to the ping method combo and its store.
        /// </summary>
        private PingOnlineMethod CurrentPingMethod {
            get {
                if (cbPingOnlineMethod.GetActiveIter(out var iter)) {
                    return (PingOnlineMethod) pingOnlineMethodStore.GetValue(iter, STORE_OBJECT_COLUMN);
                }
                return dataSource.PingOnlineMethod;
            }
        }

        /// <summary>
        /// Validation comes first, so nothing is written when the name or URL is invalid. The dirty
        /// check must run before Server and UserName are overwritten, because it compares the
        /// entries with the stored values. Run after them, it would always return false.
        /// </summary>
        public override bool Save()
        {
            if (!ValidateDataSource()) {
                return false;
            }

            // DoNotCache maps to DoNotUseOfflineMode, and every other caching type maps to
            // OfflineCache.
            dataSource.OfflineMode = CurrentCachingMode == SessionCachingType.DoNotCache ? OfflineMode.DoNotUseOfflineMode : OfflineMode.OfflineCache;

            if (IsOfflineCacheDirty()) {
                OfflineManager.ClearCache(dataSource);
            }

            dataSource.Name = txtName.Text;
            dataSource.Password = txtPassword.Text;
            dataSource.Server = cbHost.Entry.Text;
            dataSource.UserName = cbUsername.Entry.Text;
            dataSource.UseAzureADAuthentication = ckbOffice365.Active;
            dataSource.PromptForUserName = ckbUsername.Active;
            dataSource.PromptForPassword = ckbPassword.Active;
            dataSource.PromptForOfflineMode = ckbPromptOfflineMode.Active;
            dataSource.AutoGoOffline = ckbAutoOffline.Active;

            // Each enum combo needs an active row, or Save returns false.
            if (!cbCachingMode.GetActiveIter(out var cachingIter)) {
                return false;
            }

            dataSource.SessionCachingType = (SessionCachingType) cachingModeStore.GetValue(cachingIter, STORE_OBJECT_COLUMN);

            if (!cbPingOnlineMethod.GetActiveIter(out var pingIter)) {
                return false;
            }

            dataSource.PingOnlineMethod = (PingOnlineMethod) pingOnlineMethodStore.GetValue(pingIter, STORE_OBJECT_COLUMN);

            if (!cbRemoteToolsAccessMode.GetActiveIter(out var remoteIter)) {
                return false;
            }

            dataSource.RemoteCommandMode = (RemoteCommandMode) remoteToolsAccessModeStore.GetValue(remoteIter, STORE_OBJECT_COLUMN);

            if (!cbAzureInteractiveMode.GetActiveIter(out var azureIter)) {
                return false;
            }

            dataSource.AzureInteractiveMode = (AzureInteractiveMode) storeAzureInteractiveMode.GetValue(azureIter, STORE_OBJECT_COLUMN);

            // A prompted password is never kept, even though the entry text was copied just above.
            if (dataSource.PromptForPassword) {
                dataSource.Password = string.Empty;
            }

            // Vault settings are written last, and a missing vault type fails the whole save.
            if (!privateVaultView.SaveDataSource(dataSource)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills a clone of the data source the same way Save fills the original, so a test
        /// connection uses the current widget values.
        /// </summary>
        private bool SaveTemp()
        {
            dataSourceTemp = dataSource.Clone() as RDMSConnectionDataSource;

            if (!ValidateDataSource()) {
                return false;
            }

            dataSourceTemp.OfflineMode = CurrentCachingMode == SessionCachingType.DoNotCache ? OfflineMode.DoNotUseOfflineMode : OfflineMode.OfflineCache;

            // The dirty check compares the entries with the stored data source, not with the
            // clone.
            if (IsOfflineCacheDirty()) {
                OfflineManager.ClearCache(dataSource);
            }

            dataSourceTemp.Name = txtName.Text;
            dataSourceTemp.Password = txtPassword.Text;
            dataSourceTemp.Server = cbHost.Entry.Text;
            dataSourceTemp.UserName = cbUsername.Entry.Text;
            dataSourceTemp.UseAzureADAuthentication = ckbOffice365.Active;
            dataSourceTemp.PromptForUserName = ckbUsername.Active;
            dataSourceTemp.PromptForPassword = ckbPassword.Active;
            dataSourceTemp.PromptForOfflineMode = ckbPromptOfflineMode.Active;
            dataSourceTemp.AutoGoOffline = ckbAutoOffline.Active;

            if (!cbCachingMode.GetActiveIter(out var cachingIter)) {
                return false;
            }

            dataSourceTemp.SessionCachingType = (SessionCachingType)cachingModeStore.GetValue(cachingIter, STORE_OBJECT_COLUMN);

            if (!cbPingOnlineMethod.GetActiveIter(out var pingIter)) {
                return false;
            }

            dataSourceTemp.PingOnlineMethod = (PingOnlineMethod)pingOnlineMethodStore.GetValue(pingIter, STORE_OBJECT_COLUMN);

            if (!cbRemoteToolsAccessMode.GetActiveIter(out var remoteIter)) {
                return false;
            }

            dataSourceTemp.RemoteCommandMode = (RemoteCommandMode)remoteToolsAccessModeStore.GetValue(remoteIter, STORE_OBJECT_COLUMN);

            if (!cbAzureInteractiveMode.GetActiveIter(out var azureIter)) {
                return false;
            }

            dataSourceTemp.AzureInteractiveMode = (AzureInteractiveMode)storeAzureInteractiveMode.GetValue(azureIter, STORE_OBJECT_COLUMN);

            if (dataSourceTemp.PromptForPassword) {
                dataSourceTemp.Password = string.Empty;
            }

            if (!privateVaultView.SaveDataSource(dataSourceTemp)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With Office 365 on and the user name prompt off, the user name combo stays enabled, the
        /// user name and password checkboxes and the password entry are disabled, and the Azure
        /// mode combo appears.
        /// </summary>
        private void OnGeneralTabCheckButtonToggle(object sender, EventArgs args)
        {
            cbUsername.Sensitive = !ckbUsername.Active;
            ckbUsername.Sensitive = !ckbOffice365.Active;
            cbAzureInteractiveMode.Visible = ckbOffice365.Active;
            txtPassword.Sensitive = !ckbOffice365.Active && !ckbUsername.Active && !ckbPassword.Active;
            ckbPassword.Sensitive = !ckbOffice365.Active && !ckbUsername.Active;
        }

        private void OnHostBrowse(object sender, EventArgs args)
        {
            // The host text is passed to the browser as typed, with no validation.
            WebBrowserService.OpenBrowser(cbHost.Entry.Text);
        }

        private void OnCachingModeChange(object sender, EventArgs args)
        {
            // The offline prompt is enabled only for CacheOnConnection.
            ckbPromptOfflineMode.Sensitive = CurrentCachingMode == SessionCachingType.CacheOnConnection;
        }

        /// <summary>
        /// The test runs only on a clone that SaveTemp filled whole.
        /// </summary>
        private void OnTestConnection(object sender, EventArgs args)
        {
            // Only the clone is marked with TestLoginMode. TouchProxy then runs, and LoggedOn
            // decides which message is shown. An RDMSLoginException shows nothing here, while any
            // other exception shows its message.
            if (SaveTemp()) {
                try {
                    dataSourceTemp.TestLoginMode = true;
                    dataSourceTemp.Client.TouchProxy();
                    if (dataSourceTemp.LoggedOn) { UIManager.ShowMessage(MsgResources.ConnectionSuccessful); } else { UIManager.ShowErrorMessage(MsgResources.ConnectionFailed);}
                }
                catch (RDMSLoginException) { }
                catch (Exception ex) { UIManager.ShowErrorMessage(ex.Message); }
            }
        }

        /// <summary>
        /// Returns false when both the stored caching type and the stored offline mode say no
        /// caching is used. Otherwise it returns true when the host or user name entry differs from
        /// the stored value. For example, if the stored server is "a" and the entry reads "b" while
        /// caching is on, it returns true.
        /// </summary>
        private bool IsOfflineCacheDirty()
        {
            if (dataSource.SessionCachingType == SessionCachingType.DoNotCache && dataSource.OfflineMode == OfflineMode.DoNotUseOfflineMode)
            {
                return false;
            }

            return cbHost.Entry.Text != dataSource.Server || cbUsername.Entry.Text != dataSource.UserName;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one message is shown. A
        /// whitespace-only name or URL counts as empty.
        /// </summary>
        private bool ValidateDataSource()
        {
            if (string.IsNullOrWhiteSpace(txtName.Text)) {
                UIManager.ShowValidationMessage(MsgResources.TheDataSourceNameIsRequired);
                return false;
            }

            if (string.IsNullOrWhiteSpace(cbHost.Entry.Text)) {
                UIManager.ShowValidationMessage(MsgResources.TheServerUrlIsRequired);
                return false;
            }

            if (!ValidationHelper.IsValidWebUrl(cbHost.Entry.Text)) {
                UIManager.ShowValidationMessage(MsgResources.TheServerUrlIsInvalid);
                return false;
            }
            return true;
        }
    }
}
