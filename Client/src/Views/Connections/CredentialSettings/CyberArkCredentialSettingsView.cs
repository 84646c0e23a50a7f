/*
 * Provides a GTK settings page for editing a credential-resolver connection that looks up accounts
 * in a remote vault, and writes the form back into the connection's Credentials object. The
 * constructor fills every combo box and entry from the stored credentials, picks the credential
 * mode from which fields are set, and disables the page without a site-or-better license. Save
 * runs CanSave first and then copies the widget state back, clearing fields that belong to the
 * unused credential mode. OnBrowseAccounts builds a username and password from one of three
 * sources, logs in to list safes, and lets the user pick an account. The selected account's ID is
 * kept in selectedAccountID until Save. The remaining handlers only toggle the sensitivity or
 * visibility of dependent widgets.
 */
using System;
using System.Linq;
using Gdk;
using Gtk;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Interfaces;
using Client.Helpers;
using Client.Views.Controls;
using Client.Windows.Select;

namespace Client.Views.Connections.CredentialSettings
{
    /// <summary>
    /// Associates this view with the resolver connection type descriptor named in the attribute.
    /// </summary>
    [EditorForTypeDescriptorAttribute(
        typeof(Daldevel.RemoteDesktopManager.Business.CyberArkCredentialResolverConnectionTypeDescriptor))]
    public class CyberArkCredentialSettingsView : Box, ISettingPage
    {
        /// <summary>
        /// Every ListStore here uses the same layout: column 0 holds the display text and column 1
        /// holds the value. The AppendValues calls below add a name and a connection, which matches
        /// this layout.
        /// </summary>
        private const int COMBOBOX_COLUMN_NAME = 0;
        /// <summary>
        /// Index of the typed value (an enum or a Connection) that the GetValue calls cast back.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;
        /// <summary>
        /// The fields marked Builder.Object are bound by builder.Autoconnect in the constructor.
        /// They are null until that call runs.
        /// </summary>
        [Builder.Object] private readonly Grid gridInvalidLicense;
        [Builder.Object] private readonly Gtk.Image imgInvalidLicense;
        [Builder.Object] private readonly Notebook notebookSettings;
        [Builder.Object] private readonly Entry txtWebServiceURL;
        [Builder.Object] private readonly Entry txtVirtualDirectory;
        [Builder.Object] private readonly ComboBox cbVersion;
        [Builder.Object] private readonly ListStore storeVersion;
        [Builder.Object] private readonly ComboBox cbAuthenticationMode;
        [Builder.Object] private readonly ListStore storeAuthenticationMode;
        [Builder.Object] private readonly ComboBox cbAuthenticationCredentialMode;
        [Builder.Object] private readonly ListStore storeAuthenticationCredentialMode;
        [Builder.Object] private readonly CheckButton chkUseMyAccount;
        [Builder.Object] private readonly Entry txtUsername;
        [Builder.Object] private readonly Entry txtPassword;
        [Builder.Object] private readonly CheckButton chkAppendRSACodeToPassword;
        [Builder.Object] private readonly ComboBox cbRSASecurID;
        [Builder.Object] private readonly ListStore storeRSASecurID;
        [Builder.Object] private readonly CheckButton chkAlwaysPromptWithList;
        [Builder.Object] private readonly ComboBox cbAuthenticationCredentials;
        [Builder.Object] private readonly ListStore storeAuthenticationCredentials;
        [Builder.Object] private readonly Entry txtAccount;
        [Builder.Object] private readonly Button butBrowseAccounts;
        [Builder.Object] private readonly SizeGroup sgAccountSettings;
        [Builder.Object] private readonly SizeGroup sgAuthenticationMode;
        [Builder.Object] private readonly SizeGroup sgCustom;
        [Builder.Object] private readonly ComboBox cbDomainSearchMethod;
        [Builder.Object] private readonly ListStore storeDomainSearchMethod;
        [Builder.Object] private readonly ComboBox cbDomainField;
        [Builder.Object] private readonly ListStore storeDomainField;
        [Builder.Object] private readonly Entry txtCustomDomainField;
        [Builder.Object] private readonly CheckButton chkAskForReason;
        [Builder.Object] private readonly CheckButton chkAskForTicketNumber;
        [Builder.Object] private readonly Entry txtTicketingSystem;

