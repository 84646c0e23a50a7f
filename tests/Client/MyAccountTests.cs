/*
 * Fills in the account settings windows and the excluded types window as a user would, presses OK,
 * and checks both the messages shown and the user settings file written to the data folder. The
 * constructor starts the GUI and clears the user settings that DataSourceManager holds in memory,
 * so each test begins from what the fresh data folder holds. Saved reloads UserSettings.xml on
 * every call, so its values reflect the last write to disk, and a missing file after a refused OK
 * shows that validation stopped the save. Ok runs the OK handler inside Messages and returns the
 * messages in the order shown. Entries gives windows that list entries a logged-in data source to
 * read.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Client.Windows.MyAccountSettings;
using Client.Windows.Options.ExcludedTypes;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Gtk;
using Xunit;
using static Tests.Client.Gui;

namespace Tests.Client
{
    /// <summary>
    /// My account settings windows and the excluded types window, then their validation rules.
    /// Each window saves the user settings to the data folder, read back here.
    /// </summary>
    public class MyAccountTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one.
        /// </summary>
        public MyAccountTests()
        {
            Start();
            // The settings of the fresh data folder, as the next start reads them.
            typeof(DataSourceManager).GetField("userSettings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// A new load on each call, so asserting after a second OK sees the latest write.
        /// </summary>
        private static UserSettings Saved() => XmlFileHelper.Load<UserSettings>("UserSettings.xml");

        private static void Text(object window, string field, string text) => Get<Entry>(window, field).Text = text;

        /// <summary>
        /// OK as clicked, with every message box answered; the messages shown.
        /// </summary>
        private static string[] Ok(Dialog window) => Messages(() => Call(window, "OnOk")).ToArray();

        /// <summary>
        /// A current data source holding the entries.
        /// </summary>
        private static void Entries(params Connection[] entries)
        {
            // The same steps as Open in EntryTests, without starting the GUI again or setting the
            // view mode.
            var dataSource = new XmlConnectionDataSource();
            ConnectionManager.DataSource = dataSource;
            dataSource.Login();
            dataSource.SaveConnections(entries);
            ConnectionManager.LoadConnections(dataSource);
        }

        private static void Select(ComboBox combo, object value)
        {
            combo.Model.Foreach((model, path, iter) =>
            {
                // Always compares column 1, where these windows' combos keep the value they save.
                if (!Equals(model.GetValue(iter, 1), value))
                    return false;
                combo.SetActiveIter(iter);
                return true;
            });
        }

        [Fact]
        public void AzureKeyVaultIsSavedOnOk()
        {
            var window = new AzureKeyVaultMyAccountSettingsWindow();
            Text(window, "txtClientId", "client");
            Text(window, "txtClientSecret", "secret");

            // Run yields Ok once the OK button is clicked, and both typed values are then on disk.
            Assert.Equal(ResponseType.Ok, Run(window, Get<Button>(window, "butOk").Click));
            Assert.Equal("client", Saved().AzureKeyVaultClientID);
            Assert.Equal("secret", Saved().AzureKeyVaultClientSecret);
        }

        [Theory]
        [InlineData("BitWarden")]
        [InlineData("DPS")]
        [InlineData("Keeper")]
        public void PairIsSavedWhenBothOrNoneAreFilled(string name)
        {
            // A factory, so the same kind of window can be built again after the first one is
            // destroyed.
            Func<Dialog> create = () => name == "BitWarden" ? new BitWardenMyAccountSettingsWindow() : name == "DPS" ? new DPSMyAccountSettingsWindow() : (Dialog)new KeeperMyAccountSettingsWindow();
            // Joins the user and the password with "/", so one comparison checks both: "bob/pw"
            // means both are saved, "/" means both are empty.
            Func<UserSettings, string> saved = s => name == "BitWarden" ? s.BitwardenUsername + "/" + s.BitwardenPassword : name == "DPS" ? s.DPSUsername + "/" + s.DPSPassword : s.KeeperUsername + "/" + s.KeeperPassword;
            // DPS names its user field txtUsername; the other two use txtEmail.
            var user = name == "DPS" ? "txtUsername" : "txtEmail";

            var window = create();
            Text(window, user, "bob");
            Text(window, "txtPassword", "pw");
            Assert.Empty(Ok(window));
            Assert.Equal("bob/pw", saved(Saved()));
            window.Destroy();

            window = create();
            Text(window, user, "");
            // One field filled without the other is refused with a message about the empty one.
            // The password is left filled here, so only the user message appears.
            Assert.Equal(new[] { MsgResources.TheUserNameIsRequired }, Ok(window));
            Text(window, user, "ann");
            Text(window, "txtPassword", "");
            Assert.Equal(new[] { MsgResources.ThePasswordIsRequired }, Ok(window));
            // Neither refusal wrote anything, so the pair saved earlier is still on disk.
            Assert.Equal("bob/pw", saved(Saved()));

            // Clear empties both fields, which counts as none filled, so OK passes and saves "/".
            Call(window, "OnClear");
            Assert.Empty(Ok(window));
            Assert.Equal("/", saved(Saved()));
            window.Destroy();
        }

        [Fact]
        public void CyberArkAimNeedsTheIDAndInManualModeTheThumbprint()
        {
            var window = new CyberArkAimMyAccountSettingsWindow();
            var mode = Get<ComboBox>(window, "cbCertificateMode");
            // Manual mode is the one where the thumbprint is needed.
            Select(mode, CyberArkAimCertificateMode.Manual);
            Text(window, "txtApplicationId", "app");
            Assert.Equal(new[] { MsgResources.CyberArkAimTheCertificateIsRequired }, Ok(window));
            Text(window, "txtApplicationId", "");
            Text(window, "txtThumbprint", "AB12");
            // The ID is checked even when a thumbprint is given, and neither refusal creates the
            // settings file.
            Assert.Equal(new[] { MsgResources.TheApplicationIDIsRequired }, Ok(window));
            Assert.False(File.Exists(XmlFileHelper.PathOf("UserSettings.xml")));

            Text(window, "txtApplicationId", "app");
            Assert.Empty(Ok(window));
            Assert.Equal(("app", CyberArkAimCertificateMode.Manual, "AB12"), (Saved().CyberArkAimApplicationID, Saved().CyberArkAimCertificateMode, Saved().CyberArkAimCertificateThumbprint));

            // Out of Manual mode an empty ID clears the settings, and the thumbprint is dropped.
            Select(mode, CyberArkAimCertificateMode.None);
            Text(window, "txtApplicationId", "");
            Assert.Empty(Ok(window));
            Assert.Equal(("", CyberArkAimCertificateMode.None, ""), (Saved().CyberArkAimApplicationID, Saved().CyberArkAimCertificateMode, Saved().CyberArkAimCertificateThumbprint));
            window.Destroy();
        }

        [Fact]
        public void CyberArkOffersLocalRSAEntriesAndNeedsOneWhenAppending()
        {
            // Only this entry's credential type is LocalDatasource, and the combo below offers one
            // row: this entry and not "Other".
            var rsa = new Connection { Name = "Token", ConnectionType = ConnectionType.RSASecurID };
            rsa.Credentials.CredentialType = CredentialResolverConnectionType.LocalDatasource;
            Entries(rsa, new Connection { Name = "Other", ConnectionType = ConnectionType.RSASecurID });
            var window = new CyberArkMyAccountSettingsWindow();
            var combo = Get<ComboBox>(window, "cbRSASecurID");
            Assert.Equal(1, combo.Model.IterNChildren());

            // Ticking the append box enables the combo.
            Get<CheckButton>(window, "chkAppendRSACodeToPassword").Active = true;
            Assert.True(combo.Sensitive);
            // The user name is checked first. The RSA entry is only asked for once the user name
            // and password are filled.
            Assert.Equal(new[] { MsgResources.TheUserNameIsRequired }, Ok(window));
            Text(window, "txtUsername", "bob");
            Text(window, "txtPassword", "pw");
            Assert.Equal(new[] { MsgResources.TheRSASecurIDCredentialIsRequired }, Ok(window));

            combo.Active = 0;
            Assert.Empty(Ok(window));
            // The chosen entry is saved by its ID as a string, together with the append flag.
            Assert.Equal(("bob", "pw", true, rsa.ID.ToString()), (Saved().CyberArkUsername, Saved().CyberArkPassword, Saved().CyberArkAppendRSASecurIDCodeToPassword, Saved().CyberArkRSASecurIDConnectionID));
            window.Destroy();
        }

        [Fact]
        public void DashlaneDeviceIDFollowsTheAccount()
        {
            var window = new DashlaneMyAccountSettingsWindow();
            Text(window, "txtUsername", "bob");
            Text(window, "txtPassword", "pw");
            // The generate handler fills the device ID field with a value that is not empty, and
            // OK then saves that exact value with the account.
            Call(window, "OnButGenerateDeviceID");
            var id = Get<Entry>(window, "txtDeviceID").Text;
            Assert.NotEmpty(id);
            Assert.Equal(ResponseType.Ok, Run(window, Get<Button>(window, "butOk").Click));
            Assert.Equal(("bob", "pw", id), (Saved().DashlaneUsername, Saved().DashlanePassword, Saved().DashlaneUki));
            window.Destroy();
        }

        [Fact]
        public void GoogleDriveSavesTheValidatedAccount()
        {
            var window = new GoogleDriveMyAccountSettingsWindow();
            var validate = Get<Button>(window, "butValidateGoogleDrive");
            // Validation is disabled until a user name is typed.
            Assert.False(validate.Sensitive);
            Text(window, "txtGoogleUsername", "bob@example.com");
            File.WriteAllText(XmlFileHelper.PathOf("GoogleDriveSignIn.txt"), "refresh-1");
            validate.Click();
            Assert.False(Get<Entry>(window, "txtGoogleUsername").Sensitive);

            // The OK button is taken by its response ID rather than by field name.
            Assert.Equal(ResponseType.Ok, Run(window, ((Button)window.GetWidgetForResponse((int)ResponseType.Ok)).Click));
            Assert.Equal(("bob@example.com", "refresh-1"), (Saved().GoogleDriveUsername, Saved().GoogleDriveRefreshToken));
        }

        [Fact]
        public void ValidatedMessageNamesTheAccount()
        {
            var window = new GoogleDriveMyAccountSettingsWindow();
            Text(window, "txtGoogleUsername", "bob@example.com");
            File.WriteAllText(XmlFileHelper.PathOf("GoogleDriveSignIn.txt"), "refresh-1");
            Get<Button>(window, "butValidateGoogleDrive").Click();
            // After validation the status text includes the account that was typed.
            Assert.Contains("bob@example.com", Get<Label>(window, "lblAccountStatusDescription").Text);
            window.Destroy();
        }

        [Fact]
        public void OnePasswordNeedsAllThreeFields()
        {
            var window = new OnePasswordMyAccountSettingWindow();
            // The checks run in this order: user name, password, secret key. Each refusal names
            // only the first empty field.
            Assert.Equal(new[] { MsgResources.TheUserNameIsRequired }, Ok(window));
            Text(window, "txtUsername", "bob");
            Assert.Equal(new[] { MsgResources.ThePasswordIsRequired }, Ok(window));
            Text(window, "txtPassword", "pw");
            Assert.Equal(new[] { MsgResources.SecretKeyIsRequired }, Ok(window));
            // No refusal wrote the settings file.
            Assert.False(File.Exists(XmlFileHelper.PathOf("UserSettings.xml")));

            Text(window, "txtSecretKey", "key");
            Assert.Empty(Ok(window));
            Assert.Equal(("bob", "pw", "key"), (Saved().OnePasswordUsername, Saved().OnePasswordPassword, Saved().OnePasswordSecretKey));
            window.Destroy();
        }

        [Fact]
        public void PMProTokensAreAddedInTheEditorAndSaved()
        {
            // The user settings in memory are seeded with one token for "ann" on "ws1" that has no
            // token text, for the duplicate check below.
            DataSourceManager.UserSettings.PMProTokenArray = new[] { new PMProToken { UserName = "ann", Workstation = "ws1" } };
            var window = new PMProMyAccountSettingsWindow(false);
            string[] messages = null;

            // Queued before OnAdd so that it runs while the editor opened by OnAdd is shown. It
            // first repeats the existing user and workstation, which is refused, then changes the
            // workstation and adds a token, which is accepted.
            GLib.Idle.Add(() =>
            {
                var editor = Open<PMProAccountEditorWindow>();
                Text(editor, "txtUsername", "ann");
                Text(editor, "txtWorkstation", "ws1");
                messages = Ok(editor);
                Text(editor, "txtWorkstation", "ws2");
                Text(editor, "txtToken", "t2");
                Call(editor, "OnOk");
                return false;
            });
            Call(window, "OnAdd");

            Assert.Equal(new[] { MsgResources.ThisNameAlreadyExists }, messages);
            Assert.Equal(ResponseType.Ok, Run(window, Get<Button>(window, "butOk").Click));
            // The existing token is kept and the new one is added after it. Its empty token text
            // shows up as the trailing "/".
            Assert.Equal(new[] { "ann/ws1/", "ann/ws2/t2" }, Saved().PMProTokenArray.Select(t => t.UserName + "/" + t.Workstation + "/" + t.Token));
        }

        [Fact]
        public void PasswordstateLinkedModeNeedsACredential()
        {
            var credential = new Connection { Name = "Admin", ConnectionType = ConnectionType.Credential };
            Entries(credential, new Connection { Name = "Web", ConnectionType = ConnectionType.Browser });
            var window = new PasswordStateMyAccountSettingsWindow();
            var mode = Get<ComboBox>(window, "cbCredentialsMode");
            // In the default mode the user name is shown and the credential picker is hidden;
            // Linked swaps the two.
            Assert.True(Get<Entry>(window, "txtUsername").Visible);
            Assert.False(Get<ComboBox>(window, "cbCredential").Visible);

            Select(mode, CredentialMode.Linked);
            Assert.False(Get<Entry>(window, "txtUsername").Visible);
            Assert.True(Get<ComboBox>(window, "cbCredential").Visible);
            Assert.Equal(new[] { MsgResources.CredentialIsRequired }, Ok(window));
            Assert.False(File.Exists(XmlFileHelper.PathOf("UserSettings.xml")));
            // After the refusal there is no file, and the mode in memory is still not Linked.
            Assert.NotEqual(CredentialMode.Linked, DataSourceManager.UserSettings.PasswordstateCredentialMode);

            // The credential combo keeps the Connection object itself in column 1, so the entry is
            // matched by object equality.
            Select(Get<ComboBox>(window, "cbCredential"), ConnectionManager.Connections.Single(c => c.Name == "Admin"));
            Text(window, "txtUsername", "typed");
            Assert.Empty(Ok(window));
            // In Linked mode the saved user name is empty even though text was typed, and the
            // credential is stored by its ID as a string.
            Assert.Equal((CredentialMode.Linked, credential.ID.ToString(), ""), (Saved().PasswordstateCredentialMode, Saved().PasswordstateCredentialID, Saved().PasswordstateUsername));

            window = new PasswordStateMyAccountSettingsWindow();
            // A new window reads the saved link back and selects the linked entry again.
            Assert.Equal("Admin", ((Connection)Get<ComboBox>(window, "cbCredential").Model.GetValue(GetActive(Get<ComboBox>(window, "cbCredential")), 1)).Name);
            window.Destroy();
        }

        private static TreeIter GetActive(ComboBox combo)
        {
            // When no row is active, the iterator that comes back is the default one.
            combo.GetActiveIter(out var iter);
            return iter;
        }

        [Fact]
        public void PleasantWithoutEntrySavesBothGroups()
        {
            // With no entry, OK is enabled once there is a user name together with either the
            // service URL or the password.
            var window = new PleasantPasswordServerMyAccountSettingsWindow(null);
            var ok = Get<Button>(window, "butOk");
            Text(window, "txtUsername", "bob");
            Assert.False(ok.Sensitive);
            Text(window, "txtServiceUrl", "pleasant.local");
            Assert.True(ok.Sensitive);
            Text(window, "txtServiceUrl", "");
            Text(window, "txtPassword", "pw");
            Assert.True(ok.Sensitive);
            Text(window, "txtServiceUrl", "pleasant.local");
            Get<SpinButton>(window, "spinPort").Value = 10010;

            Assert.Equal(ResponseType.Ok, Run(window, ok.Click));
            // The port is saved as a decimal.
            Assert.Equal(("pleasant.local", 10010m, "bob", "pw"), (Saved().PleasantPasswordServerWebUrl, Saved().PleasantPasswordServerPort, Saved().PleasantPasswordServerUserName, Saved().PleasantPasswordServerPassword));
        }

        [Fact]
        public void PleasantWithEntryWritesOnlyTheGroupsItTakesFromMyAccount()
        {
            // The global URL is seeded so the test can show that the entry's own URL never
            // overwrites it.
            DataSourceManager.UserSettings.PleasantPasswordServerWebUrl = "global.local";
            var entry = new CredentialsConnection { UseMyAccountSettingsForHost = false, PleasantPasswordServerWebUrl = "own.local", PleasantPasswordServerPort = 443 };
            entry.PleasantPasswordServerUserName = "own";
            entry.PleasantPasswordServerPassword = "own-pw";
            var window = new PleasantPasswordServerMyAccountSettingsWindow(entry);
            // An entry that does not use my account settings for the host shows its own URL, locks
            // that field and disables Clear.
            Assert.Equal("own.local", Get<Entry>(window, "txtServiceUrl").Text);
            Assert.False(Get<Entry>(window, "txtServiceUrl").Sensitive);
            Assert.False(Get<Button>(window, "butClear").Sensitive);

            var ok = Get<Button>(window, "butOk");
            Text(window, "txtUsername", "bob");
            // Here the user name alone is not enough; OK needs the password as well.
            Assert.False(ok.Sensitive);
            Text(window, "txtPassword", "pw");
            Assert.True(ok.Sensitive);
            Assert.Equal(ResponseType.Ok, Run(window, ok.Click));
            // Only the credential group is written. The host group on disk keeps the global URL
            // and port 10001, not the entry's own URL and port 443.
            Assert.Equal(("global.local", 10001m, "bob"), (Saved().PleasantPasswordServerWebUrl, Saved().PleasantPasswordServerPort, Saved().PleasantPasswordServerUserName));

            // An entry using none of the groups writes nothing.
            entry.UseMyAccountSettings = false;
            window = new PleasantPasswordServerMyAccountSettingsWindow(entry);
            // The file is removed first, so its absence afterwards shows the second OK wrote
            // nothing.
            File.Delete(XmlFileHelper.PathOf("UserSettings.xml"));
            Assert.Equal(ResponseType.Ok, Run(window, Get<Button>(window, "butOk").Click));
            Assert.False(File.Exists(XmlFileHelper.PathOf("UserSettings.xml")));
        }

        [Fact]
        public void UntickedTypesAreExcluded()
        {
            var descriptors = ConnectionTypeManager.GetDescriptors();
            // SFTP starts out excluded, so the result below shows that earlier exclusions are
            // kept.
            var window = new ExcludedTypeOptionsWindow(descriptors, ItemTypeEnum.Tool) { ExcludedTypes = new[] { "SFTP" } };
            var sorted = Get<TreeModelSort>(window, "sortedModel");
            // The system type never appears in the list.
            Assert.DoesNotContain(descriptors.Single(d => d.IsSystem).Name, Names(sorted));

            Get<Entry>(window, "txtSearch").Text = "ssh";
            // The search "ssh" leaves only SSHShell; SFTP does not match.
            Assert.Equal(new[] { "SSHShell" }, Names(sorted));
            // Path "0" is the first row of the filtered list, SSHShell, which gets unticked.
            Toggle(window, "0");
            Get<Entry>(window, "txtSearch").Text = "";

            Assert.Equal(ResponseType.Ok, Run(window, () => Call(window, "OnOk")));
            // The result is the earlier exclusion plus the one unticked now.
            Assert.Equal(new[] { "SFTP", "SSHShell" }, window.ExcludedTypes.OrderBy(t => t));
        }

        private static string[] Names(ITreeModel model)
        {
            var names = new System.Collections.Generic.List<string>();
            // Column 2 of the model holds the type name.
            model.Foreach((m, path, iter) => { names.Add((string)m.GetValue(iter, 2)); return false; });
            return names.ToArray();
        }

        /// <summary>
        /// Clicks the tick of the row at <paramref name="path"/> of the shown list.
        /// </summary>
        private static void Toggle(object window, string path) =>
            window.GetType().GetMethod("OnToggleAvailable", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, new ToggledArgs { Args = new object[] { path } } });
    }
}
