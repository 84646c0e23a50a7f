/*
 * Walks through the private vault API in a fixed order, each step depending on the one before. The
 * data folder variable must be set before ApplicationManager.DataFolder is first read, because
 * DataFolder reads it on every access. The key holder is saved to the current data source and
 * loaded before the vault entries that point to it by ID. Every SaveConnectionContent and every
 * change to the vault settings is followed by Refresh before the vault is listed again. The online
 * drive step signs in first and clears the vault's data sources before refreshing.
 */
using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Stubs;

namespace Example
{
    /// <summary>
    /// Example [NAME] [VERSION]: creates a data folder (DALDEVEL_RDM_DATA, else a new temp folder) with a
    /// local data source and private entries, then shows the private vault at work: refresh and list,
    /// find NAME, content through the offline cache, state, private keys, search VERSION; then moves
    /// the vault to the online drive stand-in and migrates an old-style vault into it.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Both arguments are optional; by default the name search looks for "web" and the
            // version search for "2.".
            string name = args.Length > 0 ? args[0] : "web";
            string version = args.Length > 1 ? args[1] : "2.";

            // A new GUID folder per run means no earlier run's files exist. An existing setting,
            // even one from the caller, is left as it is.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DALDEVEL_RDM_DATA")))
                Environment.SetEnvironmentVariable("DALDEVEL_RDM_DATA", Path.Combine(Path.GetTempPath(), "rdm-example-" + Guid.NewGuid().ToString("N")));
            Console.WriteLine("Data folder: " + ApplicationManager.DataFolder);

            // The current data source: a local XML one, with a key holder entry.
            var dataSource = DataSourceManager.GetCurrentDataSource();
            // The SSH shell type keeps its key in Terminal settings. PrivateKeyType.Data means the
            // key text itself sits in PrivateKeyData rather than a file.
            var keyHolder = new Connection { Name = "Key holder", ConnectionType = ConnectionType.SSHShell };
            keyHolder.Terminal.PrivateKeyType = PrivateKeyType.Data;
            keyHolder.Terminal.PrivateKeyData = "-----BEGIN KEY----- example";
            // The entry is saved and then loaded, so the key holder exists outside the vault
            // before the web entry refers to it.
            dataSource.SaveConnections(new[] { keyHolder });
            ConnectionManager.LoadConnections(dataSource);

            // Private entries, saved as the vault's content.
            var web = new Connection { Name = "Web server", Group = "Servers;Web", ConnectionType = ConnectionType.SSHShell, PrivateKeyConnectionID = keyHolder.ID.ToString() };
            // The versions differ so that the default search text "2." has one entry to find,
            // "2.4", and one to miss, "1.0".
            web.MetaInformation.Version = "2.4";
            // The child is looked up later by its own ID through FindConnectionWithShortcut.
            web.Children = new[] { new Connection { Name = "Web admin", ConnectionType = ConnectionType.Credential } };
            var ftp = new Connection { Name = "Files", Group = "Servers", ConnectionType = ConnectionType.FTP };
            ftp.Credentials.CredentialType = CredentialResolverConnectionType.SshPublicKey;
            ftp.MetaInformation.Version = "1.0";
            // This only stores serialized content; nothing is listed until the Refresh that
            // follows.
            PrivateConnectionManager.SaveConnectionContent(BaseConnectionDataSource.SerializeConnections(new[] { web, ftp }));

            Console.WriteLine("Private vault " + PrivateConnectionManager.PrivateDataSource.GetType().Name);
            PrivateConnectionManager.Refresh();
            Print("  Connections", PrivateConnectionManager.Connections);
            Print("  ConnectionsWithMultiGroups", PrivateConnectionManager.ConnectionsWithMultiGroups);
            Print("  ConnectionWithSubConnections", PrivateConnectionManager.ConnectionWithSubConnections);
            Print("  ConnectionsNoMultiGroup", PrivateConnectionManager.ConnectionsNoMultiGroup());

            Console.WriteLine("Find \"" + name + "\"");
            // Each result pairs an ID with a match type. FindConnection may return null, which
            // prints as an empty name through the ?. operator.
            foreach (var (id, type) in PrivateConnectionManager.FindConnectionIDByName(name).Results)
                Console.WriteLine("  " + PrivateConnectionManager.Engine.FindConnection(id)?.Name + ": " + type);
            Console.WriteLine("  FindConnectionWithShortcut(child) = " + PrivateConnectionManager.FindConnectionWithShortcut(web.Children[0].ID)?.Name);
            Console.WriteLine("  Exists(web) = " + PrivateConnectionManager.Exists(web.ID) + ", IsPrivateConnection(key holder) = " + PrivateConnectionManager.IsPrivateConnection(keyHolder));