        /// <summary>
        /// The connection being edited. Save writes its Credentials in place, so changes apply to
        /// this object even before any outer save.
        /// </summary>
        private readonly Connection connection;
        /// <summary>
        /// Account ID that goes with txtAccount. It starts from the stored value, is replaced when
        /// an account is picked in the browse window, and is saved as empty when "always prompt
        /// with list" is checked.
        /// </summary>
        private string selectedAccountID;
        
        /// <summary>
        /// Loads the builder definition whose resource name is built from the namespace segments,
        /// giving "Views.Connections.CredentialSettings.CyberArkCredentialSettingsView", and hands
        /// it to the private constructor.
        /// </summary>
        public CyberArkCredentialSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder(nameof(Views) + "." + nameof(Connections) + "." + nameof(CredentialSettings) + "." + nameof(CyberArkCredentialSettingsView)))
        {

        }
        
        /// <summary>
        /// The Box wraps the native handle of the builder's "MainWidget" object, so this instance
        /// is that widget and not a new empty box.
        /// </summary>
        private CyberArkCredentialSettingsView(Connection credentialConnection, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            // Must run before any field access. It binds the Builder.Object fields and connects
            // the On... handlers.
            builder.Autoconnect(this);
            
            BuilderHelper.Translate(this);
            // Attaches a show/hide toggle, taken from the builder's "butPasswordVisibility"
            // object, to the password entry.
            new PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibility"), new Entry[] { this.txtPassword });
            
            this.imgInvalidLicense.Pixbuf = ImageResources.GetSvgLargeImage(SvgNames.Error, ImagePaletteType.AutoDetect).ToPixbuf();
            
            // Must come before the PopulateLocalized calls. Their lambdas read the field
            // connection, not the parameter, and would get null if this line came later.
            this.connection = credentialConnection;
            
            // Each PopulateLocalized call fills a combo with the localized enum values and selects
            // the one for which the predicate returns true, here the stored value.
            EnumHelper.PopulateLocalized<CyberArkDomainSearchMethod>(this.cbDomainSearchMethod, value => (value == connection.Credentials.CyberArkDomainSearchMethod), null);
            EnumHelper.PopulateLocalized<CyberArkDomainField>(this.cbDomainField, value => (value == connection.Credentials.CyberArkDomainField), null);
            
            EnumHelper.PopulateLocalized<CyberArkApiVersion>(this.cbVersion, value => (value == connection.Credentials.CyberArkApiVersion), null);
            
            EnumHelper.PopulateLocalized<CyberArkAuthenticationMode>(this.cbAuthenticationMode, value => (value == connection.Credentials.CyberArkAuthenticationMode), null);
            this.txtWebServiceURL.Text = connection.Credentials.CyberArkUrl;
            this.txtVirtualDirectory.Text = connection.Credentials.CyberArkVirtualDirectoryName;
            this.txtAccount.Text = connection.Credentials.CyberArkKeywords;
            // Only the ID is read into the field here. The account name shown to the user comes
            // from CyberArkKeywords on the line above.
            this.selectedAccountID = connection.Credentials.CyberArkAccountID;
            this.chkAppendRSACodeToPassword.Active = connection.Credentials.CyberArkAppendRSASecurIDCodeToPassword;
            this.chkAlwaysPromptWithList.Active = connection.Credentials.CyberArkAlwaysPromptWithList;
            this.chkAskForReason.Active = connection.Credentials.CyberArkAskForReason;
            this.chkAskForTicketNumber.Active = connection.Credentials.CyberArkAskForTicket;
            this.txtTicketingSystem.Text = connection.Credentials.CyberArkTicketingSystem;
            
            // Lists every AAM resolver connection as a choice. The stored choice is selected
            // later, and only in the AAM branch below.
            foreach (var cred in ConnectionManager.Connections.Where(conn => conn.ConnectionType == ConnectionType.CredentialResolver && conn.Credentials.CredentialType == CredentialResolverConnectionType.CyberArkAAM))
            {
                this.storeAuthenticationCredentials.AppendValues(cred.Name, cred);
            }
            
            // Lists the RSA SecurID resolver connections and selects the stored one by comparing
            // IDs as strings. An unknown or empty stored ID leaves the combo with nothing
            // selected.
            foreach (var cred in ConnectionManager.Connections.Where(conn => conn.ConnectionType == ConnectionType.CredentialResolver && conn.Credentials.CredentialType == CredentialResolverConnectionType.CyberArkRSASecurID))
            {
                var iter = this.storeRSASecurID.AppendValues(cred.Name, cred);
                if (cred.ID.ToString() == connection.Credentials.CyberArkRSASecurIDConnectionID)
                {
                    this.cbRSASecurID.SetActiveIter(iter);
                }
            }
            
            // Chooses the credential mode from the saved data. Username mode is used if "use my
            // account" is set or if a username or password is stored. For example, an empty
            // username and password with the flag off falls into the AAM branch.
            if (connection.Credentials.CyberArkUseMyAccountSettings || !string.IsNullOrEmpty(connection.Credentials.CyberArkUsername) || !string.IsNullOrEmpty(connection.Credentials.CyberArkPassword))
            {
                EnumHelper.PopulateLocalized<CyberArkAuthenticationCredentialMode>(this.cbAuthenticationCredentialMode, value => (value == CyberArkAuthenticationCredentialMode.UserName), null);
                this.txtUsername.Text = connection.Credentials.CyberArkUsername;
                this.txtPassword.Text = connection.Credentials.CyberArkPassword;
                // The checkbox is shown as checked only when policy also allows personal account
                // settings, which matches the rule Save applies.
                this.chkUseMyAccount.Active = connection.Credentials.CyberArkUseMyAccountSettings && !PolicyManager.Policy.DisableMyAccountSettings;                
            }
            else
            {
                EnumHelper.PopulateLocalized<CyberArkAuthenticationCredentialMode>(this.cbAuthenticationCredentialMode, value => (value == CyberArkAuthenticationCredentialMode.AAMCredentials), null);
                // Finds the stored AAM connection among the store rows. Returning true from the
                // callback stops the iteration after the first match. Rows whose value is not a
                // Connection, and rows with a different ID, return false so the loop continues.
                this.storeAuthenticationCredentials.Foreach((model, path, iter) =>
                    {
                        if (!(model.GetValue(iter, COMBOBOX_COLUMN_VALUE) is Connection con))
                            return false;

                        if (con.ID.ToString() != connection.Credentials.CyberArkAAMConnectionID)
                            return false;

                        this.cbAuthenticationCredentials.SetActiveIter(iter);
                        return true;

                    });
            }

            // When policy forbids personal account settings, the checkbox is detached from its
            // grid. Save and OnBrowseAccounts still check the policy themselves and do not rely on
            // the checkbox being gone.
            if (PolicyManager.Policy.DisableMyAccountSettings)
            {
                (this.chkUseMyAccount.Parent as Grid)?.Remove(this.chkUseMyAccount);
            }
            
            // License gating: without a site-or-better license the warning grid is shown and the
            // whole settings notebook is made insensitive. CanSave repeats this check.
            this.gridInvalidLicense.Visible = !RegistrationManager.IsSiteOrBetter(RegistrationManager.Serial);
            this.notebookSettings.Sensitive = RegistrationManager.IsSiteOrBetter(RegistrationManager.Serial);
        }
      
