/*
 * Provides a GTK notebook page for editing a connection's FTP settings, with proxy, FTP-over-SSH
 * tunnel, security, logging and local-file options. The constructor wires the builder widgets,
 * loads every value from connection.Ftp into widgets or private fields, then runs
 * SetControlStates. The small event handlers keep widget sensitivity and visibility in step with
 * the checkboxes and combos by rerunning SetControlStates. Port numbers live in private int fields
 * rather than in widgets, and the port buttons only display them. Save validates the input, writes
 * everything back into the same Connection object and returns false only when validation fails.
 */
using Client.Helpers;
using Client.Interfaces;
using Client.Views.Connections.ConnectionSettings.FileBrowser;
using Client.Views.Connections.ConnectionSettings.RemoteDesktop;
using Client.Views.Controls;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using System;
using System.Linq;

namespace Client.Views.Connections.ConnectionSettings.FileBrowser
{
    /// <summary>
    /// Registers this view as the editor for NativeFtpConnectionTypeDescriptor. As an ISettingPage
    /// it exposes Save. As an IOptionChangeAware it receives OptionChanged notifications about the
    /// credential source chosen elsewhere.
    /// </summary>
    [EditorForTypeDescriptor(typeof(NativeFtpConnectionTypeDescriptor))]
    public class NativeFtpConnectionSettingsView : Notebook, ISettingPage, IOptionChangeAware
    {
        /// <summary>
        /// Each port button shows its translated default label while its port equals the matching
        /// constant, and shows the number otherwise. OnPortGenerator, OnSelectPort and LoadSettings
        /// all compare against these constants.
        /// </summary>
        private const int DEFAULT_PORT = 21;
        private const int DEFAULT_PROXY_PORT = 0;
        private const int DEFAULT_SSH_PORT = 22;

        #region Properties

        /// <summary>
        /// GTK's Builder.Autoconnect fills every [Builder.Object] field from the widget with the
        /// same ID in the builder definition. Until that call in the constructor the fields are
        /// null, so no code may touch them earlier.
        /// </summary>
        [Builder.Object] private readonly Label lblUserName = null;
        [Builder.Object] private readonly Label lblPassword = null;
        [Builder.Object] private readonly Label lblPasswordAgoValue = null;
        [Builder.Object] private readonly Entry txtUsername = null;
        [Builder.Object] private readonly Entry txtHost = null;
        [Builder.Object] private readonly Entry txtPassword = null;
        [Builder.Object] private readonly Entry txtStartLocation = null;
        [Builder.Object] private readonly Button butHost = null;
        [Builder.Object] private readonly Button butPort = null;
        [Builder.Object] private readonly Button butPortGenerator = null;
        [Builder.Object] private readonly Button butPasswordGenerator = null;
        [Builder.Object] private readonly Button butRevealPassword = null;
        [Builder.Object] private readonly CheckButton chkAlwaysAskPassword = null;
        [Builder.Object] private readonly CheckButton chkShowFilesInTreeView = null;
        [Builder.Object] private readonly CheckButton chkPassiveMode = null;
        [Builder.Object] private readonly Label lblAllowedProtocol = null;
        [Builder.Object] private readonly ComboBox cbSecurityType = null;
        [Builder.Object] private readonly CheckButton chkTLS = null;
        [Builder.Object] private readonly CheckButton chkSSL = null;
        [Builder.Object] private readonly CheckButton chkClearCommandChannel = null;
        [Builder.Object] private readonly CheckButton chkSecureTransfers = null;
        [Builder.Object] private readonly Grid gridProxy = null;
        [Builder.Object] private readonly Entry txtProxyUrl = null;
        [Builder.Object] private readonly Entry txtProxyUserName = null;
        [Builder.Object] private readonly Entry txtProxyDomain = null;
        [Builder.Object] private readonly Entry txtProxyPassword = null;
        [Builder.Object] private readonly Button butProxyPort = null;
        [Builder.Object] private readonly Button butProxyPortGenerator = null;
        [Builder.Object] private readonly Button butProxyPasswordGenerator = null;
        [Builder.Object] private readonly ComboBox cbProxyType = null;
        [Builder.Object] private readonly CheckButton chkUseProxy = null;
        [Builder.Object] private readonly CheckButton chkBypassProxyOnLocal = null;
        [Builder.Object] private readonly Label lblSshPassword = null;
        [Builder.Object] private readonly Box boxSsh = null;
        [Builder.Object] private readonly Box boxPrivateKey = null;
        [Builder.Object] private readonly Box boxInfoText = null;
        [Builder.Object] private readonly Entry txtSshHost = null;
        [Builder.Object] private readonly Entry txtSshUserName = null;
        [Builder.Object] private readonly Entry txtSshPassword = null;
        [Builder.Object] private readonly Button butSshHost = null;
        [Builder.Object] private readonly Button butSshPort = null;
        [Builder.Object] private readonly Button butSshPortGenerator = null;
        [Builder.Object] private readonly Button butRevealSshPassword = null;
        [Builder.Object] private readonly Button butSshPasswordGenerator = null;
        [Builder.Object] private readonly ComboBox cbAlgorithmSupportMode = null;
        [Builder.Object] private readonly CheckButton chkUseFtpOverSsh = null;
        [Builder.Object] private readonly CheckButton chkAlwaysAskSshPassword = null;
        [Builder.Object] private readonly CheckButton chkUseSshAuthenticationAgent = null;
        [Builder.Object] private readonly Label lblLocalPath = null;
        [Builder.Object] private readonly Label lblVerbose = null;
        [Builder.Object] private readonly Entry txtLocalPath = null;
        [Builder.Object] private readonly Entry txtLogPath = null;
        [Builder.Object] private readonly Button butBrowse = null;
        [Builder.Object] private readonly Button butBrowseLogPath = null;
        [Builder.Object] private readonly SpinButton sbVerbose = null;
        [Builder.Object] private readonly CheckButton chkShowLocalFiles = null;
        [Builder.Object] private readonly CheckButton chkShowLogs = null;
        [Builder.Object] private readonly CheckButton chkLogToFile = null;