            Console.WriteLine("Content");
            string cacheID = PrivateConnectionManager.GetPrivateConnectionCacheID();
            string content = PrivateConnectionManager.LoadConnectionContent(cacheID);
            Console.WriteLine("  cache id " + cacheID + ", entries " + BaseConnectionDataSource.DeserializeConnections(content).Length);
            // This repeats the read with the same cache ID and true; a null result prints as the
            // word null.
            Console.WriteLine("  unchanged -> " + (PrivateConnectionManager.LoadConnectionContent(cacheID, true) ?? "null"));
            // A third entry, "Database", is saved. The cache ID is printed again to compare with
            // the first one, beside the entry count of OfflineManager's copy.
            PrivateConnectionManager.SaveConnectionContent(BaseConnectionDataSource.SerializeConnections(new[] { web, ftp, new Connection { Name = "Database" } }));
            Console.WriteLine("  after save: cache id " + PrivateConnectionManager.GetPrivateConnectionCacheID() + ", offline copy entries " + BaseConnectionDataSource.DeserializeConnections(OfflineManager.PrivateConnections).Length);
            // After this refresh, the later sections see three vault entries.
            PrivateConnectionManager.Refresh();

            Console.WriteLine("State");
            UIService.ViewMode = ViewMode.PrivateVault;
            Console.WriteLine("  IsSupported " + PrivateConnectionManager.IsSupported() + ", IsCurrent " + PrivateConnectionManager.IsCurrent + ", IsReady " + PrivateConnectionManager.IsReady + ", IsReadOnly " + PrivateConnectionManager.IsReadOnly);

            Console.WriteLine("Private keys");
            // privateWeb is the vault's copy found by ID, not the local web object.
            // ApplyPrivateKey acts on this copy, and the copy is what gets printed.
            var privateWeb = PrivateConnectionManager.FindConnectionWithShortcut(web.ID);
            Console.WriteLine("  SupportPrivateKey web " + PrivateKeyManager.SupportPrivateKey(privateWeb) + ", ftp " + PrivateKeyManager.SupportPrivateKey(ftp));
            Console.WriteLine("  ResolvePrivateKey(web) = " + PrivateKeyManager.ResolvePrivateKey(privateWeb)?.PrivateKeyData);
            PrivateKeyManager.ApplyPrivateKey(privateWeb);
            // The copy's own key data is printed next to its key reference, so the result of
            // ApplyPrivateKey shows on one line.
            Console.WriteLine("  applied: own key " + privateWeb.Terminal.PrivateKeyData + ", reference '" + privateWeb.PrivateKeyConnectionID + "'");

            Console.WriteLine("Search version \"" + version + "\"");
            var search = new SearchVersionDescriptor { Text = version };
            // The method group search.IsMatch filters the refreshed vault entries.
            Print("  found", PrivateConnectionManager.Connections.Where(search.IsMatch).ToArray());

            Console.WriteLine("Online drive private vault, with an old-style vault to migrate");
            // The old-style file is written into the data folder before the switch. The last line
            // of this section reports whether it still exists.
            File.WriteAllText(Path.Combine(ApplicationManager.DataFolder, "PrivateVault.xml"), BaseConnectionDataSource.SerializeConnections(new[] { new Connection { Name = "Old entry" } }));
            // Sign-in comes first; the drive listing below is keyed by RDMOManager.LoggedUserName.
            CloudSignIn.CompleteSignIn("example@localhost");
            RDMOManager.Login();
            dataSource.PrivateVaultConnectionType = PrivateVaultConnectionType.ExistingFile;
            dataSource.PrivateVaultFileName = "Vault.dod";
            // This runs between the settings change and Refresh, so the refresh does not reuse the
            // vault data source built under the old settings.
            PrivateConnectionManager.ClearDataSources();
            PrivateConnectionManager.Refresh();
            Print("  Connections", PrivateConnectionManager.Connections);
            Console.WriteLine("  drive files: " + string.Join(", ", CloudDrive.GetFileNames(RDMOManager.LoggedUserName)) + "; old vault left: " + File.Exists(Path.Combine(ApplicationManager.DataFolder, "PrivateVault.xml")));

            Console.WriteLine("Offline");
            // The same refresh and listing is repeated with the data source marked offline,
            // followed by the read-only flag.
            dataSource.IsOffline = true;
            PrivateConnectionManager.Refresh();
            Print("  Connections", PrivateConnectionManager.Connections);
            Console.WriteLine("  IsReadOnly " + PrivateConnectionManager.IsReadOnly);
        }

        /// <summary>
        /// Each entry prints as its name, then the group in brackets if it has one, then
        /// "(private)" if it is private. For example: "Web server [Servers;Web] (private)". An
        /// empty array prints only the title and a colon.
        /// </summary>
        private static void Print(string title, Connection[] connections)
        {
            Console.WriteLine(title + ": " + string.Join(", ", connections.Select(c => c.Name + (string.IsNullOrEmpty(c.Group) ? string.Empty : " [" + c.Group + "]") + (c.IsPrivate ? " (private)" : string.Empty))));
        }
    }
}
