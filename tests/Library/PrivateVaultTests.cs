/*
 * Tests the managers library's private vault through PrivateConnectionManager over several data
 * source kinds, along with PrivateKeyManager and the version search. Open points the data folder
 * environment variable at a new temp directory, sets the view mode and installs a logged-in
 * XmlConnectionDataSource as ConnectionManager.DataSource, seeding its private vault when entries
 * are given. UseOnlineDrive then moves the vault to a file on the online drive after a cloud
 * sign-in. The managers are static and read this shared state, so a data source must be set and
 * logged in before Refresh or any query, and tests cannot run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Stubs;
using Daldevel.Utils;
using Xunit;

// Tests share the data folder setting and the managers' static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Library
{
    /// <summary>
    /// The managers library's private vault, private keys and version search, then the rules they rest on.
    /// </summary>
    public class PrivateVaultTests
    {
        /// <summary>
        /// Overrides whose CredentialConnectionID equals this value are the ones migration remaps
        /// to the new entry id; an override with any other id keeps the old one.
        /// </summary>
        private const string PersonalCredential = "245A4245-48E7-4DF5-9C4C-11861D8E1F81";

        /// <summary>
        /// A fresh data folder with a logged-in local data source as the current one, whose private vault holds the entries.
        /// </summary>
        private static XmlConnectionDataSource Open(params Connection[] privateEntries)
        {
            // A GUID-named temp folder per call gives each test its own files; "N" writes the GUID
            // without dashes.
            Environment.SetEnvironmentVariable("DALDEVEL_RDM_DATA", Path.Combine(Path.GetTempPath(), "rdm-tests-" + Guid.NewGuid().ToString("N")));
            // The data source view is set so IsCurrent starts false until a test switches to the
            // private vault view.
            UIService.ViewMode = ViewMode.DataSource;
            var dataSource = new XmlConnectionDataSource();
            ConnectionManager.DataSource = dataSource;
            dataSource.Login();
            // With no entries the vault is never written, so an empty vault is what Refresh and
            // migration see.
            if (privateEntries.Length > 0)
                dataSource.CreatePrivateVaultDataSource().SaveConnections(privateEntries);
            return dataSource;
        }

        /// <summary>
        /// Group defaults to empty, meaning no group, and children are optional.
        /// </summary>
        private static Connection Entry(string name, string group = "", params Connection[] children) => new Connection { Name = name, Group = group, Children = children };

        /// <summary>
        /// Puts the private vault on the online drive of a signed-in account.
        /// </summary>
        private static void UseOnlineDrive(BaseConnectionDataSource dataSource)
        {
            // ExistingFile with a file name stores the vault as that file on the drive; the
            // sign-in as "tester" and the RDMOManager login let the drive be read and written for
            // that user.
            dataSource.PrivateVaultConnectionType = PrivateVaultConnectionType.ExistingFile;
            dataSource.PrivateVaultFileName = "Vault.dod";
            CloudSignIn.CompleteSignIn("tester");
            RDMOManager.Login();
        }

        [Fact]
        public void XmlVaultEntriesAreListedSortedAndMarkedPrivate()
        {
            Open(Entry("Web", "Servers", Entry("Admin")), Entry("Files", "Servers"));

            var connections = PrivateConnectionManager.Connections;

            // Connections are sorted by name, so "Files" comes before "Web" though saved after it.
            Assert.Equal(new[] { "Files", "Web" }, connections.Select(c => c.Name));
            Assert.True(connections.All(c => c.IsPrivate) && connections[1].Children[0].IsPrivate);
            // ConnectionWithSubConnections flattens the list as parents first, then children:
            // "Files", "Web", "Admin".
            Assert.Equal(new[] { "Files", "Web", "Admin" }, PrivateConnectionManager.ConnectionWithSubConnections.Select(c => c.Name));
        }

        [Fact]
        public void OnlineDriveVaultIsSavedOfflineMarkedAndReadOffline()
        {
            var dataSource = Open();
            UseOnlineDrive(dataSource);
            dataSource.CreatePrivateVaultDataSource().SaveConnections(new[] { Entry("Drive entry") });

            var online = PrivateConnectionManager.Connections.Single();
            Assert.True(online.IsPrivate);
            // A drive vault entry takes the signed-in user's id as RepositoryID, and saving
            // records the current cache id on the offline manager.
            Assert.Equal(SecurityManager.UserInfoID, online.RepositoryID);
            Assert.Equal(PrivateConnectionManager.GetPrivateConnectionCacheID(), OfflineManager.PrivateConnectionCacheID);

            // Offline, Refresh reads the cached copy, which is then read-only.
            dataSource.IsOffline = true;
            PrivateConnectionManager.Refresh();

            Assert.Equal("Drive entry", PrivateConnectionManager.Connections.Single().Name);
            Assert.True(PrivateConnectionManager.IsReadOnly);
        }

        [Fact]
        public void OnlineDriveDataSourceListsTheVaultOfItsSignedInUser()
        {
            Open();
            // The online drive source is the main one here; once "tester" signs in and logs in,
            // the private vault belongs to that user.
            var dataSource = new DaldevelOnlineDriveConnectionDataSource { FileName = "Main.dod" };
            ConnectionManager.DataSource = dataSource;
            CloudSignIn.CompleteSignIn("tester");
            dataSource.Login();

            PrivateConnectionManager.SaveConnectionContent(BaseConnectionDataSource.SerializeConnections(new[] { Entry("Mine") }));

            // UserInfoID is derived from the signed-in user name.
            Assert.Equal(SecurityManager.ToUserInfoID("tester"), SecurityManager.UserInfoID);
            Assert.Equal("Mine", PrivateConnectionManager.Connections.Single().Name);
        }

        [Fact]
        public void ClearingTheOfflineCacheDropsThePrivateVaultCopy()
        {
            var dataSource = Open();
            UseOnlineDrive(dataSource);
            dataSource.CreatePrivateVaultDataSource().SaveConnections(new[] { Entry("Old") });
            PrivateConnectionManager.Refresh();

            // Clearing the cache removes the offline copy, so the offline refresh finds nothing.
            OfflineManager.ClearCache(dataSource);
            dataSource.IsOffline = true;
            PrivateConnectionManager.Refresh();

            Assert.Empty(PrivateConnectionManager.Connections);
        }

        [Fact]
        public void MasterKeyEncryptsTheStoredVaultAndAlwaysAskAsksThroughTheUIService()
        {
            var dataSource = Open();
            UseOnlineDrive(dataSource);
            // With a master key password the drive file is stored encrypted and opens with that
            // same password.
            dataSource.PrivateVaultMasterKeyPassword = "secret";
            dataSource.CreatePrivateVaultDataSource().SaveConnections(new[] { Entry("Locked") });

            Assert.Equal("Locked", SecureRdmFile.Load(CloudDrive.GetFilePath("tester", "Vault.dod"), StringUtils.ToSecureString("secret")).Single().Name);
            Assert.Equal("Locked", PrivateConnectionManager.Connections.Single().Name);

            // With prompting on, each load asks MasterKeyPromptHandler, passing the vault file
            // name; "wrong" fails with an exception that HandleError accepts, and a later load
            // asks again.
            dataSource.PrivateVaultPromptForMasterKeyPassword = true;
            var handler = UIService.MasterKeyPromptHandler;
            try
            {
                UIService.MasterKeyPromptHandler = name => "wrong";
                Assert.True(ErrorManager.HandleError(Record.Exception(() => dataSource.CreatePrivateVaultDataSource().GetConnections())));
                UIService.MasterKeyPromptHandler = name => name == "Vault.dod" ? "secret" : null; // asked again
                Assert.Equal("Locked", dataSource.CreatePrivateVaultDataSource().GetConnections().Single().Name);
            }
            finally
            {
                // The handler is static, so it is restored even if an assertion fails.
                UIService.MasterKeyPromptHandler = handler;
            }
        }

        [Fact]
        public void PrivateEntryFoundByIdAmongGroupsAndChildren()
        {
            var child = Entry("Admin");
            // "A;B" puts the entry in two groups separated by a semicolon.
            var web = Entry("Web", "A;B", child);
            var other = Entry("Other");
            Open(web);

            var found = PrivateConnectionManager.FindConnectionWithShortcut(child.ID);
            Assert.Same(PrivateConnectionManager.Engine.FindConnection(child.ID.ToString()), found);
            // Found by id, the multi-group entry comes back with only its first group, "A".
            Assert.Equal("A", PrivateConnectionManager.FindConnectionWithShortcut(web.ID).Group);
            Assert.True(PrivateConnectionManager.Exists(web.ID));
            // "Other" was never saved to the vault, so it is neither found nor private.
            Assert.False(PrivateConnectionManager.Exists(other.ID));
            Assert.True(PrivateConnectionManager.IsPrivateConnection(web));
            Assert.False(PrivateConnectionManager.IsPrivateConnection(other));
        }

        [Fact]
        public void ContentIsSavedAndLoadedThroughTheOfflineCache()
        {
            Open();
            string content = BaseConnectionDataSource.SerializeConnections(new[] { Entry("Saved") });

            PrivateConnectionManager.SaveConnectionContent(content);

            // SaveConnectionContent writes the text into the offline cache, and loading with the
            // current cache id returns it unchanged.
            Assert.Equal(content, OfflineManager.PrivateConnections);
            Assert.Equal(content, PrivateConnectionManager.LoadConnectionContent(PrivateConnectionManager.GetPrivateConnectionCacheID()));
            PrivateConnectionManager.Refresh();
            Assert.Equal("Saved", PrivateConnectionManager.Connections.Single().Name);
        }

        [Fact]
        public void StateFollowsSettingsAndViewMode()
        {
            var dataSource = Open();

            // An XML source gets an XML private vault, and PrivateDataSource keeps returning that
            // instance, as the batch flag set on it shows.
            Assert.IsType<PrivateVaultXmlConnectionDataSource>(PrivateConnectionManager.GetPrivateDataSource(dataSource));
            PrivateConnectionManager.PrivateDataSource.IsInBatch = true;
            Assert.True(PrivateConnectionManager.PrivateDataSource.IsInBatch); // the same one while the user stays logged
            Assert.True(PrivateConnectionManager.IsSupported() && PrivateConnectionManager.IsReady && !PrivateConnectionManager.IsReadOnly);
            Assert.False(PrivateConnectionManager.IsCurrent);
            UIService.ViewMode = ViewMode.PrivateVault;
            // IsCurrent follows the view mode only.
            Assert.True(PrivateConnectionManager.IsCurrent);

            // Disabling the private vault in the settings turns support off and empties the list.
            DataSourceManager.SaveDataSourceSettings(dataSource, new DataSourceSettings { DisablePrivateVault = true });

            Assert.False(PrivateConnectionManager.IsSupported() || PrivateConnectionManager.IsCurrent);
            Assert.Empty(PrivateConnectionManager.Connections);
        }

        [Fact]
        public void ServerDataSourceIsLoggedOnlyWhenTheServerAcceptsTheUser()
        {
            Open();
            // The users file is what the server checks the login against.
            XmlFileHelper.Save("RDMSUsers.xml", new List<RDMSServer.User> { new RDMSServer.User { UserName = "alice", Password = "right" } });
            var server = new RDMSConnectionDataSource { Server = RDMSConnectionDataSource.DefaultServerName, UserName = "alice", Password = "wrong" };
            ConnectionManager.DataSource = server;

            // A rejected login throws RDMSLoginException and leaves both the source and the vault
            // not ready.
            Assert.Throws<RDMSLoginException>(server.Login);
            Assert.False(server.IsLogged || PrivateConnectionManager.IsReady);
            Assert.Empty(PrivateConnectionManager.Connections);

            server.Password = "right";
            server.Login();
            Assert.True(server.IsLogged && PrivateConnectionManager.IsReady);
            Assert.Equal(SecurityManager.ToUserInfoID("alice"), SecurityManager.UserInfoID);

            server.Password = "wrong";
            // A later failed login also clears IsLogged.
            Assert.Throws<RDMSLoginException>(server.Login);
            Assert.False(server.IsLogged);
        }

        [Fact]
        public void HubAndDriveDataSourcesAreLoggedOnlyThroughTheirSignIn()
        {
            Open();
            var hub = new HubConnectionDataSource { UserName = "tester" };
            var personal = new HubPersonalConnectionDataSource { UserName = "tester" };
            var drive = new GoogleDriveConnectionDataSource { Username = "jane" };
            hub.Login();
            drive.Login();
            // Before the cloud sign-in, Login leaves these sources not logged.
            Assert.False(hub.IsLogged || drive.IsLogged);

            CloudSignIn.CompleteSignIn("tester");
            drive.GoogleDriveConnection.RefreshToken = "refresh-1";
            hub.Login();
            personal.Login();
            drive.Login();
            Assert.True(hub.IsLogged && personal.IsLogged && drive.IsLogged);
            // After the sign-in and a refresh token all three log in; the drive logs in last and
            // sets UserInfoID from its own user name "jane".
            Assert.Equal(SecurityManager.ToUserInfoID("jane"), SecurityManager.UserInfoID);
        }

        [Fact]
        public void PrivateKeyIsResolvedThroughItsReferenceAndApplied()
        {
            var dataSource = Open();
            var holder = new Connection { Name = "Holder", ConnectionType = ConnectionType.SSHShell };
            holder.Terminal.PrivateKeyData = "KEY";
            dataSource.SaveConnections(new[] { holder });
            ConnectionManager.LoadConnections(dataSource);
            // The entry holds no key, only the holder's id.
            var entry = new Connection { ConnectionType = ConnectionType.SSHShell, PrivateKeyConnectionID = holder.ID.ToString() };

            Assert.Equal("KEY", PrivateKeyManager.ResolvePrivateKey(entry).PrivateKeyData);
            // Applying copies the key into the entry's terminal settings and clears the reference
            // to an empty string.
            PrivateKeyManager.ApplyPrivateKey(entry);

            Assert.Equal("KEY", entry.Terminal.PrivateKeyData);
            Assert.Equal(string.Empty, entry.PrivateKeyConnectionID);
            Assert.True(PrivateKeyManager.SupportPrivateKey(entry));
        }

        [Fact]
        public void FtpEntryWithSshKeyCredentialsGetsTheReferencedKey()
        {
            var dataSource = Open();
            var holder = new Connection { ConnectionType = ConnectionType.SSHShell };
            holder.Terminal.PrivateKeyData = "KEY";
            dataSource.SaveConnections(new[] { holder });
            ConnectionManager.LoadConnections(dataSource);
            var ftp = new Connection { ConnectionType = ConnectionType.FTP, PrivateKeyConnectionID = holder.ID.ToString() };
            // For FTP with SSH public key credentials the key lands in the FTP settings rather
            // than the terminal ones.
            ftp.Credentials.CredentialType = CredentialResolverConnectionType.SshPublicKey;

            PrivateKeyManager.ApplyPrivateKey(ftp);

            Assert.Equal("KEY", ftp.Ftp.PrivateKeyData);
        }

        [Fact]
        public void EntriesAreFoundByVersion()
        {
            var current = Entry("Current");
            current.MetaInformation.Version = "2.4-Beta";
            var old = Entry("Old");
            old.MetaInformation.Version = "1.0";
            Open(current, old);
            // "2.4-b" differs in case and is shorter than "2.4-Beta", yet matches it, while "1.0"
            // is left out.
            var search = new SearchVersionDescriptor { Text = "2.4-b" };

            Assert.Equal(new[] { "Current" }, PrivateConnectionManager.Connections.Where(search.IsMatch).Select(c => c.Name));
        }

        [Fact]
        public void MultiGroupEntriesAreSpreadOnePerGroup()
        {
            var main = Entry("Multi", "A;B");
            var moved = Entry("Moved", "AB;A");
            moved.GroupMain = "A";
            Open(main, moved, Entry("Loose"));

            // Each multi-group entry yields one item per group in listed order: "A;B" gives A then
            // B, and "AB;A" gives AB then A, even with GroupMain "A"; an entry without a group
            // appears once.
            Assert.Equal(new[] { "Loose", "Multi [A]", "Multi [B]", "Moved [AB]", "Moved [A]" },
                PrivateConnectionManager.ConnectionsWithMultiGroups.Select(c => c.Name + (c.Group == "" ? "" : " [" + c.Group + "]")));
            // ConnectionsNoMultiGroup keeps "Loose" and "Multi" once each and leaves "Moved" out.
            Assert.Equal(new[] { "Loose", "Multi" }, PrivateConnectionManager.ConnectionsNoMultiGroup().Select(c => c.Name));
        }

        [Fact]
        public void NameSearchMatchesCaseInsensitiveStartAndChildren()
        {
            var web = Entry("Web", "", Entry("web admin"));
            var mail = Entry("Webmail");
            var ftp = new Connection { Name = "Web ftp", ConnectionType = ConnectionType.FTP };
            Open(web, mail, ftp, Entry("Other"));

            var results = PrivateConnectionManager.FindConnectionIDByName("WEB").Results;

            // Exact case-insensitive matches come before starts-with matches, children are
            // searched too, and "Other" is not matched.
            Assert.Equal(new[] { "Web ExactCaseInsensitiveMatch", "web admin StartsWith", "Webmail StartsWith", "Web ftp StartsWith" },
                results.Select(r => PrivateConnectionManager.Engine.FindConnection(r.id).Name + " " + r.type));
            // A type filter keeps only entries of that type, leaving just the FTP one.
            Assert.Equal(ftp.ID.ToString(), PrivateConnectionManager.FindConnectionIDByName("web", ConnectionType.FTP).Results.Single().id);
            // A null name matches all five entries: "Web", "web admin", "Webmail", "Web ftp" and
            // "Other".
            Assert.Equal(5, PrivateConnectionManager.FindConnectionIDByName(null).Results.Count);
        }

        [Fact]
        public void UnchangedCacheIdGivesNullOrTheCachedCopy()
        {
            var dataSource = Open(Entry("First"));
            // This id is taken before the second save changes the vault.
            string cacheID = PrivateConnectionManager.GetPrivateConnectionCacheID();
            string first = PrivateConnectionManager.LoadConnectionContent(cacheID);
            dataSource.CreatePrivateVaultDataSource().SaveConnections(new[] { Entry("Second") });

            // With the older id and true the load gives null, and without the flag it gives the
            // first content; the current id with true gives the new content.
            Assert.Null(PrivateConnectionManager.LoadConnectionContent(cacheID, true));
            Assert.Equal(first, PrivateConnectionManager.LoadConnectionContent(cacheID));
            Assert.Contains("Second", PrivateConnectionManager.LoadConnectionContent(PrivateConnectionManager.GetPrivateConnectionCacheID(), true));

            // Without offline mode the old id with true still yields the newest content, and the
            // offline copy keeps "Second" because saves no longer update it.
            dataSource.OfflineMode = OfflineMode.DoNotUseOfflineMode;
            dataSource.CreatePrivateVaultDataSource().SaveConnections(new[] { Entry("Third") });
            Assert.Contains("Third", PrivateConnectionManager.LoadConnectionContent(cacheID, true));
            Assert.Contains("Second", OfflineManager.PrivateConnections);
        }

        [Fact]
        public void RefreshSkipsReentryAndKeepsTheLoadedFlag()
        {
            var dataSource = Open();
            // The private static loading field is set by reflection to make a refresh already in
            // progress, so this Refresh returns without loading and IsLoaded stays false.
            var loading = typeof(PrivateConnectionManager).GetField("loading", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            loading.SetValue(null, true);
            PrivateConnectionManager.Refresh();
            loading.SetValue(null, false);
            Assert.False(PrivateConnectionManager.IsLoaded);

            PrivateConnectionManager.Refresh();
            Assert.True(PrivateConnectionManager.IsLoaded); // an empty XML vault counts as loaded

            dataSource.PrivateVaultConnectionType = PrivateVaultConnectionType.ExistingFile;
            dataSource.PrivateVaultFileName = "Vault.dod";
            PrivateConnectionManager.ClearDataSources();
            // Refreshing the unreadable drive vault leaves the loaded flag unchanged, as the next
            // two refreshes show for true and for false.
            PrivateConnectionManager.Refresh(); // signed out: the drive cannot be read
            Assert.True(PrivateConnectionManager.IsLoaded);

            PrivateConnectionManager.Engine.IsLoaded = false;
            PrivateConnectionManager.Refresh();
            Assert.False(PrivateConnectionManager.IsLoaded);
        }

        [Fact]
        public void OldStyleVaultIsMigratedWithOverridesRemapped()
        {
            var dataSource = Open();
            var old = Entry("Old");
            // An old-style vault written straight to the XML private vault file, holding the entry
            // that the overrides point at.
            new PrivateVaultXmlConnectionDataSource().SaveConnections(new[] { old });
            ConnectionOverrideManager.SetUserConnectionOverrides(new[]
            {
                new BaseConnectionOverride { CredentialConnectionID = PersonalCredential, PersonalCredentialConnectionID = old.ID.ToString() },
                new BaseConnectionOverride { CredentialConnectionID = Guid.NewGuid().ToString(), PersonalCredentialConnectionID = old.ID.ToString() }
            });
            ConnectionOverrideManager.SetLocalConnectionOverrides(new[] { new BaseConnectionOverride { CredentialConnectionID = PersonalCredential, PersonalCredentialConnectionID = old.ID.ToString() } });
            UseOnlineDrive(dataSource);

            // With the drive vault empty, Refresh moves the old entry onto it.
            PrivateConnectionManager.Refresh();

            var migrated = dataSource.CreatePrivateVaultDataSource().GetConnections().Single();
            Assert.Equal("Old", migrated.Name);
            // The moved entry gets a new id, and the old vault is emptied to null.
            Assert.NotEqual(old.ID, migrated.ID);
            Assert.Null(new PrivateVaultXmlConnectionDataSource().GetConnections());
            // Only the user override with the personal credential id is remapped; the other keeps
            // the old id, and the local override is remapped as well.
            Assert.Equal(new[] { migrated.ID.ToString(), old.ID.ToString() }, ConnectionOverrideManager.ConnectionUserOverrides.Select(o => o.PersonalCredentialConnectionID));
            Assert.Equal(migrated.ID.ToString(), ConnectionOverrideManager.ConnectionLocalOverrides.Single().PersonalCredentialConnectionID);
            Assert.Equal((migrated.ID, true, SecurityManager.UserInfoID), PrivateConnectionManager.Connections.Select(c => (c.ID, c.IsPrivate, (Guid?)c.RepositoryID)).Single());

            new PrivateVaultXmlConnectionDataSource().SaveConnections(new[] { Entry("Later") });
            PrivateConnectionManager.Refresh();
            // The drive vault already holds entries, so a new old-style entry is not moved.
            Assert.Equal("Old", PrivateConnectionManager.Connections.Single().Name); // the drive vault holds entries: no second migration
        }

        [Fact]
        public void IsSupportedAndIsReadyBranches()
        {
            var dataSource = Open();
            var privateDataSource = dataSource.CreatePrivateVaultDataSource();
            DataSourceManager.SaveDataSourceSettings(dataSource, new DataSourceSettings { DisablePrivateVault = true });

            // A private vault source is supported even when the main source has the private vault
            // disabled.
            Assert.True(PrivateConnectionManager.IsSupported(privateDataSource));
            Assert.False(PrivateConnectionManager.IsSupported(dataSource));

            // With no user id, GetPrivateDataSource returns the same instance each call but gives
            // it a new RepositoryID every time.
            SecurityManager.UserInfoID = null;
            var temp = PrivateConnectionManager.GetPrivateDataSource(dataSource);
            var tempRepository = temp.RepositoryID;
            Assert.Same(temp, PrivateConnectionManager.GetPrivateDataSource(dataSource));
            Assert.NotEqual(tempRepository, temp.RepositoryID);

            var cloud = new RDMOConnectionDataSource();
            ConnectionManager.DataSource = cloud;
            cloud.Login();
            // The cloud source is not ready before sign-in; after it, the private vault is the
            // online drive source.
            Assert.False(PrivateConnectionManager.IsReady); // cloud source signed out
            CloudSignIn.CompleteSignIn("tester");
            cloud.Login();
            Assert.IsType<DaldevelOnlineDriveConnectionDataSource>(PrivateConnectionManager.PrivateDataSource);
            Assert.True(PrivateConnectionManager.IsReady);
            ConnectionManager.DataSource = null;
            // With no current data source nothing is supported.
            Assert.False(PrivateConnectionManager.IsSupported());
        }

        [Fact]
        public void PrivateKeyChainsAndTheFtpSshKeyRule()
        {
            var dataSource = Open();
            var holder = new Connection { ConnectionType = ConnectionType.SSHShell };
            holder.Terminal.PrivateKeyData = "KEY";
            var middle = new Connection { ConnectionType = ConnectionType.SSHShell, PrivateKeyConnectionID = holder.ID.ToString() };
            dataSource.SaveConnections(new[] { holder, middle });
            ConnectionManager.LoadConnections(dataSource);
            var entry = new Connection { ConnectionType = ConnectionType.SSHShell, PrivateKeyConnectionID = middle.ID.ToString() };

            // Keys resolve through a chain: the entry points at middle, which points at the holder
            // with the key.
            Assert.Equal("KEY", PrivateKeyManager.ResolvePrivateKey(entry).PrivateKeyData);
            // An explicit id overrides the entry's own reference, and an unknown id gives null.
            Assert.Equal("KEY", PrivateKeyManager.ResolvePrivateKey(new Connection(), middle.ID.ToString()).PrivateKeyData);
            Assert.Null(PrivateKeyManager.ResolvePrivateKey(new Connection { PrivateKeyConnectionID = Guid.NewGuid().ToString() }));

            var ftp = new Connection { ConnectionType = ConnectionType.FTP };
            // FTP supports a private key only with SSH public key credentials, and null is never
            // supported.
            Assert.False(PrivateKeyManager.SupportPrivateKey(ftp));
            ftp.Credentials.CredentialType = CredentialResolverConnectionType.SshPublicKey;
            Assert.True(PrivateKeyManager.SupportPrivateKey(ftp));
            Assert.False(PrivateKeyManager.SupportPrivateKey(null));
        }
    }
}