        /// <summary>
        /// The Connection in the selected row of the AAM combo. It is null when nothing is selected
        /// or when the row's value column is not a Connection.
        /// </summary>
        private Connection AAMConnection
        {
            get
            {
                if (!this.cbAuthenticationCredentials.GetActiveIter(out TreeIter iter))
                    return null;

                if (!(this.storeAuthenticationCredentials.GetValue(iter, COMBOBOX_COLUMN_VALUE) is Connection con))
                    return null;

                return con;
            }
        }
        
        /// <summary>
        /// Same lookup as AAMConnection, but for the RSA SecurID combo.
        /// </summary>
        private Connection RSASecurIDConnection
        {
            get
            {
                if (!this.cbRSASecurID.GetActiveIter(out TreeIter iter))
                    return null;

                if (!(this.storeRSASecurID.GetValue(iter, COMBOBOX_COLUMN_VALUE) is Connection con))
                    return null;

                return con;
            }
        }
        
        /// <summary>
        /// Returns false when validation fails or when a required combo has no selection. Otherwise
        /// it writes every field and returns true. The combo checks come after some writes, so a
        /// false return there can leave the URL and virtual directory already updated.
        /// </summary>
        public bool Save()
        {
            // Checks the flag stored before this save, not the checkbox, and runs before
            // validation. The safe name is therefore cleared even if CanSave then fails.
            if (this.connection.Credentials.CyberArkAlwaysPromptWithList)
                this.connection.Credentials.CyberArkSafeName = string.Empty;
            
            if (!CanSave())
                return false;
            
            this.connection.Credentials.CyberArkUrl = this.txtWebServiceURL.Text;
            this.connection.Credentials.CyberArkVirtualDirectoryName = this.txtVirtualDirectory.Text;

            if (!this.cbVersion.GetActiveIter(out TreeIter iterVersion))
                return false;

            var apiVersion = (CyberArkApiVersion)this.storeVersion.GetValue(iterVersion, COMBOBOX_COLUMN_VALUE);
            this.connection.Credentials.CyberArkApiVersion = apiVersion;
            
            if (!this.cbAuthenticationMode.GetActiveIter(out TreeIter iterAuthenticationMode))
                return false;

            // The chosen authentication mode is kept only for API Version2. Any other version
            // forces LDAP, whatever the combo shows.
            this.connection.Credentials.CyberArkAuthenticationMode = apiVersion == CyberArkApiVersion.Version2 ? (CyberArkAuthenticationMode)this.storeAuthenticationMode.GetValue(iterAuthenticationMode, COMBOBOX_COLUMN_VALUE) : CyberArkAuthenticationMode.LDAP;

            if (!this.cbAuthenticationCredentialMode.GetActiveIter(out var iterAuthenticationCredentialMode))
                return false;

            // Fields of the unused credential mode are blanked. AAM mode clears the username,
            // password and RSA settings, and username mode clears the AAM connection ID.
            if ((CyberArkAuthenticationCredentialMode)this.storeAuthenticationCredentialMode.GetValue(iterAuthenticationCredentialMode, COMBOBOX_COLUMN_VALUE) == CyberArkAuthenticationCredentialMode.AAMCredentials)
            {
                // Stores the selected connection's ID as a string, or empty when none is selected.
                this.connection.Credentials.CyberArkAAMConnectionID = this.AAMConnection?.ID.ToString() ?? string.Empty;
                this.connection.Credentials.CyberArkUseMyAccountSettings = false;
                this.connection.Credentials.CyberArkUsername = string.Empty;
                this.connection.Credentials.CyberArkPassword = string.Empty;
                this.connection.Credentials.CyberArkAppendRSASecurIDCodeToPassword = false;
                this.connection.Credentials.CyberArkRSASecurIDConnectionID = string.Empty;
            }
            else
            {
                this.connection.Credentials.CyberArkUseMyAccountSettings = this.chkUseMyAccount.Active && !PolicyManager.Policy.DisableMyAccountSettings;
                // A desensitized entry is saved as empty, so only fields the user could edit keep
                // their text.
                this.connection.Credentials.CyberArkUsername = this.txtUsername.Sensitive ? this.txtUsername.Text : string.Empty;
                this.connection.Credentials.CyberArkPassword = this.txtPassword.Sensitive ? this.txtPassword.Text : string.Empty;
                // Append-RSA is saved as true only when the checkbox is both sensitive and
                // checked.
                this.connection.Credentials.CyberArkAppendRSASecurIDCodeToPassword = this.chkAppendRSACodeToPassword.Sensitive && this.chkAppendRSACodeToPassword.Active;
                this.connection.Credentials.CyberArkRSASecurIDConnectionID = this.RSASecurIDConnection?.ID.ToString() ?? string.Empty;
                this.connection.Credentials.CyberArkAAMConnectionID = string.Empty;
            }
            
            // With "always prompt with list" checked, the keywords and account ID are saved empty
            // so that no fixed account is kept.
            this.connection.Credentials.CyberArkKeywords = this.chkAlwaysPromptWithList.Active ? string.Empty : this.txtAccount.Text;
            this.connection.Credentials.CyberArkAccountID = this.chkAlwaysPromptWithList.Active ? string.Empty : this.selectedAccountID;
            this.connection.Credentials.CyberArkAlwaysPromptWithList = this.chkAlwaysPromptWithList.Active;

            if (!this.cbDomainSearchMethod.GetActiveIter(out var iterDomainSearchMethod))
                return false;

            this.connection.Credentials.CyberArkDomainSearchMethod = (CyberArkDomainSearchMethod)this.storeDomainSearchMethod.GetValue(iterDomainSearchMethod, COMBOBOX_COLUMN_VALUE);

            if (!this.cbDomainField.GetActiveIter(out var iterDomainField))
                return false;

            this.connection.Credentials.CyberArkDomainField = (CyberArkDomainField)this.storeDomainField.GetValue(iterDomainField, COMBOBOX_COLUMN_VALUE);
            // The custom field text is saved as it is, even when the domain field is not Custom.
            this.connection.Credentials.CyberArkDomainCustomField = this.txtCustomDomainField.Text;

            this.connection.Credentials.CyberArkAskForReason = this.chkAskForReason.Active;
            this.connection.Credentials.CyberArkAskForTicket = this.chkAskForTicketNumber.Active;
            // The ticketing system is kept only while the ticket-number prompt is enabled.
            this.connection.Credentials.CyberArkTicketingSystem = this.chkAskForTicketNumber.Active ? this.txtTicketingSystem.Text : string.Empty;

            return true;
        }
        
