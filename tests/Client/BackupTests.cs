/*
 * Drives the online backup windows and the command-line Backup entry through their GTK widgets.
 * Results are checked in the saved data-source list, the backup history and the current
 * connections. Every test starts from one XML data source, backed up under the name Office, made
 * current and filled with the entries Web and Files. The helpers take a backup and then swap in a
 * different entry set, so a later restore shows as the entries changing back. Steps that must run
 * after a nested dialog opens are queued with GLib.Idle.Add before the call that opens it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client.Windows;
using Client.Windows.Select;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Stubs;
using Daldevel.Utils;
using Gtk;
using Xunit;
using static Tests.Client.Gui;

namespace Tests.Client
{
    /// <summary>
    /// The online backup subscription, history and restore wizard, then their rules.
    /// </summary>
    public class BackupTests
    {
        /// <summary>
        /// One object shared by every helper. Its OnlineBackupDataSourceName, Office, is the key
        /// under which the backup history is read.
        /// </summary>
        private readonly XmlConnectionDataSource dataSource = new XmlConnectionDataSource { Name = "Local", OnlineBackupDataSourceName = "Office" };

        /// <summary>
        /// A fresh data folder, a signed-in account and a current local data source holding Web and Files.
        /// </summary>
        public BackupTests()
        {
            Start();
            // Resets this static flag because some tests set it to true; each test starts
            // unsubscribed.
            OnlineBackupSubscription.IsPaid = false;
            UIService.ViewMode = ViewMode.DataSource;
            CloudSignIn.CompleteSignIn("tester");
            // RDMOManager.Login returns at once when CloudSignIn already holds an account.
            RDMOManager.Login();
            DataSourceManager.DataSources.Add(this.dataSource);
            // Registered and made current before any entries are written, so SetEntries reloads
            // into the current connection list.
            ConnectionManager.DataSource = this.dataSource;
            this.dataSource.Login();
            SetEntries("Web", "Files");
        }

        private void SetEntries(params string[] names)
        {
            // Replaces the stored entries completely and reloads them, so
            // ConnectionManager.Connections then holds exactly these names.
            this.dataSource.SaveConnections(names.Select(n => new Connection { Name = n }).ToArray());
            ConnectionManager.LoadConnections(this.dataSource);
        }

        /// <summary>
        /// Sorted so that assertions do not depend on storage order.
        /// </summary>
        private static string[] Names(IEnumerable<Connection> connections) => connections.Select(c => c.Name).OrderBy(n => n).ToArray();

        /// <summary>
        /// Backs the current data source up as the wizard does and opens the wizard on that backup.
        /// </summary>
        private RDMOBackupRestoreWizardWindow Wizard()
        {
            // Backs up the root connection together with the entries; the last argument is passed
            // through unchanged.
            BackupManager.BackupForce(this.dataSource, new[] { RootConnectionManager.RootConnection }.Concat(ConnectionManager.Connections).ToArray(), 2);
            // Changing the entries after the backup lets a restore be told apart from doing
            // nothing: restored names are Files and Web, the live one is Other.
            SetEntries("Other");
            // Last() takes the newest history item stored under Office.
            return new RDMOBackupRestoreWizardWindow(BackupManager.GetHistory("Office").Last());
        }

        /// <summary>
        /// Reads DataSources.xml from disk, so assertions see what was saved rather than the object
        /// in memory. Single throws if no entry matches or more than one does.
        /// </summary>
        private static BaseConnectionDataSource Saved(Func<BaseConnectionDataSource, bool> match) => XmlFileHelper.Load<List<BaseConnectionDataSource>>("DataSources.xml").Single(match);

        [Fact]
        public void SignInPickTheBackupAndSaveItsName()
        {
            // One backup gives the selector a row to show.
            BackupManager.BackupForce(this.dataSource, ConnectionManager.Connections, 2);
            RDMOManager.Logout();
            OnlineBackupSubscription.IsPaid = true;
            CloudSignIn.CompleteSignIn("tester");
            // After signing out, paying and signing in again, the name is cleared so the window
            // has to get Office back through the selector.
            this.dataSource.OnlineBackupDataSourceName = string.Empty;
            var window = new RDMOBackupSubscriptionWindow();

            Call(window, "OnLogin");
            Assert.Equal("tester", Get<Label>(window, "lblAccount").Text);
            // Queued before the click that opens the selector, so it runs once that dialog is
            // showing; it picks row 0 and confirms.
            GLib.Idle.Add(() =>
            {
                var select = Open<SelectRDMOBackupDataSourceWindow>();
                Get<TreeView>(select, "listDataSources").Selection.SelectPath(new TreePath("0"));
                Get<Button>(select, "butOk").Click();
                return false;
            });
            Get<Button>(window, "butSelectBackupName").Click();

            Assert.Equal(ResponseType.Ok, Run(window, () => Call(window, "OnOk")));
            // OK is expected to save the picked name, which is read back from DataSources.xml.
            Assert.Equal("Office", Saved(d => d.ID == this.dataSource.ID).OnlineBackupDataSourceName);
        }

        [Fact]
        public void PickingANameNeedsSignInAndAPaidSubscription()
        {
            var window = new RDMOBackupSubscriptionWindow();
            var select = Get<Button>(window, "butSelectBackupName");
            // The constructor signed in but left the subscription unpaid, so the picker starts
            // disabled.
            Assert.False(select.Sensitive);

            OnlineBackupSubscription.IsPaid = true;
            Call(window, "OnLogin");
            // Signing in with a paid subscription enables it.
            Assert.True(select.Sensitive);
            Call(window, "OnLogout");
            // Signing out disables it again and shows the login button.
            Assert.False(select.Sensitive);
            Assert.True(Get<Button>(window, "butLogin").Visible);
            window.Destroy();
        }

        [Fact]
        public void NameIsSavedAndTheBackupTypeDefaultsOnlyWithAName()
        {
            var window = new RDMOBackupSubscriptionWindow();
            // With an empty name, OK is expected to leave the backup type at None.
            Get<Entry>(window, "txtBackupName").Text = string.Empty;
            Run(window, () => Call(window, "OnOk"));
            Assert.Equal(BackupConnectionType.None, Saved(d => d.ID == this.dataSource.ID).BackupConnectionType);

            window = new RDMOBackupSubscriptionWindow();
            // A non-empty name stores OnlineBackup as the backup type along with the name.
            Get<Entry>(window, "txtBackupName").Text = "Home";
            Run(window, () => Call(window, "OnOk"));
            var saved = Saved(d => d.ID == this.dataSource.ID);
            Assert.Equal("Home", saved.OnlineBackupDataSourceName);
            Assert.Equal(BackupConnectionType.OnlineBackup, saved.BackupConnectionType);
        }

        [Fact]
        public void ABackupIsListedAndRestoresToTheCurrentDataSource()
        {
            // The same backup-then-replace steps as Wizard, written inline because this restore
            // starts from the history window.
            BackupManager.BackupForce(this.dataSource, new[] { RootConnectionManager.RootConnection }.Concat(ConnectionManager.Connections).ToArray(), 2);
            SetEntries("Other");
            var history = new RDMOBackupHistoryWindow(RDMOBackupHistoryWindow.BackupHistoryMode.Restore);
            Get<TreeView>(history, "listHistory").Selection.SelectPath(new TreePath("0"));
            // History IDs start at 1 for the first backup.
            Assert.Equal(1, history.SelectedHistory.ID);

            Run(history, () =>
            {
                GLib.Idle.Add(() =>
                {
                    var wizard = Open<RDMOBackupRestoreWizardWindow>();
                    // Turning off backup-before-restore keeps the history at one item, which the
                    // last assertion checks.
                    Get<CheckButton>(wizard, "chkBackupBeforeRestore").Active = false;
                    Call(wizard, "OnOk");
                    return false;
                });
                Get<Button>(history, "butOk").Click();
            });

            // The current data source holds the backed-up names again instead of Other.
            Assert.Equal(new[] { "Files", "Web" }, Names(ConnectionManager.Connections));
            Assert.Single(BackupManager.GetHistory("Office"));
        }

        [Fact]
        public void OkNeedsAHistoryAndTheTargetsInputAndTheMasterKeyFollowsTheFileOption()
        {
            // With no history item, OK stays disabled.
            var empty = new RDMOBackupRestoreWizardWindow(null);
            empty.Show();
            Assert.False(Get<Button>(empty, "butOk").Sensitive);
            empty.Destroy();

            var window = Wizard();
            var ok = Get<Button>(window, "butOk");
            var key = Get<Entry>(window, "txtMasterKey");
            var keyWidgets = Get<SizeGroup>(window, "sgMasterKey").Widgets;
            window.Show();
            Assert.True(ok.Sensitive);
            // The default target is the current data source, where every master key widget is
            // disabled.
            Assert.All(keyWidgets, w => Assert.False(w.Sensitive));

            Get<RadioButton>(window, "radAddNewDataSource").Active = true;
            // Choosing a new data source makes a name required before OK is enabled.
            Assert.False(ok.Sensitive);
            Get<Entry>(window, "txtName").Text = "New";
            Assert.True(ok.Sensitive);

            Get<RadioButton>(window, "radFileWithEncryption").Active = true;
            // Encrypted file output enables the master key widgets and also requires a key.
            Assert.False(ok.Sensitive);
            Assert.All(keyWidgets, w => Assert.True(w.Sensitive));
            key.Text = "k";
            Assert.True(ok.Sensitive);

            Get<RadioButton>(window, "radCurrentDataSource").Active = true;
            // Going back to the current data source disables the key widgets again.
            Assert.All(keyWidgets, w => Assert.False(w.Sensitive));
            window.Destroy();
        }

        [Fact]
        public void BackupBeforeRestoreKeepsTheReplacedEntries()
        {
            var window = Wizard();
            // Backup-before-restore is left at its default here, so OK first backs up the entries
            // about to be replaced.
            Assert.Equal(ResponseType.Ok, Run(window, () => Call(window, "OnOk")));

            var histories = BackupManager.GetHistory("Office");
            // That pre-restore backup becomes history item 2, beside the restored item 1.
            Assert.Equal(new[] { 1, 2 }, histories.Select(h => h.ID));
            // Backup 2 holds Local and Other, the state just before the restore, while the current
            // entries return to Files and Web.
            Assert.Equal(new[] { "Local", "Other" }, Names(OnlineBackupService.Load("tester", "Office", "2")));
            Assert.Equal(new[] { "Files", "Web" }, Names(ConnectionManager.Connections));
        }

        [Fact]
        public void RestoreToANewDataSourceDefinesItWithTheBackupsEntries()
        {
            var window = Wizard();
            Get<RadioButton>(window, "radAddNewDataSource").Active = true;
            Get<Entry>(window, "txtName").Text = "Restored";
            Assert.Equal(ResponseType.Ok, Run(window, () => Call(window, "OnOk")));

            // The new data source, found by name in DataSources.xml, gets the backup's entries,
            // and the current one keeps Other.
            Assert.Equal(new[] { "Files", "Web" }, Names(Saved(d => d.Name == "Restored").GetConnections()));
            Assert.Equal(new[] { "Other" }, Names(ConnectionManager.Connections));
        }

        [Fact]
        public void CreateAccountLinkOpensTheAccountPage()
        {
            // Resolves ../../../../stubs from the test binaries folder and puts it first on PATH,
            // using ':' as on Unix-like systems, so a program launched by name to open the link is
            // looked up there first.
            var stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            var window = new RDMOBackupSubscriptionWindow();
            Get<LinkButton>(window, "lnkCreateAccount").Click();
            var opened = XmlFileHelper.PathOf("OpenedUrls.txt");
            // Polls up to 100 times at 50 ms, about five seconds, since the launched program
            // writes OpenedUrls.txt outside the test's own flow.
            for (int i = 0; i < 100 && !File.Exists(opened); i++)
                System.Threading.Thread.Sleep(50);
            Assert.Contains("account", File.ReadAllText(opened));
            window.Destroy();
        }

        [Fact]
        public void BackupWhileSignedOutShowsTheErrorInsteadOfThrowing()
        {
            RDMOManager.Logout();
            // Signed out, the Backup command is expected to show exactly one message instead of
            // throwing.
            Assert.Single(Messages(() => global::Client.Program.Main(new[] { "Backup" })));
            CloudSignIn.CompleteSignIn("tester");
            // Signed in again, it shows no message and adds one history item.
            Assert.Empty(Messages(() => global::Client.Program.Main(new[] { "Backup" })));
            Assert.Single(BackupManager.GetHistory("Office"));
        }

        [Fact]
        public void BackupStartCountsChildrenAsTheWizardDoes()
        {
            // One child on the first entry makes the count differ depending on whether nested
            // entries are counted.
            ConnectionManager.Connections[0].Children = new[] { new Connection { Name = "Child" } };
            global::Client.Program.Main(new[] { "Backup" });
            // The two top-level entries plus the child give the expected 3.
            Assert.Equal(3, BackupManager.GetHistory("Office").Single().EntryCount);
        }
    }
}
