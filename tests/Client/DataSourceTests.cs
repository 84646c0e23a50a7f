/*
 * Exercises data-source editor views and data-source settings pages directly. Tests set widgets by
 * name and call handlers by name, then check the edited object, DataSources.xml, or the settings
 * file of that data source. Helpers register a data source, read it or its settings back from
 * disk, save through the editor's OK, pick a combo value through its model, and answer a selector
 * dialog from a timer. Validation tests capture the messages shown during Save and expect exactly
 * one MsgResources text per failing field, in the order the view checks them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client.Interfaces;
using Client.Views.DataSources;
using Client.Views.DataSourceSettings.ApplicationDataSourceSettings;
using Client.Windows;
using Client.Windows.Select;
using Daldevel.Cloud.ApiWrapper.Models;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Stubs;
using Daldevel.Utils;
using Gtk;
using Xunit;
using static Tests.Client.Gui;

namespace Tests.Client
{
    /// <summary>
    /// Data source views in the data source editor and settings pages in the settings window, then their rules.
    /// </summary>
    public class DataSourceTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Start runs before each one.
        /// </summary>
        public DataSourceTests() => Start();

        private static T Add<T>(T dataSource) where T : BaseConnectionDataSource
        {
            // Tests that read back through Stored or open an editor register the data source here;
            // those checking only the object in memory skip it.
            DataSourceManager.DataSources.Add(dataSource);
            return dataSource;
        }

        /// <summary>
        /// Matches by ID and then casts back to T, so the stored entry must deserialize as the same
        /// subclass or the cast throws.
        /// </summary>
        private static T Stored<T>(T dataSource) where T : BaseConnectionDataSource =>
            (T)XmlFileHelper.Load<List<BaseConnectionDataSource>>("DataSources.xml").Single(d => d.ID == dataSource.ID);

        /// <summary>
        /// Settings are kept in a separate file, DataSourceSettings/&lt;ID&gt;.xml. Load gives a
        /// default instance if that file was never written.
        /// </summary>
        private static DataSourceSettings StoredSettings(BaseConnectionDataSource dataSource) =>
            XmlFileHelper.Load<DataSourceSettings>(Path.Combine("DataSourceSettings", dataSource.ID + ".xml"));

        /// <summary>
        /// Saves the data source through the editor's OK.
        /// </summary>
        private static void Ok(DataSourceEditorWindow editor) => Assert.Equal(ResponseType.Ok, Run(editor, () => Call(editor, "OnOk")));

        /// <summary>
        /// Walks the combo's model and selects the first row whose column 1 equals value.
        /// object.Equals compares boxed enum values by value, and returning true stops Foreach. If
        /// no row matches, the selection stays unchanged.
        /// </summary>
        private static void Select(ComboBox combo, object value) => combo.Model.Foreach((model, path, iter) =>
        {
            if (!Equals(model.GetValue(iter, 1), value))
                return false;
            combo.SetActiveIter(iter);
            return true;
        });

        /// <summary>
        /// Once a dialog of type <typeparamref name="T"/> shows, picks its first row of <paramref name="list"/>
        /// and answers OK; returns what the list showed.
        /// </summary>
        private static List<string> PickFirst<T>(string list) where T : Window
        {
            var shown = new List<string>();
            // Checks every 20 ms from the main loop. Returning true keeps the timer until a
            // visible T appears; returning false removes it after one answer.
            GLib.Timeout.Add(20, () =>
            {
                var window = Window.ListToplevels().OfType<T>().FirstOrDefault(w => w.Visible);
                if (window == null)
                    return true;
                var view = Get<TreeView>(window, list);
                // Records column 0 of every row before selecting, so the caller can check the
                // whole list and not only the picked row.
                view.Model.Foreach((model, path, iter) => { shown.Add((string)model.GetValue(iter, 0)); return false; });
                view.Selection.SelectPath(new TreePath("0"));
                Call(window, "OnOk");
                return false;
            });
            // The list is filled only when the timer fires, so callers read it after the call that
            // opens the dialog has returned.
            return shown;
        }

        [Fact]
        public void DriveDataSourceIsStoredWithTheDodSuffix()
        {
            var dataSource = Add(new DaldevelOnlineDriveConnectionDataSource { Name = "Drive" });
            var editor = new DataSourceEditorWindow(dataSource);
            var view = Get<DODConnectionView>(editor, "view");
            Get<Entry>(view, "txtUsername").Text = "alice";
            Get<Entry>(view, "txtFilename").Text = "vault";

            // Saving through the editor also writes DataSources.xml, which Stored reads next.
            Ok(editor);

            var stored = Stored(dataSource);
            Assert.Equal("alice", stored.UserName);
            // The bare name vault is stored with the .dod suffix added.
            Assert.Equal("vault.dod", stored.FileName);
        }

        [Fact]
        public void BrowseListsTheDriveFilesAndTakesThePickedOne()
        {
            CloudSignIn.CompleteSignIn("alice");
            // An empty file in alice's drive folder gives the selector one row to list.
            File.WriteAllText(CloudDrive.GetFilePath("alice", "My Vault.dod"), string.Empty);
            var view = new DODConnectionView(new DaldevelOnlineDriveConnectionDataSource(), false);
            Get<Entry>(view, "txtUsername").Text = "alice";

            // Queued before OnBrowseFile opens the selector.
            var shown = PickFirst<OnlineDriveSelectorWindow>("tvDataSources");
            Call(view, "OnBrowseFile");

            Assert.Equal(new[] { "My Vault.dod" }, shown);
            // The picked name already ends in .dod, so it is taken unchanged.
            Assert.Equal("My Vault.dod", Get<Entry>(view, "txtFilename").Text);
        }

        [Fact]
        public void NameAndAValidFileNameAreRequired()
        {
            var view = new DODConnectionView(new DaldevelOnlineDriveConnectionDataSource(), false);
            var name = Get<Entry>(view, "txtName");
            var fileName = Get<Entry>(view, "txtFilename");

            // Each Save fails with exactly one message. Filling one field shows the next check:
            // name first, then file name, then a file name with a slash is rejected.
            Assert.Equal(new[] { MsgResources.TheDataSourceNameIsRequired }, Messages(() => Assert.False(view.Save())));
            name.Text = "D";
            Assert.Equal(new[] { MsgResources.TheFilenameIsRequired }, Messages(() => Assert.False(view.Save())));
            fileName.Text = "team/vault";
            Assert.Equal(new[] { MsgResources.TheFileNameIsInvalid }, Messages(() => Assert.False(view.Save())));
        }

        [Fact]
        public void ApplicationPasswordOnlyInItsModeAndPromptOnlyInTheDefaultOne()
        {
            var dataSource = new DaldevelOnlineDriveConnectionDataSource { Name = "D", FileName = "a.dod", ApplicationPassword = "old" };
            var view = new DODConnectionView(dataSource, false);
            Get<CheckButton>(view, "chkPromptForCredentials").Active = true;
            Get<Entry>(view, "txtApplicationPassword").Text = "app";

            Assert.True(view.Save());
            // In the default mode the typed application password is discarded and stored empty,
            // while the credential prompt is kept.
            Assert.Equal(string.Empty, dataSource.ApplicationPassword);
            Assert.True(dataSource.AlwaysAskForPassword);

            // Switching to ApplicationPassword keeps the typed password and turns the prompt off
            // on the next save.
            Select(Get<ComboBox>(view, "cbConnectionMode"), RDMOConnectionMode.ApplicationPassword);
            Assert.True(view.Save());
            Assert.Equal("app", dataSource.ApplicationPassword);
            Assert.False(dataSource.AlwaysAskForPassword);
        }

        [Fact]
        public void OfflineCacheTurnsDirtyWhenTheFileOrTheOfflineOptionChanges()
        {
            var dataSource = new DaldevelOnlineDriveConnectionDataSource { Name = "D", FileName = "a.dod", OfflineMode = OfflineMode.Manually };
            var view = new DODConnectionView(dataSource, false);
            Assert.True(view.Save());
            // Saving with nothing changed leaves the offline cache clean.
            Assert.False(dataSource.IsOfflineCacheDirty);

            Get<CheckButton>(view, "chkAllowOfflineMode").Active = false;
            Assert.True(view.Save());
            Assert.True(dataSource.IsOfflineCacheDirty);
            // Turning offline mode off marks the cache dirty and stores AutomaticSnapshotOnSave as
            // the offline mode.
            Assert.Equal(OfflineMode.AutomaticSnapshotOnSave, dataSource.OfflineMode);

            // A separate object, so the dirty flag from the first part cannot carry over into the
            // file-name check.
            var renamed = new DaldevelOnlineDriveConnectionDataSource { Name = "D", FileName = "a.dod" };
            var renamedView = new DODConnectionView(renamed, false);
            Get<Entry>(renamedView, "txtFilename").Text = "b.dod";
            Assert.True(renamedView.Save());
            Assert.True(renamed.IsOfflineCacheDirty);
        }

        [Fact]
        public void ValidatedAccountIsStoredOnlyOnSaveAndClearingDropsIt()
        {
            // Puts token-1 in the data-folder file that the validation step is expected to read.
            File.WriteAllText(XmlFileHelper.PathOf("GoogleDriveSignIn.txt"), "token-1");
            var dataSource = new GoogleDriveConnectionDataSource { Name = "GD" };
            var view = new GoogleDriveConnectionView(dataSource, false);
            // Without a file name, Save fails with the file-name message and stores nothing.
            Assert.Equal(new[] { MsgResources.TheDataSourceFilenameIsRequired }, Messages(() => Assert.False(view.Save())));

            Call(view, "OnValidateGoogleDrive");
            Assert.False(Get<Button>(view, "butValidateGoogleDrive").Visible);
            // Validation alone leaves the stored token empty and hides the validate button; only a
            // successful Save copies token-1 in.
            Assert.Equal(string.Empty, dataSource.GoogleDriveConnection.RefreshToken);
            Get<Entry>(view, "txtFilename").Text = "rdm.xml";
            Assert.True(view.Save());
            Assert.Equal("token-1", dataSource.GoogleDriveConnection.RefreshToken);

            Call(view, "OnClearValidation");
            Assert.True(view.Save());
            // After clearing, Save sets the token to null, not to an empty string.
            Assert.Null(dataSource.GoogleDriveConnection.RefreshToken);
        }

        [Fact]
        public void BrowseHostPicksOneOfTheAccountsHubs()
        {
            CloudSignIn.CompleteSignIn("alice");
            // Saves one hub for alice under Cloud/Hubs; XmlFileHelper.Save creates the folders.
            XmlFileHelper.Save(Path.Combine("Cloud", "Hubs", "alice.xml"), new List<UserService> { new UserService { Name = "Team", Url = "https://team.hub.example" } });
            var view = new HubConnectionView(new HubConnectionDataSource { Name = "H" }, false);
            Get<Entry>(view, "txtUsername").Text = "alice";

            var shown = PickFirst<SelectHubDataSourceWindow>("tvHubs");
            Call(view, "OnBrowseHost");

            Assert.Equal(new[] { "Team" }, shown);
            // The list shows the hub's Name, and picking it fills the host with its Url.
            Assert.Equal("https://team.hub.example", Get<Entry>(view, "txtHost").Text);
        }

        [Fact]
        public void CancelledSignInKeepsTheHostWhichIsTrimmedAndRequired()
        {
            var dataSource = new HubConnectionDataSource { Name = "H", UserName = "bob", HubHost = "https://old.example", AutoRefreshInterval = 30 };
            var view = new HubConnectionView(dataSource, false);
            var host = Get<Entry>(view, "txtHost");

            // No sign-in is completed and no answer is queued, so the host is expected to keep its
            // old value.
            Call(view, "OnBrowseHost");
            Assert.Equal("https://old.example", host.Text);

            host.Text = "  ";
            // A host made only of spaces counts as empty.
            Assert.Equal(new[] { MsgResources.TheHostIsRequired }, Messages(() => Assert.False(view.Save())));
            host.Text = " https://new.example ";
            Get<CheckButton>(view, "chkAutoRefresh").Active = false;
            Assert.True(view.Save());
            Assert.Equal("https://new.example", dataSource.HubHost);
            // The padded host is stored trimmed. Unchecking auto refresh stores an interval of 0
            // in place of 30.
            Assert.Equal(0, dataSource.AutoRefreshInterval);
        }

        [Fact]
        public void PersonalHubIsStoredAndNeedsAUserAndAnOfflineOneOpensReadOnly()
        {
            var dataSource = Add(new HubPersonalConnectionDataSource { Name = "P" });
            var editor = new DataSourceEditorWindow(dataSource);
            var view = Get<HubPersonalConnectionView>(editor, "view");
            // The view validates before any save: without a user name it reports
            // TheUserNameIsRequired.
            Assert.Equal(new[] { MsgResources.TheUserNameIsRequired }, Messages(() => Assert.False(view.Save())));
            Get<Entry>(view, "txtUsername").Text = "carol";
            Get<Entry>(view, "txtServer").Text = "https://p.example";

            Ok(editor);

            Assert.Equal("carol", Stored(dataSource).UserName);
            Assert.Equal("https://p.example", Stored(dataSource).Server);

            var readOnly = new DataSourceEditorWindow(new HubPersonalConnectionDataSource { Name = "P", IsOffline = true });
            // An offline data source opens with its name field not editable.
            Assert.False(Get<Entry>(Get<HubPersonalConnectionView>(readOnly, "view"), "txtName").IsEditable);
            readOnly.Destroy();
        }

        [Fact]
        public void DataSourceWithoutAnEditorViewGetsAMessage()
        {
            Add(new XmlConnectionDataSource { Name = "Local" });
            // Main with DataSource and a name opens the editor for that data source. An XML data
            // source has no editor view, so one message naming its type is expected.
            Assert.Equal(new[] { "No editor for a XmlConnectionDataSource." }, Messages(() => global::Client.Program.Main(new[] { "DataSource", "Local" })));
        }

        [Fact]
        public void TestConnectionSucceedsForAKnownUserAndFailsForAWrongPassword()
        {
            // Seeds the user list that the test connection checks credentials against.
            XmlFileHelper.Save("RDMSUsers.xml", new List<RDMSServer.User> { new RDMSServer.User { UserName = "bob", Password = "pw" } });
            var dataSource = Add(new RDMSConnectionDataSource { Name = "S", UserName = "bob" });
            var editor = new DataSourceEditorWindow(dataSource);
            var view = Get<RDMSConnectionView>(editor, "view");
            var password = Get<Entry>(view, "txtPassword");

            password.Text = "pw";
            // Each test connection shows exactly one message and uses the password typed in the
            // view.
            Assert.Equal(new[] { MsgResources.ConnectionSuccessful }, Messages(() => Call(view, "OnTestConnection")));
            password.Text = "wrong";
            Assert.Equal(new[] { MsgResources.ConnectionFailed }, Messages(() => Call(view, "OnTestConnection")));
            // Testing never writes the password into the data source; it is still empty after two
            // tests.
            Assert.Equal(string.Empty, dataSource.Password);

            Ok(editor);
            // Only the editor's OK stores the password, even though the last test with it failed.
            Assert.Equal("wrong", Stored(dataSource).Password);
        }

        [Fact]
        public void ServerMustBeAWebAddressOnThisMachine()
        {
            var view = new RDMSConnectionView(new RDMSConnectionDataSource { Name = "S", UserName = "bob" }, false);
            var host = Get<ComboBox>(view, "cbHost").Entry;

            host.Text = "localhost";
            // A bare host with no scheme is rejected as an invalid server URL.
            Assert.Equal(new[] { MsgResources.TheServerUrlIsInvalid }, Messages(() => Assert.False(view.Save())));
        }

        [Fact]
        public void OfflineCopyIsClearedWhenTheUserChangesUnlessNotCaching()
        {
            var dataSource = new RDMSConnectionDataSource { Name = "S", Server = "https://localhost/", UserName = "bob" };
            // The offline copy's path is built from the data source's OfflineKey under the Offline
            // folder in the data folder.
            var copy = XmlFileHelper.PathOf(Path.Combine("Offline", dataSource.OfflineKey + ".xml"));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.WriteAllText(copy, string.Empty);
            var view = new RDMSConnectionView(dataSource, false);
            var user = Get<ComboBox>(view, "cbUsername").Entry;

            Assert.True(view.Save());
            // Saving with the same user keeps the copy.
            Assert.True(File.Exists(copy));
            user.Text = "alice";
            Assert.True(view.Save());
            // Changing the user deletes it.
            Assert.False(File.Exists(copy));

            File.WriteAllText(copy, string.Empty);
            Select(Get<ComboBox>(view, "cbCachingMode"), SessionCachingType.DoNotCache);
            Assert.True(view.Save());
            // With caching set to DoNotCache, the offline mode becomes DoNotUseOfflineMode.
            Assert.Equal(OfflineMode.DoNotUseOfflineMode, dataSource.OfflineMode);
            user.Text = "carol";
            Assert.True(view.Save());
            // In that mode a user change leaves the recreated copy in place.
            Assert.True(File.Exists(copy));
        }

        [Fact]
        public void OnlyAnExistingFileKeepsTheVaultFileAndAnAskedKeyIsNotStored()
        {
            var dataSource = new RDMSConnectionDataSource { PrivateVaultFileName = "old.dod", PrivateVaultMasterKeyPassword = "key" };
            var vault = new PrivateVaultDataSourceView(dataSource);
            Select(Get<ComboBox>(vault, "cbConnectionType"), PrivateVaultConnectionType.ExistingFile);
            Get<CheckButton>(vault, "ckbAlwaysAskMasterKey").Active = true;

            Assert.True(vault.SaveDataSource(dataSource));
            Assert.Equal("old.dod", dataSource.PrivateVaultFileName);
            // ExistingFile keeps the file name, but an always-asked master key is cleared to an
            // empty string.
            Assert.Equal(string.Empty, dataSource.PrivateVaultMasterKeyPassword);

            Select(Get<ComboBox>(vault, "cbConnectionType"), PrivateVaultConnectionType.ParentDataSource);
            Assert.False(Get<Entry>(vault, "txtFilename").Visible);
            Assert.True(vault.SaveDataSource(dataSource));
            // ParentDataSource hides the file field and clears the stored file name on save.
            Assert.Equal(string.Empty, dataSource.PrivateVaultFileName);
        }

        [Fact]
        public void BrowsedVaultFileGetsTheDodSuffix()
        {
            CloudSignIn.CompleteSignIn("alice");
            // A drive file with no extension.
            File.WriteAllText(CloudDrive.GetFilePath("alice", "Team"), string.Empty);
            var vault = new PrivateVaultDataSourceView(new RDMSConnectionDataSource());

            var shown = PickFirst<OnlineDriveSelectorWindow>("tvDataSources");
            Call(vault, "OnFilenameBrowse");

            Assert.Equal(new[] { "Team" }, shown);
            // The browsed name gets .dod appended, so Team becomes Team.dod.
            Assert.Equal("Team.dod", Get<Entry>(vault, "txtFilename").Text);
        }

        [Fact]
        public void ApplicationSettingsAreSavedByTheSettingsWindow()
        {
            // Makes the edited data source the current one as well.
            var dataSource = ConnectionManager.DataSource = new RDMSConnectionDataSource { Name = "S" };
            var window = new DataSourceSettingsWindow(dataSource);
            // Reads the window's pages array by name; page 0 is expected to hold the idle-lock and
            // quick-connect controls.
            var page = Get<ISettingPage[]>(window, "pages")[0];
            Get<CheckButton>(page, "chkOnIdle").Active = true;
            Get<SpinButton>(page, "sbLockOnIdleTimeOut").Value = 15;
            Get<CheckButton>(page, "chkDisableQuickConnect").Active = true;

            Assert.Equal(ResponseType.Ok, Run(window, () => Call(window, "OnOk")));

            var settings = StoredSettings(dataSource);
            // A checked box is stored as DefaultBoolean.True, and the timeout as the spin value
            // 15.
            Assert.Equal(DefaultBoolean.True, settings.AutoLockOnIdle);
            Assert.Equal(15, settings.AutoLockTimeOut);
            Assert.True(settings.DisableQuickConnect);
        }

        [Fact]
        public void ReconnectOnActivityNeedsALockTriggerAndNoGoingOffline()
        {
            var dataSource = ConnectionManager.DataSource = new XmlConnectionDataSource { Name = "L" };
            var page = new ApplicationsDataSourceSettingsView(dataSource);
            Get<CheckButton>(page, "chkAutomaticallyReconnectOnActivity").Active = true;
            Get<SpinButton>(page, "sbLockOnIdleTimeOut").Value = 15;

            Assert.True(page.Save());
            Assert.Equal(DefaultBoolean.False, StoredSettings(dataSource).AutoLockAutomaticallyReconnectOnActivity);
            // With reconnect checked but no lock trigger, reconnect is saved as False and the
            // timeout as 0, even though the spin shows 15.
            Assert.Equal(0, StoredSettings(dataSource).AutoLockTimeOut);

            Get<CheckButton>(page, "chkOnMinimize").Active = true;
            Assert.True(page.Save());
            // Lock on minimize provides a trigger, so reconnect is now saved as True.
            Assert.Equal(DefaultBoolean.True, StoredSettings(dataSource).AutoLockAutomaticallyReconnectOnActivity);

            Get<CheckButton>(page, "chkGoOfflineIfAvailable").Active = true;
            // Going offline disables the reconnect box, and the next save stores False again.
            Assert.False(Get<CheckButton>(page, "chkAutomaticallyReconnectOnActivity").Sensitive);
            Assert.True(page.Save());
            Assert.Equal(DefaultBoolean.False, StoredSettings(dataSource).AutoLockAutomaticallyReconnectOnActivity);
        }

        [Fact]
        public void VariablesAreReplacedOnSaveSoADeletedOneIsDropped()
        {
            var dataSource = ConnectionManager.DataSource = new XmlConnectionDataSource { Name = "L" };
            var settings = dataSource.GetDataSourceSettings().Clone();
            // Two variables saved so the page loads them; row 0 is A.
            settings.DataSourceVariables = new[] { new DataSourceVariable { Name = "A", Value = "1" }, new DataSourceVariable { Name = "B", Value = "2" } };
            DataSourceManager.SaveDataSourceSettings(dataSource, settings);
            var page = new CustomVariablesDataSourceSettingsView(dataSource);
            Get<TreeView>(page, "tvCustomVariables").Selection.SelectPath(new TreePath("0"));

            // The first delete is answered No and must keep the row; the second is answered Yes
            // and removes it.
            Messages(() => Call(page, "OnDelete"), ResponseType.No);
            Messages(() => Call(page, "OnDelete"), ResponseType.Yes);
            Assert.True(page.Save());

            // Save writes the page's whole list, so the deleted A is gone from the file.
            Assert.Equal(new[] { "B" }, StoredSettings(dataSource).DataSourceVariables.Select(v => v.Name));
        }

        [Fact]
        public void EditedVariableReplacesItsRowAndTheOthersStay()
        {
            var dataSource = ConnectionManager.DataSource = new XmlConnectionDataSource { Name = "L" };
            var settings = dataSource.GetDataSourceSettings().Clone();
            // These names include the $ marks.
            settings.DataSourceVariables = new[] { "$A$", "$B$", "$C$" }.Select(n => new DataSourceVariable { Name = n, Value = "1" }).ToArray();
            DataSourceManager.SaveDataSourceSettings(dataSource, settings);
            var page = new CustomVariablesDataSourceSettingsView(dataSource);
            Get<TreeView>(page, "tvCustomVariables").Selection.SelectPath(new TreePath("0"));

            // Queued before OnEdit opens the edit window. Both Open calls are expected to find
            // that same window: one sets the value, the other clicks OK.
            GLib.Idle.Add(() => { Get<Entry>(Open<EditDataSourceVariablesWindow>(), "txtValue").Text = "2"; Get<Button>(Open<EditDataSourceVariablesWindow>(), "butOk").Click(); return false; });
            Call(page, "OnEdit");
            Assert.True(page.Save());

            // The edited A moves to the end with value 2, while B and C keep their order, giving
            // B, C, A.
            Assert.Equal(new[] { "$B$=1", "$C$=1", "$A$=2" }, StoredSettings(dataSource).DataSourceVariables.Select(v => v.Name + "=" + v.Value));
        }

        [Fact]
        public void OfflineModeAndCredentialPromptAreSavedForTheEditedDataSource()
        {
            // A different current data source, to show the page saves to the data source it was
            // given.
            var current = ConnectionManager.DataSource = new XmlConnectionDataSource { Name = "L" };
            var dataSource = new RDMSConnectionDataSource { Name = "S" };
            var page = new OfflineDataSourceSettingsView(dataSource);
            var prompt = Get<CheckButton>(page, "chkPromptForCredentialsBeforeGoingOffline");
            // The prompt option is shown for this data source type.
            Assert.True(prompt.Visible);

            Select(Get<ComboBox>(page, "cbOfflineMode"), OfflineMode.NoExpiration);
            // NoExpiration hides the expiration box.
            Assert.False(Get<Box>(page, "boxExpiration").Visible);
            prompt.Active = true;
            Assert.True(page.Save());

            Assert.Equal(OfflineMode.NoExpiration, StoredSettings(dataSource).OfflineMode);
            Assert.Equal(PromptForOfflinePassword.Yes, StoredSettings(dataSource).PromptForOfflinePassword);
            // The current data source's settings still read Cache, so the page wrote nothing for
            // it.
            Assert.Equal(OfflineMode.Cache, StoredSettings(current).OfflineMode);
        }

        [Fact]
        public void DefaultTemplatePathIsSaved()
        {
            var dataSource = ConnectionManager.DataSource = new XmlConnectionDataSource { Name = "L" };
            var page = new PathsDataSourceSettingsView(dataSource);
            Get<Entry>(page, "txtDefaultTemplates").Text = "/srv/templates";

            Assert.True(page.Save());
            // The typed path is stored exactly as entered.
            Assert.Equal("/srv/templates", StoredSettings(dataSource).DefaultTemplatePath);
        }
    }
}