        /// <summary>
        /// Validates the form in a fixed order and stops at the first failure, showing one message.
        /// The order is: license, URL, credential mode, the mode's own requirements, the account,
        /// then the custom domain field. With no credential mode selected it returns false without
        /// a message.
        /// </summary>
        private bool CanSave()
        {
            if (!RegistrationManager.IsSiteOrBetter(RegistrationManager.Serial))
            {
                UIManager.ShowWarningMessage(MsgResources.TheCyberArkIntegrationRequiresAtLeastASiteLicense);
                return false;
            }
            
            if (string.IsNullOrEmpty(this.txtWebServiceURL.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheUrlIsRequired);
                return false;
            }
            
            if (!this.cbAuthenticationCredentialMode.GetActiveIter(out var iterAuthenticationCredentialMode))
                return false;
            
            if ((CyberArkAuthenticationCredentialMode)this.storeAuthenticationCredentialMode.GetValue(iterAuthenticationCredentialMode, COMBOBOX_COLUMN_VALUE) == CyberArkAuthenticationCredentialMode.AAMCredentials)
            {
                if (this.AAMConnection == null)
                {
                    UIManager.ShowErrorMessage(MsgResources.TheAAMCredentialIsRequired);
                    return false;
                }
            }
            else if((CyberArkAuthenticationCredentialMode)this.storeAuthenticationCredentialMode.GetValue(iterAuthenticationCredentialMode, COMBOBOX_COLUMN_VALUE) == CyberArkAuthenticationCredentialMode.UserName)
            {
                // With "use my account" checked, the username, password and RSA selection on this
                // page are not required, because the login comes from the user's own settings.
                if (!this.chkUseMyAccount.Active)
                {
                    if (string.IsNullOrEmpty(this.txtUsername.Text))
                    {
                        UIManager.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
                        return false;
                    }
                    
                    if (string.IsNullOrEmpty(this.txtPassword.Text))
                    {
                        UIManager.ShowValidationMessage(MsgResources.ThePasswordIsRequired);
                        return false;
                    }
                    
                    // A SecurID connection is required only when the append option is checked.
                    if (this.chkAppendRSACodeToPassword.Active && this.RSASecurIDConnection == null)
                    {
                        UIManager.ShowValidationMessage(MsgResources.TheRSASecurIDCredentialIsRequired);
                        return false;
                    }
                }
            }
            
            // An account is required unless the user will be prompted with a list at connection
            // time.
            if (string.IsNullOrEmpty(this.txtAccount.Text) && !this.chkAlwaysPromptWithList.Active)
            {
                UIManager.ShowValidationMessage(MsgResources.AccountIsRequired);
                return false;
            }
            
            // Fails only when all three conditions hold: the custom field is empty, the search
            // method is QueryByField, and the domain field is Custom. A missing selection in
            // either combo makes the check pass.
            if (string.IsNullOrEmpty(this.txtCustomDomainField.Text) 
                && this.cbDomainSearchMethod.GetActiveIter(out var iterDomainSearchMethod) && (CyberArkDomainSearchMethod)this.storeDomainSearchMethod.GetValue(iterDomainSearchMethod, COMBOBOX_COLUMN_VALUE) == CyberArkDomainSearchMethod.QueryByField
                && this.cbDomainField.GetActiveIter(out var iterDomainField) && (CyberArkDomainField)this.storeDomainField.GetValue(iterDomainField, COMBOBOX_COLUMN_VALUE) == CyberArkDomainField.Custom)
            {
                UIManager.ShowValidationMessage(MsgResources.YouMustEnterACustomDomainField);
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Gets a username and password from the chosen source: the AAM resolver connection, the
        /// user's own account settings, or the entries on this page. An RSA resolver's password can
        /// be appended in the last two cases. It then logs in, fetches safes and opens the account
        /// picker. Any failure or cancel returns early and leaves txtAccount and selectedAccountID
        /// unchanged.
        /// </summary>
        private void OnBrowseAccounts(object sender, EventArgs args)
        {
            string username;
            string password;
            
            if (!this.cbAuthenticationCredentialMode.GetActiveIter(out var iterAuthenticationCredentialMode))
                return;

            if ((CyberArkAuthenticationCredentialMode)this.storeAuthenticationCredentialMode.GetValue(iterAuthenticationCredentialMode, COMBOBOX_COLUMN_VALUE) == CyberArkAuthenticationCredentialMode.AAMCredentials)
            {
                Connection aam = this.AAMConnection;
            
                if (aam == null)
                {
                    UIManager.ShowErrorMessage(MsgResources.TheAAMCredentialIsRequired);
                    return;
                }
            
                // The resolver runs the AAM connection to produce the credentials. A false result
                // or an exception ends the browse.
                CredentialResolver resolver = CredentialTypeManager.GetResolver(aam.Credentials);
            
                if (resolver == null)
                {
                    LogManager.LogDebug("AAM CredentialResolver was null.", DebugLevel.Error);
                    return;
                }

                try
                {
                    if (!resolver.Execute(aam))
                        return;
                }
                catch (Exception e)
                {
                    // A user cancel is expected and is not logged. Every other exception is
                    // logged, and all of them stop the browse quietly.
                    if(!(e is UserCancelConnectionException))
                        LogManager.LogDebug(e);
                    return;
                }

                username = resolver.UserName;
                password = resolver.Password;
            }
            else
            {
                if (this.chkUseMyAccount.Active && !PolicyManager.Policy.DisableMyAccountSettings)
                {
                    // If no personal username is stored yet, the personal settings dialog opens.
                    // Cancelling it stops the browse.
                    if (string.IsNullOrEmpty(DataSourceManager.UserSettings.CyberArkUsername) && !UIService.ShowCyberArkMyAccountSettings())
                        return;
                    
                    username = DataSourceManager.UserSettings.CyberArkUsername;
                    password = DataSourceManager.UserSettings.CyberArkPassword;

                    // When personal settings ask for the SecurID code, the RSA connection they
                    // reference is found by ID. Its resolver's password is appended to the
                    // personal password, for example "pass" plus "123456" gives "pass123456".
                    if (DataSourceManager.UserSettings.CyberArkAppendRSASecurIDCodeToPassword && !string.IsNullOrEmpty(DataSourceManager.UserSettings.CyberArkRSASecurIDConnectionID))
                    {
                        Connection rsa = EngineCurrencyManager.DataSourceEngine.FindConnection(DataSourceManager.UserSettings.CyberArkRSASecurIDConnectionID);

                        if (rsa == null)
                        {
                            UIManager.ShowErrorMessage(MsgResources.TheRSASecurIDCredentialIsRequired);
                            return;
                        }

                        CredentialResolver resolver = CredentialTypeManager.GetResolver(rsa.Credentials);

                        if (resolver == null)
                        {
                            LogManager.LogDebug("RSA CredentialResolver was null.", DebugLevel.Error);
                            return;
                        }

                        try
                        {
                            if (!resolver.Execute(rsa))
                                return;
                            // Concatenation happens only after Execute returns true, so a failed
                            // resolve never sends a partial password.
                            password += resolver.Password;
                        }
                        catch (Exception e)
                        {
                            if (!(e is UserCancelConnectionException))
                                LogManager.LogDebug(e);
                            return;
                        }
                    }
                }
                else
                {
                    username = this.txtUsername.Text;
                    password = this.txtPassword.Text;
                
                    // Same append flow as above, but driven by this page's checkbox and combo.
                    // With the box checked and no combo selection, the password is sent without a
                    // code.
                    if (this.chkAppendRSACodeToPassword.Active)
                    {
                        if (!string.IsNullOrEmpty(this.RSASecurIDConnection?.ID.ToString()))
                        {
                            // Looks the selected connection up again through the data source
                            // engine by its ID, and the resolver then runs on the connection
                            // returned by the engine.
                            Connection rsa = EngineCurrencyManager.DataSourceEngine.FindConnection(this.RSASecurIDConnection?.ID.ToString());

                            if (rsa == null)
                            {
                                UIManager.ShowErrorMessage(MsgResources.TheRSASecurIDCredentialIsRequired);
                                return;
                            }

                            CredentialResolver resolver = CredentialTypeManager.GetResolver(rsa.Credentials);

                            if (resolver == null)
                            {
                                LogManager.LogDebug("RSA CredentialResolver was null.", DebugLevel.Error);
                                return;
                            }

                            try
                            {
                                if (!resolver.Execute(rsa))
                                    return;
                                password += resolver.Password;
                            }
                            catch (Exception e)
                            {
                                if (!(e is UserCancelConnectionException))
                                    LogManager.LogDebug(e);
                                return;
                            }
                        }
                    }
                }
            }
            
            // The value named safeName is the virtual directory text. When that is empty it
            // defaults to "PasswordVault", and it is passed as the second argument to every call
            // below.
            var safeName = !string.IsNullOrEmpty(this.txtVirtualDirectory.Text) ? this.txtVirtualDirectory.Text : "PasswordVault";
            
            if (!this.cbVersion.GetActiveIter(out TreeIter iterVersion))
                return;
            
            if (!this.cbAuthenticationMode.GetActiveIter(out TreeIter iterAuthenticationMode))
                return;
            // Same rule as Save: the authentication mode from the combo is used only for Version2,
            // and LDAP otherwise.
            var apiVersion = (CyberArkApiVersion)this.storeVersion.GetValue(iterVersion, COMBOBOX_COLUMN_VALUE);
            var mode = apiVersion == CyberArkApiVersion.Version2 ? (CyberArkAuthenticationMode)this.storeAuthenticationMode.GetValue(iterAuthenticationMode, COMBOBOX_COLUMN_VALUE) : CyberArkAuthenticationMode.LDAP;

            // Declared outside the try so the outer finally can see whether a login produced a
            // token.
            string token = null;
            
            try
            {
                token = CyberArkManager.Login(this.txtWebServiceURL.Text, safeName, apiVersion, mode, username, password);
            
                // A null or empty token counts as a failed connection.
                if (string.IsNullOrEmpty(token))
                {
                    UIManager.ShowErrorMessage(MsgResources.CyberArkUnableToConnectToServer);
                    return;
                }
            
                var safes = CyberArkManager.GetSafes(this.txtWebServiceURL.Text, safeName, token);
            
                // A null result and an empty array are treated alike: nothing to browse.
                if (safes == null || safes.Length < 1)
                {
                    UIManager.ShowErrorMessage(MsgResources.CyberArkNoSafeCouldBeFound);
                    return;
                }
            
                // The window gets the same URL, directory and token, so it can query accounts in
                // the logged-in session.
                var window = new SelectCyberArkAccountWindow(safes, this.txtWebServiceURL.Text, safeName, token);
                try
                {
                    // Any response other than OK, such as cancel or closing the window, leaves the
                    // current account untouched.
                    if (window.Run() != (int)ResponseType.Ok)
                        return;
            
                    this.txtAccount.Text = window.SelectedAccount.Name;
                    this.selectedAccountID = window.SelectedAccount.ID;
                }
                finally
                {
                    // The inner finally destroys the window whether or not an account was chosen.
                    // The outer finally then logs off with the token.
                    window.Destroy();
                }
            }
            finally
            {
                // The logoff runs after the window is gone and also on early returns and
                // exceptions, but only when Login returned a non-null token.
                if(token != null)
                    CyberArkManager.Logoff(this.txtWebServiceURL.Text, safeName, apiVersion, token);
            }
        }
        
        /// <summary>
        /// Opens the license help page with xdg-open. If starting the process throws, the exception
        /// is logged and an error is shown with the URL appended so the user can open it by hand.
        /// </summary>
        private void OnInvalidLicenseHelp(object sender, EventArgs args)
        {
            const string url = "https://api.vendor.example/Redirection/0bb2db38-23fe-46f8-8490-59368cacf186";
            try
            {
                System.Diagnostics.Process.Start("xdg-open", url);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                UIManager.ShowErrorMessage(MsgResources.UnableToOpenTheUrl + url);
            }
        }

        /// <summary>
        /// Fills the password entry from the generator. A null or empty result, for example from a
        /// cancelled dialog, keeps the current password.
        /// </summary>
        private void OnShowPasswordGenerator(object sender, EventArgs args)
        {
            var password = UIManager.ShowPasswordGenerator();

            if (string.IsNullOrEmpty(password))
                return;

            this.txtPassword.Text = password;
        }
        
        /// <summary>
        /// The domain field combo is usable only for QueryByField. The custom field entry is shown
        /// only when QueryByField is combined with a Custom domain field. With no domain field
        /// selected, only the combo's sensitivity is updated.
        /// </summary>
        private void OnDomainSearchMethodChange(object sender, EventArgs args)
        {
            if (!this.cbDomainSearchMethod.GetActiveIter(out var iter))
                return;

            var dsm = (CyberArkDomainSearchMethod)this.storeDomainSearchMethod.GetValue(iter, COMBOBOX_COLUMN_VALUE);
            this.cbDomainField.Sensitive = dsm == CyberArkDomainSearchMethod.QueryByField;

            if (!this.cbDomainField.GetActiveIter(out iter))
                return;

            var df = (CyberArkDomainField)this.storeDomainField.GetValue(iter, COMBOBOX_COLUMN_VALUE);
            this.txtCustomDomainField.Visible = dsm == CyberArkDomainSearchMethod.QueryByField && df == CyberArkDomainField.Custom;
        }

        /// <summary>
        /// Shows the custom field entry for Custom without checking the search method, unlike
        /// OnDomainSearchMethodChange.
        /// </summary>
        private void OnDomainFieldChange(object sender, EventArgs args)
        {
            if (!this.cbDomainField.GetActiveIter(out var iter))
                return;

            var df = (CyberArkDomainField)this.storeDomainField.GetValue(iter, COMBOBOX_COLUMN_VALUE);
            this.txtCustomDomainField.Visible = df == CyberArkDomainField.Custom;
        }
        
        /// <summary>
        /// The SecurID combo can be used only while the append option is checked. Save reads the
        /// checkbox's sensitivity, not the combo's.
        /// </summary>
        private void OnAppendRSASecurIDToggle(object sender, EventArgs args)
        {
            this.cbRSASecurID.Sensitive = this.chkAppendRSACodeToPassword.Active;
        }

        /// <summary>
        /// The chained assignment gives the browse button and the account entry the same
        /// sensitivity. Both are disabled while the list prompt is checked, since Save then stores
        /// no fixed account.
        /// </summary>
        private void OnAlwaysPromptListToggle(object sender, EventArgs args)
        {
            this.butBrowseAccounts.Sensitive = this.txtAccount.Sensitive = !this.chkAlwaysPromptWithList.Active;
        }

        /// <summary>
        /// The ticketing system entry is editable only while ticket numbers are requested, which
        /// matches Save clearing it otherwise.
        /// </summary>
        private void OnAskForTicketNumberToggle(object sender, EventArgs args)
        {
            this.txtTicketingSystem.Sensitive = this.chkAskForTicketNumber.Active;
        }
    }
}