        /// <summary>
        /// The connection being edited. Save writes straight into connection.Ftp and related
        /// properties, so a successful Save changes this object in place.
        /// </summary>
        private readonly Connection connection;
        /// <summary>
        /// The private key editor is placed inside boxPrivateKey by LoadSettings, and Save reads
        /// its PrivateKey. The info text is placed inside boxInfoText and is visible only while the
        /// SSH agent checkbox is active.
        /// </summary>
        private readonly PrivateKeySettingsView privateKeySettingsView;
        private readonly InfoTextView infoTextViewPrivateKey;

        /// <summary>
        /// These settings have no widget on this page. LoadRebexFTPSettings copies them out of
        /// connection.Ftp and SaveRebexFTPSettings copies them back, so a Save writes them
        /// unchanged.
        /// </summary>
        private bool allowCopy;
        private bool anonymous;
        private string certificatePath;
        private FtpAllowedSuite ftpAllowedSuite;
        private FtpLoggingLevel loggingLevel;
        private int maxDownloadSpeed;
        private int maxUploadSpeed;
        private bool modez;
        private (string AlgorithmSupport, string SshKexAlgorithms, string SshCiphers, string SshHostKeyAlgorithms) sshAlgorithmLists;
        private int timeout;
        private FtpTransferType transferType;
        private bool useLargeBuffers;
        /// <summary>
        /// These fields hold the current FTP, proxy and SSH ports. They start from connection.Ftp
        /// in LoadSettings, change through OnPortGenerator and OnSelectPort, and are what Save
        /// stores. The button labels only mirror them.
        /// </summary>
        private int port;
        private int portProxy;
        private int portSSH;

        #endregion

        #region constructor

        /// <summary>
        /// Loads the builder definition by its resource name and hands it to the private
        /// constructor, which needs the builder both for the base widget and for wiring fields.
        /// </summary>
        public NativeFtpConnectionSettingsView(Connection connection) : this(
            connection,
            BuilderHelper.CreateBuilder("Views.Connections.ConnectionSettings.FileBrowser.NativeFtpConnectionSettingsView"))
        {
        }

        /// <summary>
        /// The base Notebook is built on the handle of the builder's "MainWidget", so this instance
        /// wraps the widget tree the builder created rather than a new one.
        /// </summary>
        private NativeFtpConnectionSettingsView(Connection connection, Builder builder) : base(
            builder.GetObject("MainWidget").Handle)
        {
            // Autoconnect binds the widget fields and the On* handlers, so it must come before any
            // field access. Translation runs afterwards on the bound widgets.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;

            // The returned objects are discarded. Each one is constructed over an existing builder
            // widget handle and paired with its password entry. The visibility buttons also
            // receive the connection.
            _ = new PasswordStrengthEntry(builder.GetObject("txtPasswordStrength").Handle, txtPassword);
            _ = new PasswordVisibilityButton(builder.GetObject("butRevealPassword").Handle, txtPassword) { Connection = this.connection };
            _ = new PasswordStrengthEntry(builder.GetObject("txtProxyPasswordStrength").Handle, txtProxyPassword);
            _ = new PasswordVisibilityButton(builder.GetObject("butRevealProxyPassword").Handle, txtProxyPassword) { Connection = this.connection };
            _ = new PasswordStrengthEntry(builder.GetObject("txtSshPasswordStrength").Handle, txtSshPassword);
            _ = new PasswordVisibilityButton(builder.GetObject("butRevealSshPassword").Handle, txtSshPassword) { Connection = this.connection };

            // Both views must exist before LoadSettings, which adds them to their boxes and loads
            // the key into the editor.
            privateKeySettingsView = new PrivateKeySettingsView();
            infoTextViewPrivateKey = new InfoTextView { Text = UIResources.lblTheEntrysPrivateKeyWillBeIgnoredToAvoidConflictWithTheAgent };

            // Loading comes first because SetControlStates derives every sensitive and visible
            // flag from the checkbox and combo values that LoadSettings has just set.
            LoadSettings();
            SetControlStates();
        }

        #endregion

        #region Events

        /// <summary>
        /// Lets the user pick a local folder, starting in the user's profile directory. Only an Ok
        /// response with a non-blank folder replaces txtLocalPath. The dialog is destroyed whatever
        /// the response, then the control states are refreshed.
        /// </summary>
        private void OnBrowse(object sender, EventArgs args)
        {
            var dialog = new FileChooserDialog(
                string.Empty,
                UIManager.GetCurrentModalWindow(),
                FileChooserAction.SelectFolder,
                UIResources.lblCancel, ResponseType.Cancel,
                UIResources.lblOpen, ResponseType.Ok);
            dialog.SetCurrentFolder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

            if (dialog.Run() == (int)ResponseType.Ok && !string.IsNullOrWhiteSpace(dialog.Filename))
            {
                txtLocalPath.Text = dialog.Filename;
            }

            dialog.Destroy();

            SetControlStates();
        }

        /// <summary>
        /// Lets the user pick a log file, starting in the user's profile directory and filtered to
        /// the extensions in FilterConsts.LOG_FILTER. This dialog's open button returns Accept
        /// rather than Ok, and the check below must match it.
        /// </summary>
        private void OnBrowseLogPath(object sender, EventArgs args)
        {
            var exts = FilterConsts.LOG_FILTER.ToArray();
            var dialog = new FileChooserDialog(
                string.Empty,
                UIManager.GetCurrentModalWindow(),
                FileChooserAction.Open,
                UIResources.lblCancel, ResponseType.Cancel,
                UIResources.lblOpen, ResponseType.Accept)
            { Filter = new FileFilter() };
            dialog.SetCurrentFolder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

            // Each extension ext becomes the glob "*.ext" on the single filter assigned at
            // creation, so the chooser lists files matching any of them.
            Array.ForEach(exts, ext =>
            {
                dialog.Filter.AddPattern($"*.{ext}");
            });

            // Cancelling, closing, or accepting with a blank filename leaves txtLogPath as it was.
            if (dialog.Run() == (int)ResponseType.Accept && !string.IsNullOrWhiteSpace(dialog.Filename))
            {
                txtLogPath.Text = dialog.Filename;
            }

            dialog.Destroy();

            SetControlStates();
        }

        /// <summary>
        /// This handler and the ones below it are attached to checkboxes and the security combo by
        /// Autoconnect. They only recompute control states, so every rule about what is enabled or
        /// shown lives in SetControlStates.
        /// </summary>
        private void OnAlwaysAskPassword(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnSecurityTypeChanged(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnUseProxy(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnUseFtpOverSsh(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnAlwaysAskSshPassword(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnUseSshAuthenticationAgent(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnShowLocalFiles(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnLogToFile(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnShowLogs(object sender, EventArgs args)
        {
            SetControlStates();
        }

        /// <summary>
        /// Shared by the FTP host and SSH host buttons. The sender decides which entry receives the
        /// chosen host. A null or empty selection leaves both entries untouched.
        /// </summary>
        private void OnBrowseHosts(object sender, EventArgs args)
        {
            string host = Kernel.UIService.SelectHost();

            if (!string.IsNullOrEmpty(host))
            {
                if (sender == butHost)
                {
                    txtHost.Text = host;
                }
                if (sender == butSshHost)
                {
                    txtSshHost.Text = host;
                }
            }
        }

        /// <summary>
        /// Shared by the three port generator buttons. The sender picks which port field to update.
        /// A result of -1 keeps the previous value.
        /// </summary>
        private void OnPortGenerator(object sender, EventArgs args)
        {
            if (sender == butPortGenerator)
            {
                // Example: with port 21, a result of 2121 sets port to 2121 and the label to
                // "2121". A result of -1 keeps 21, and the label reverts to the translated default
                // text because 21 equals DEFAULT_PORT.
                var portGenerated = Kernel.UIService.GeneratePort(new[] { port });
                port = (portGenerated == -1) ? port : portGenerated;
                // The default label is looked up by the button's widget name in the current UI
                // culture, the same text the button carries when its port is the default.
                butPort.Label = port == DEFAULT_PORT ? LocalizationManager.Source.GetTranslationWithNull(butPort.Name, LocalizationManager.UICulture) : port.ToString();
            }

            if (sender == butProxyPortGenerator)
            {
                // Same pattern for the proxy port. The default here is 0, so the translated label
                // shows whenever portProxy is 0.
                var portGenerated = Kernel.UIService.GeneratePort(new[] { portProxy });
                portProxy = (portGenerated == -1) ? portProxy : portGenerated;
                butProxyPort.Label = portProxy == DEFAULT_PROXY_PORT ? LocalizationManager.Source.GetTranslationWithNull(butProxyPort.Name, LocalizationManager.UICulture) : portProxy.ToString();
            }

            if (sender == butSshPortGenerator)
            {
                // Same pattern for the SSH tunnel port, compared against DEFAULT_SSH_PORT (22).
                var portGenerated = Kernel.UIService.GeneratePort(new[] { portSSH });
                portSSH = (portGenerated == -1) ? portSSH : portGenerated;
                butSshPort.Label = portSSH == DEFAULT_SSH_PORT ? LocalizationManager.Source.GetTranslationWithNull(butSshPort.Name, LocalizationManager.UICulture) : portSSH.ToString();
            }
        }

        /// <summary>
        /// Shared by the three port buttons. Each branch opens a PortSelectionWindow with the
        /// default and current port and acts only on two responses. Any other response, such as
        /// cancel or closing the window, keeps the current value.
        /// </summary>
        private void OnSelectPort(object sender, EventArgs args)
        {
            if (sender == butPort)
            {
                string buttonLabel = LocalizationManager.Source.GetTranslationWithNull(butPort.Name, LocalizationManager.UICulture);
                var portSelectionWindow = new PortSelectionWindow(DEFAULT_PORT, port);
                int responseId = portSelectionWindow.Run();
                // Apply takes the chosen Port, and its label still reverts to the default text if
                // that port equals the default. Example: choosing 990 shows "990", while choosing
                // 21 shows the translated label. Accept resets to DefaultPort.
                switch (responseId)
                {
                    case (int)ResponseType.Apply:
                        port = portSelectionWindow.Port;
                        butPort.Label = port == DEFAULT_PORT ? buttonLabel : port.ToString();
                        break;
                    case (int)ResponseType.Accept:
                        port = portSelectionWindow.DefaultPort;
                        butPort.Label = buttonLabel;
                        break;
                }
                // The window is destroyed only after its Port or DefaultPort has been read.
                portSelectionWindow.Destroy();
            }

            if (sender == butProxyPort)
            {
                // Same handling for the proxy port against DEFAULT_PROXY_PORT.
                string buttonLabel = LocalizationManager.Source.GetTranslationWithNull(butProxyPort.Name, LocalizationManager.UICulture);
                var portSelectionWindow = new PortSelectionWindow(DEFAULT_PROXY_PORT, portProxy);
                int responseId = portSelectionWindow.Run();
                switch (responseId)
                {
                    case (int)ResponseType.Apply:
                        portProxy = portSelectionWindow.Port;
                        butProxyPort.Label = portProxy == DEFAULT_PROXY_PORT ? buttonLabel : portProxy.ToString();
                        break;
                    case (int)ResponseType.Accept:
                        portProxy = portSelectionWindow.DefaultPort;
                        butProxyPort.Label = buttonLabel;
                        break;
                }
                portSelectionWindow.Destroy();
            }

            if (sender == butSshPort)
            {
                // Same handling for the SSH port against DEFAULT_SSH_PORT.
                string buttonLabel = LocalizationManager.Source.GetTranslationWithNull(butSshPort.Name, LocalizationManager.UICulture);
                var portSelectionWindow = new PortSelectionWindow(DEFAULT_SSH_PORT, portSSH);
                int responseId = portSelectionWindow.Run();
                switch (responseId)
                {
                    case (int)ResponseType.Apply:
                        portSSH = portSelectionWindow.Port;
                        butSshPort.Label = portSSH == DEFAULT_SSH_PORT ? buttonLabel : portSSH.ToString();
                        break;
                    case (int)ResponseType.Accept:
                        portSSH = portSelectionWindow.DefaultPort;
                        butSshPort.Label = buttonLabel;
                        break;
                }
                portSelectionWindow.Destroy();
            }
        }

        /// <summary>
        /// The generator opens once, whichever button was pressed, and its result goes to the entry
        /// belonging to the sender. A null or empty result, for example when the generator is
        /// dismissed, leaves the current password text in place.
        /// </summary>
        private void OnShowPasswordGenerator(object sender, EventArgs args)
        {
            string password = UIManager.ShowPasswordGenerator(true);

            if (sender == butPasswordGenerator)
            {
                txtPassword.Text = !string.IsNullOrEmpty(password) ? password : txtPassword.Text;
            }

            if (sender == butProxyPasswordGenerator)
            {
                txtProxyPassword.Text = !string.IsNullOrEmpty(password) ? password : txtProxyPassword.Text;
            }

            if (sender == butSshPasswordGenerator)
            {
                txtSshPassword.Text = !string.IsNullOrEmpty(password) ? password : txtSshPassword.Text;
            }
        }

        /// <summary>
        /// Publishes every edit of the host entry under the option name "Host" with the current
        /// text, for other pages listening through OptionChangeManager.
        /// </summary>
        private void OnHostChanged(object sender, EventArgs args)
        {
            OptionChangeManager.SignalChanges(this, "Host", txtHost.Text);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reacts only to a CredentialConnectionID change carrying a CredentialSourceMode. Any mode
        /// other than Default makes the username, password and their buttons insensitive. Save then
        /// skips the required-username check and stores both values as empty. SetControlStates also
        /// derives txtPassword.Sensitive from txtUsername.Sensitive.
        /// </summary>
        public void OptionChanged(string optionName, object option)
        {
            if (optionName == nameof(connection.CredentialConnectionID) && option is CredentialSourceMode mode)
            {
                bool isDefaultCredentialMode = mode == CredentialSourceMode.Default;
                txtUsername.Sensitive = isDefaultCredentialMode;
                txtPassword.Sensitive = isDefaultCredentialMode;
                butPasswordGenerator.Sensitive = isDefaultCredentialMode;
                butRevealPassword.Sensitive = isDefaultCredentialMode;
            }
        }

        /// <summary>
        /// Checks run in order: host, then username, and each shows one error and returns false on
        /// failure. A field that is insensitive is not required. The host test rejects
        /// whitespace-only text, while the username test rejects only null or empty.
        /// </summary>
        public bool Save()
        {
            if (string.IsNullOrWhiteSpace(txtHost.Text) && txtHost.Sensitive)
            {
                UIManager.ShowErrorMessage(MsgResources.TheHostIsRequired);
                return false;
            }

            if (string.IsNullOrEmpty(txtUsername.Text) && txtUsername.Sensitive)
            {
                UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired);
                return false;
            }

            // NativeFtp and FtpRDM entries keep their type. Any other connection type has its FTP
            // fields blanked and returns early, so proxy, tunnel, key and the fields this page does
            // not show are never written for it.
            if (connection.ConnectionType != ConnectionType.NativeFtp && connection.ConnectionType != ConnectionType.FtpRDM)
            {
                connection.Ftp.Host = string.Empty;
                connection.Ftp.UserName = string.Empty;
                connection.Ftp.Password = string.Empty;
                connection.Ftp.AlwaysAskForPassword = false;
                connection.Ftp.Directory = string.Empty;
                connection.Ftp.ShowFilesInTreeView = false;
                connection.Ftp.CommandReplyLogEnabled = false;
                connection.Ftp.VerboseLevel = 0;
                connection.Ftp.OtherParams = string.Empty;
                return true;
            }

            // With the proxy off, every proxy field is reset instead of keeping old values, so
            // stale proxy details are not stored.
            connection.Ftp.UseProxy = chkUseProxy.Active;
            if (chkUseProxy.Active)
            {
                connection.Ftp.ProxyUrl = txtProxyUrl.Text;
                connection.Ftp.ProxyType = GetProxyType();
                connection.Ftp.ProxyPort = portProxy;
                connection.Ftp.ProxyBypassOnLocal = chkBypassProxyOnLocal.Active;
                connection.Ftp.ProxyUserName = txtProxyUserName.Text;
                connection.Ftp.ProxyDomain = txtProxyDomain.Text;
                connection.Ftp.ProxyPassword = txtProxyPassword.Text;
            }
            else
            {
                connection.Ftp.ProxyUrl = null;
                connection.Ftp.ProxyType = FtpProxyType.NoProxy;
                connection.Ftp.ProxyPort = 3128;
                connection.Ftp.ProxyBypassOnLocal = false;
                connection.Ftp.ProxyUserName = string.Empty;
                connection.Ftp.ProxyDomain = string.Empty;
                connection.Ftp.ProxyPassword = string.Empty;
            }

            // With the tunnel off, the SSH fields are reset and the port returns to
            // DEFAULT_SSH_PORT. With it on, the stored port is whatever portSSH holds.
            connection.Ftp.UseFtpOverSsh = chkUseFtpOverSsh.Active;
            if (!chkUseFtpOverSsh.Active)
            {
                connection.Ftp.FtpSshHost = null;
                connection.Ftp.FtpSshPort = DEFAULT_SSH_PORT;
                connection.Ftp.FtpSshUserName = string.Empty;
                connection.Ftp.FtpSshPassword = string.Empty;
                connection.Ftp.FtpSshAlwaysAskForPassword = false;
                connection.Ftp.UseSshAuthenticationAgent = false;
            }
            else
            {
                connection.Ftp.UseFtpOverSsh = chkUseFtpOverSsh.Active;
                connection.Ftp.FtpSshHost = txtSshHost.Text;
                connection.Ftp.FtpSshPort = portSSH;
                connection.Ftp.FtpSshUserName = txtSshUserName.Text;
                connection.Ftp.FtpSshPassword = txtSshPassword.Text;
                connection.Ftp.FtpSshAlwaysAskForPassword = chkAlwaysAskSshPassword.Active;
                connection.Ftp.UseSshAuthenticationAgent = chkUseSshAuthenticationAgent.Active;
            }

            connection.Ftp.Host = txtHost.Text;
            connection.Ftp.Port = port;
            // An insensitive username or password field, meaning credentials come from another
            // source, is stored as empty rather than as its leftover text.
            connection.Ftp.UserName = txtUsername.Sensitive ? txtUsername.Text : string.Empty;
            // The old password is captured before the overwrite so that PasswordChanged is stamped
            // only on a real change. Example: the stored value is "abc" and the field holds "abc",
            // so no stamp. If the field is insensitive, "" differs from "abc", so it is stamped.
            string password = connection.Ftp.Password;
            connection.Ftp.Password = txtPassword.Sensitive ? txtPassword.Text : string.Empty;
            if (connection.Ftp.Password != password)
                connection.PasswordChanged = DateTime.Now;
            // Asking for the password is stored as true either when the checkbox is active and
            // sensitive, or when the password text is empty. Example: an empty password with the
            // box unchecked still saves true.
            connection.Ftp.AlwaysAskForPassword =
                (chkAlwaysAskPassword.Active && chkAlwaysAskPassword.Sensitive) || txtPassword.Text == string.Empty;
            connection.Ftp.Directory = txtStartLocation.Text;
            connection.Ftp.ShowFilesInTreeView = chkShowFilesInTreeView.Active;

            // For security type None, TLS, SSL and secure transfers are forced to false.
            // ClearCommandChannel follows its checkbox in both branches.
            connection.Ftp.SecurityType = GetSecurityType();
            if (GetSecurityType() != FtpSecurityType.None)
            {
                connection.Ftp.TLS = chkTLS.Active;
                connection.Ftp.SSL = chkSSL.Active;
                connection.Ftp.ClearCommandChannel = chkClearCommandChannel.Active;
                connection.Ftp.SecureTransfers = chkSecureTransfers.Active;
            }
            else
            {
                connection.Ftp.TLS = false;
                connection.Ftp.SSL = false;
                connection.Ftp.ClearCommandChannel = chkClearCommandChannel.Active;
                connection.Ftp.SecureTransfers = false;
            }

            connection.Ftp.CommandReplyLogEnabled = chkShowLogs.Active;
            // The spin value is a double, and Convert.ToInt32 rounds it to the nearest integer,
            // with halves going to the even one: 2.5 becomes 2.
            connection.Ftp.VerboseLevel = Convert.ToInt32(sbVerbose.Value);
            connection.Ftp.LogToFile = chkLogToFile.Active;
            // The log path is kept only while logging to file is on, and is otherwise stored as
            // empty.
            connection.Ftp.LogPath = chkLogToFile.Active ? txtLogPath.Text : string.Empty;

            connection.Ftp.PassiveMode = chkPassiveMode.Active;

            // Copies whatever the embedded key editor currently holds, for every key type.
            SavePrivateKey(privateKeySettingsView.PrivateKey);

            connection.Ftp.ShowLocalFiles = chkShowLocalFiles.Active;
            connection.Ftp.LocalPath = txtLocalPath.Text;

            // Runs last and writes back the values that have no widget on this page, unchanged
            // from load.
            SaveRebexFTPSettings();

            return true;
        }

        /// <summary>
        /// Copies every key field as given, whatever the key type. The connection ID goes onto the
        /// connection itself, and the rest goes under connection.Ftp.
        /// </summary>
        private void SavePrivateKey(DataPrivateKey privateKey)
        {
            connection.PrivateKeyConnectionID = privateKey.PrivateKeyConnectionID;
            connection.Ftp.PrivateKeyType = privateKey.PrivateKeyType;
            connection.Ftp.PrivateKeyPassPhrase = privateKey.PrivateKeyPassPhrase;
            connection.Ftp.PrivateKeyPromptForPassPhrase = privateKey.PrivateKeyPromptForPassPhrase;
            connection.Ftp.PrivateKeyFileName = privateKey.PrivateKeyFileName;
            connection.Ftp.PrivateKeyData = privateKey.PrivateKeyData;
        }

        private void SaveRebexFTPSettings()
        {
            connection.Ftp.MaxDownloadSpeed = maxDownloadSpeed;
            connection.Ftp.MaxUploadSpeed = maxUploadSpeed;
            connection.Ftp.UseLargeBuffers = useLargeBuffers;
            connection.Ftp.AllowCopy = allowCopy;
            connection.Ftp.ModeZ = modez;
            connection.Ftp.LoggingLevel = loggingLevel;
            connection.Ftp.Timeout = timeout;
            connection.Ftp.Anonymous = anonymous;
            connection.Ftp.TransferType = transferType;
            connection.Ftp.AllowedSuite = ftpAllowedSuite;
            connection.Ftp.CertificatePath = certificatePath;
        }

        /// <summary>
        /// Fills the widgets and port fields from connection.Ftp. A port button's label is replaced
        /// only when its port differs from the default, so a default port keeps the builder's
        /// translated label. It runs once from the constructor, and each call adds the two child
        /// views to their boxes again.
        /// </summary>
        private void LoadSettings()
        {
            txtHost.Text = connection.Ftp.Host;
            port = connection.Ftp.Port;
            if (port != DEFAULT_PORT)
            {
                butPort.Label = connection.Ftp.Port.ToString();
            }
            txtUsername.Text = connection.Ftp.UserName;
            txtPassword.Text = connection.Ftp.Password;
            lblPasswordAgoValue.Text = connection.PasswordAgoLabel;
            // The "password age" label appears only when a password is stored.
            lblPasswordAgoValue.Visible = !string.IsNullOrEmpty(txtPassword.Text);
            chkAlwaysAskPassword.Active = connection.Ftp.AlwaysAskForPassword;
            txtStartLocation.Text = connection.Ftp.Directory;
            chkShowFilesInTreeView.Active = connection.Ftp.ShowFilesInTreeView;
            // The security combo is populated and selected here. Save and SetControlStates read it
            // back through GetSecurityType.
            FillSecurityType();
            chkTLS.Active = connection.Ftp.TLS;
            chkSSL.Active = connection.Ftp.SSL;
            chkClearCommandChannel.Active = connection.Ftp.ClearCommandChannel;
            chkSecureTransfers.Active = connection.Ftp.SecureTransfers;
            chkUseProxy.Active = connection.Ftp.UseProxy;
            txtProxyUrl.Text = connection.Ftp.ProxyUrl;
            chkBypassProxyOnLocal.Active = connection.Ftp.ProxyBypassOnLocal;
            portProxy = connection.Ftp.ProxyPort;
            if (portProxy != DEFAULT_PROXY_PORT)
            {
                butProxyPort.Label = connection.Ftp.ProxyPort.ToString();
            }
            txtProxyUserName.Text = connection.Ftp.ProxyUserName;
            txtProxyDomain.Text = connection.Ftp.ProxyDomain;
            txtProxyPassword.Text = connection.Ftp.ProxyPassword;
            chkUseFtpOverSsh.Active = connection.Ftp.UseFtpOverSsh;
            txtSshHost.Text = connection.Ftp.FtpSshHost;
            portSSH = connection.Ftp.FtpSshPort;
            if (portSSH != DEFAULT_SSH_PORT)
            {
                butSshPort.Label = connection.Ftp.FtpSshPort.ToString();
            }
            txtSshUserName.Text = connection.Ftp.FtpSshUserName;
            txtSshPassword.Text = connection.Ftp.FtpSshPassword;
            chkAlwaysAskSshPassword.Active = connection.Ftp.FtpSshAlwaysAskForPassword;
            chkUseSshAuthenticationAgent.Active = connection.Ftp.UseSshAuthenticationAgent;
            // The info text is added unconditionally. Whether it shows is decided later by
            // SetControlStates from the agent checkbox.
            boxInfoText.Add(infoTextViewPrivateKey);
            chkShowLogs.Active = connection.Ftp.CommandReplyLogEnabled;
            sbVerbose.Value = connection.Ftp.VerboseLevel;
            chkLogToFile.Active = connection.Ftp.LogToFile;
            txtLogPath.Text = connection.Ftp.LogPath;
            chkPassiveMode.Active = connection.Ftp.PassiveMode;
            boxPrivateKey.Add(privateKeySettingsView);
            // The key editor must already be inside boxPrivateKey. It receives the key rebuilt by
            // ToDataPrivateKey together with the connection.
            privateKeySettingsView.LoadPrivateKey(ToDataPrivateKey(), connection);
            FillProxyType();
            chkShowLocalFiles.Active = connection.Ftp.ShowLocalFiles;
            txtLocalPath.Text = connection.Ftp.LocalPath;

            // The hidden settings are cached last and stay untouched until SaveRebexFTPSettings
            // writes them back.
            LoadRebexFTPSettings();
        }

        private void LoadRebexFTPSettings()
        {
            maxDownloadSpeed = connection.Ftp.MaxDownloadSpeed;
            maxUploadSpeed = connection.Ftp.MaxUploadSpeed;
            useLargeBuffers = connection.Ftp.UseLargeBuffers;
            allowCopy = connection.Ftp.AllowCopy;
            modez = connection.Ftp.ModeZ;
            loggingLevel = connection.Ftp.LoggingLevel;
            timeout = connection.Ftp.Timeout;
            anonymous = connection.Ftp.Anonymous;
            transferType = connection.Ftp.TransferType;
            ftpAllowedSuite = connection.Ftp.AllowedSuite;
            certificatePath = connection.Ftp.CertificatePath;
        }

        /// <summary>
        /// Builds the key editor's input from the stored fields, keeping only what each key type
        /// uses and blanking the rest. A connection ID is carried only for AgentPrivateKeyData and
        /// FileSecurityWarning, and it comes from the connection, not from Ftp. Types outside this
        /// switch get only their type and an empty passphrase.
        /// </summary>
        private DataPrivateKey ToDataPrivateKey()
        {
            var privateKey = new DataPrivateKey();
            privateKey.PrivateKeyPassPhrase = string.Empty;
            privateKey.PrivateKeyType = connection.Ftp.PrivateKeyType;
            switch (privateKey.PrivateKeyType)
            {
                case PrivateKeyType.Default:
                    privateKey.PrivateKeyType = PrivateKeyType.Default;
                    privateKey.PrivateKeyConnectionID = string.Empty;
                    privateKey.PrivateKeyFileName = string.Empty;
                    privateKey.PrivateKeyData = string.Empty;
                    privateKey.PrivateKeyPassPhrase = string.Empty;
                    break;
                case PrivateKeyType.File:
                    privateKey.PrivateKeyType = PrivateKeyType.File;
                    privateKey.PrivateKeyConnectionID = string.Empty;
                    privateKey.PrivateKeyFileName = connection.Ftp.PrivateKeyFileName;
                    privateKey.PrivateKeyData = string.Empty;
                    privateKey.PrivateKeyPromptForPassPhrase = connection.Ftp.PrivateKeyPromptForPassPhrase;
                    // The stored passphrase is passed on only when prompting is off. Example: with
                    // prompting on, the editor receives "" even if a passphrase is stored.
                    privateKey.PrivateKeyPassPhrase = !connection.Ftp.PrivateKeyPromptForPassPhrase
                                    ? connection.Ftp.PrivateKeyPassPhrase
                                    : string.Empty;
                    break;
                case PrivateKeyType.Data:
                    privateKey.PrivateKeyType = PrivateKeyType.Data;
                    privateKey.PrivateKeyConnectionID = string.Empty;
                    // Data keys carry both the file name and the key data, along with the same
                    // passphrase rule as File keys.
                    privateKey.PrivateKeyFileName = connection.Ftp.PrivateKeyFileName;
                    privateKey.PrivateKeyData = connection.Ftp.PrivateKeyData;
                    privateKey.PrivateKeyPromptForPassPhrase = connection.Ftp.PrivateKeyPromptForPassPhrase;
                    privateKey.PrivateKeyPassPhrase = !connection.Ftp.PrivateKeyPromptForPassPhrase
                                    ? connection.Ftp.PrivateKeyPassPhrase
                                    : string.Empty;
                    break;
                case PrivateKeyType.AgentPrivateKeyData:
                    privateKey.PrivateKeyType = PrivateKeyType.AgentPrivateKeyData;
                    privateKey.PrivateKeyConnectionID = connection.PrivateKeyConnectionID;
                    privateKey.PrivateKeyFileName = string.Empty;
                    privateKey.PrivateKeyData = string.Empty;
                    privateKey.PrivateKeyPassPhrase = string.Empty;
                    break;
                case PrivateKeyType.CloudKeyVault:
                    privateKey.PrivateKeyType = PrivateKeyType.CloudKeyVault;
                    privateKey.PrivateKeyConnectionID = string.Empty;
                    privateKey.PrivateKeyFileName = string.Empty;
                    privateKey.PrivateKeyData = string.Empty;
                    privateKey.PrivateKeyPassPhrase = string.Empty;
                    break;
                case PrivateKeyType.FileSecurityWarning:
                    privateKey.PrivateKeyType = PrivateKeyType.FileSecurityWarning;
                    privateKey.PrivateKeyConnectionID = connection.PrivateKeyConnectionID;
                    privateKey.PrivateKeyFileName = string.Empty;
                    privateKey.PrivateKeyData = string.Empty;
                    privateKey.PrivateKeyPassPhrase = string.Empty;
                    break;
            }

            return privateKey;
        }

        /// <summary>
        /// Fills the combo with the localized FtpSecurityType values and selects the one equal to
        /// the stored type. GetSecurityType reads the enum back from model column 1.
        /// </summary>
        private void FillSecurityType()
        {
            cbSecurityType.PopulateLocalized<FtpSecurityType>(value => value == connection.Ftp.SecurityType);
        }

        /// <summary>
        /// Same for proxy types. Save reads the selection back through GetProxyType only when the
        /// proxy is enabled.
        /// </summary>
        private void FillProxyType()
        {
            cbProxyType.PopulateLocalized<FtpProxyType>(value => value == connection.Ftp.ProxyType);
        }

        /// <summary>
        /// With no active row, the type is None, which disables the security options in
        /// SetControlStates and makes Save clear TLS, SSL and secure transfers.
        /// </summary>
        private FtpSecurityType GetSecurityType()
        {
            if (!cbSecurityType.GetActiveIter(out var currentIter))
            {
                return FtpSecurityType.None;
            }

            return (FtpSecurityType)cbSecurityType.Model.GetValue(currentIter, 1);
        }

        /// <summary>
        /// With no active row, the type is NoProxy.
        /// </summary>
        private FtpProxyType GetProxyType()
        {
            if (!cbProxyType.GetActiveIter(out var currentIter))
            {
                return FtpProxyType.NoProxy;
            }

            return (FtpProxyType)cbProxyType.Model.GetValue(currentIter, 1);
        }

        /// <summary>
        /// Recomputes every dependent flag from the current widget values. It can run any number of
        /// times, and each run reaches the same result for the same inputs. It is called from the
        /// constructor, the browse dialogs and every checkbox or combo handler.
        /// </summary>
        private void SetControlStates()
        {
            // This is the same Sensitive flag that Save reads to decide whether to keep the
            // password. Changing the rule here changes what gets stored. A credential of another
            // page (see OptionChanged) keeps it insensitive.
            txtPassword.Sensitive = txtUsername.Sensitive && !ConnectionManager.DataSourceSettings.DisableSharedPassword && !chkAlwaysAskPassword.Active;
            // The label, reveal button and generator button follow the password entry, so they are
            // never enabled while the entry is disabled.
            lblPassword.Sensitive = butRevealPassword.Sensitive = butPasswordGenerator.Sensitive = txtPassword.Sensitive;

            infoTextViewPrivateKey.Visible = chkUseSshAuthenticationAgent.Active;

            // The security options are usable only when a security type other than None is
            // selected. The TLS checkbox copies the SSL checkbox's result.
            chkSecureTransfers.Sensitive = lblAllowedProtocol.Sensitive = chkSSL.Sensitive = chkClearCommandChannel.Sensitive = GetSecurityType() != FtpSecurityType.None;
            chkTLS.Sensitive = chkSSL.Sensitive;

            // The proxy grid is hidden, not just disabled, while the proxy is off.
            gridProxy.Visible = chkUseProxy.Active;

            //SSH
            boxSsh.Sensitive = chkUseFtpOverSsh.Active;
            // The SSH password controls depend only on the always-ask checkbox. While the tunnel
            // is off, the insensitive boxSsh parent already greys them, as GTK does for all
            // children of an insensitive container.
            txtSshPassword.Sensitive = lblSshPassword.Sensitive = butRevealSshPassword.Sensitive = butSshPasswordGenerator.Sensitive = !chkAlwaysAskSshPassword.Active;

            //Logs
            lblVerbose.Visible = sbVerbose.Visible = chkLogToFile.Visible = butBrowseLogPath.Visible = txtLogPath.Visible = chkShowLogs.Active;
            // The log path can be edited only while logs are shown and logging to file is on. The
            // line above already hides these controls when logs are off.
            txtLogPath.Sensitive = butBrowseLogPath.Sensitive = chkLogToFile.Active && chkShowLogs.Active;

            //Client
            txtLocalPath.Sensitive = butBrowse.Sensitive = lblLocalPath.Sensitive = chkShowLocalFiles.Active;
        }
        #endregion
    }
}
