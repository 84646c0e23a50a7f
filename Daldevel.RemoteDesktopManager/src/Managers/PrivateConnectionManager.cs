/*
 * Keeps the per-user private vault of connections beside the shared data source: it picks or
 * builds the private data source, loads its connections into the private vault engine, and serves
 * lookups over them. Most read paths call IsSupported, then Refresh when the engine is not yet
 * loaded, so the first read loads the list lazily. Refresh either reads an XML-backed private
 * vault directly or loads through ConnectionManager, saves the offline cache, migrates old-style
 * entries once and flags every loaded connection as private. Raw connection content is also moved
 * as strings between the server and the OfflineManager cache, and a static handler refreshes that
 * cache when OfflineManager saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.AddOn.Managers;
using Daldevel.RemoteDesktopManager.Attributes;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.DataSources.Base.Connection;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PrivateConnectionManager
    {
        #region Properties

        /// <summary>
        /// Private connection group name. The group (and subgroups) is not saved in the database.
        /// </summary>
        public const string GroupPrefix = "(PrivateVault)\\";

        /// <summary>
        /// Sets the all connections from the data source, excluding private connections.
        /// Use <see cref="EngineCurrencyManager.CurrentUIEngine"/> if you need private connections ...
        /// </summary>
        public static Connection[] Connections
        {
            // Returns an empty array when the private vault is unsupported; otherwise it loads the
            // engine on first use, so callers do not need to call Refresh first.
            get
            {
                if (!IsSupported())
                    return new Connection[0];

                if (!IsLoaded)
                    Refresh();

                // Sorting is skipped while the private data source is in a batch, so a batch of
                // edits does not resort the list on every read; the returned array is a fresh copy
                // of the engine list.
                if (PrivateDataSource == null || !PrivateDataSource.IsInBatch)
                {
                    Engine.InternalConnectionList.Sort();
                }
  
                return Engine.InternalConnectionList.ToArray();
            }
        }

        /// <summary>
        /// Connections with multi groups spread in different connections
        /// </summary>
        public static Connection[] ConnectionsWithMultiGroups
        {
            // Builds a flat list in which a connection with zero or one group is kept as is, and a
            // connection with two or more groups is replaced by whatever
            // ConnectionManager.GetProcessedMultiGroups returns for it alone.
            get
            {
                List<Connection> list = new List<Connection>();

                foreach (Connection connection in Connections)
                {
                    if (connection.Groups.Length <= 1)
                    {
                        list.Add(connection);
                    }
                    else
                    {
                        var processedMultiGroups = ConnectionManager.GetProcessedMultiGroups(new[] {connection});
                        list.AddRange(processedMultiGroups);
                    }
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// Connections with sub Connections
        /// </summary>
        public static Connection[] ConnectionWithSubConnections
        {
            // Reads Engine.ConnectionsCache directly, with no IsSupported check or lazy Refresh,
            // and appends the children of each top-level connection after all the top-level ones;
            // only one level of children is added.
            get
            {
                List<Connection> list = new List<Connection>();
                Connection[] connections = Engine.ConnectionsCache;
                list.AddRange(connections);

                foreach (Connection connection in connections.Where(connection => connection.Children.Length != 0))
                {
                    list.AddRange(connection.Children);
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// The lookups in this class read from this engine's connection list and cache.
        /// </summary>
        public static ConnectionEngine Engine => EngineCurrencyManager.PrivateVaultEngine;

        /// <summary>
        /// Returns true if the current engine is the data source engine and is in private vault mode or data source has private vault.
        /// </summary>
        public static bool IsCurrent
        {
            // False when there is no data source engine, or its settings are missing or disable
            // the private vault; otherwise true only while the UI is in the private vault view.
            get
            {
                if (EngineCurrencyManager.DataSourceEngine == null)
                    return false;

                if (EngineCurrencyManager.DataSourceEngine.DataSourceSettings == null || EngineCurrencyManager.DataSourceEngine.DataSourceSettings.DisablePrivateVault)
                    return false;

                return Kernel.UIService.ViewMode == ViewMode.PrivateVault;
            }
        }

        /// <summary>
        /// Returns is the Private vault connection cache already loaded.
        /// </summary>
        public static bool IsLoaded
        {
            // False while no private vault engine exists yet, which Connections and the lookups
            // treat as not loaded and answer by calling Refresh.
            get
            {
                var engine = Engine;
                return engine != null && engine.IsLoaded;
            }
        }

        /// <summary>
        /// Is personal connections editing is allowed.
        /// </summary>
        public static bool IsReadOnly
        {
            get
            {
                // With no private data source, editing is refused by reporting read-only.
                if (PrivateDataSource == null) return true;
                return PrivateDataSource.IsReadOnly;
            }
        }

        /// <summary>
        /// Ready to connect to DB
        /// </summary>
        public static bool IsReady
        {
            get
            {
                // Requires a private data source and a ready ConnectionManager. For an online
                // drive private source, login is checked on the main data source when that is an
                // RDMO source and on the drive source itself otherwise; any other kind of source
                // is ready once the first two checks pass.
                if (PrivateDataSource == null) 
                    return false;
                
                if (!ConnectionManager.IsReady) 
                    return false;

                if (PrivateDataSource is DaldevelOnlineDriveConnectionDataSource onlineDriveDataSource)
                {
                    if(ConnectionManager.DataSource is RDMOConnectionDataSource)
                        return ConnectionManager.DataSource.IsLogged;

                    return onlineDriveDataSource.IsLogged;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the Private Vault Data Source
        /// </summary>
        public static BaseConnectionDataSource PrivateDataSource => GetPrivateDataSource(ConnectionManager.DataSource);

        /// <summary>
        /// Private connection group image.
        /// </summary>
        public static Image RepositoryImage
        {
            get
            {
                // Loaded once at size 16 and kept in repositoryImage for later reads.
                if (repositoryImage == null)
                    repositoryImage = BusinessManager.ImageService.GetRepositoryPrivateVaultImage(16);

                return repositoryImage;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Private data sources keyed by the ID of the data source they belong to;
        /// GetPrivateDataSource replaces an entry when its RepositoryID no longer matches the
        /// logged user.
        /// </summary>
        private static readonly Dictionary<Guid, BaseConnectionDataSource> privateDataSources = new Dictionary<Guid, BaseConnectionDataSource>();
        /// <summary>
        /// Re-entry guard for the public Refresh: Connections calls Refresh, and a nested call made
        /// while loading returns at once instead of recursing.
        /// </summary>
        private static bool loading = false;
        private static Image repositoryImage;
        /// <summary>
        /// Single instance handed out while no user is logged in; each call re-points it at the
        /// current data source.
        /// </summary>
        private static PrivateVaultXmlConnectionDataSource tempNotLoggedPrivateDataSource;

        #endregion

        #region Constructors

        /// <summary>
        /// Hooks OfflineManager saves on first use of this class, so the private connection cache
        /// is refreshed whenever a data source is saved offline.
        /// </summary>
        static PrivateConnectionManager()
        {
            OfflineManager.Saving += OfflineManager_Saving;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clear Private Data Sources.
        /// </summary>
        public static void ClearDataSources()
        {
            // The next GetPrivateDataSource call then creates a new private data source for each
            // data source ID.
            privateDataSources.Clear();
        }

        /// <summary>
        /// Get all private connections without the "personal group" if the connection has only this one group. 
        /// Used by batch import.
        /// </summary>
        /// <returns></returns>
        public static Connection[] ConnectionsNoMultiGroup()
        {
            List<Connection> list = new List<Connection>();
            // Keeps connections with no group and those whose group list begins with their main
            // group; the added semicolons stop partial matches, e.g. Group "A;B" with GroupMain
            // "A" gives "A;B;", which starts with "A;" and is kept, while Group "X;A" with
            // GroupMain "A" is dropped.
            list.AddRange(Connections.Where(c => string.IsNullOrEmpty(c.Group) || (c.Group + ";").StartsWith(c.GroupMain + ";")));

            return list.ToArray();
        }

        /// <summary>
        /// Returns true if connectionId exists in private connections
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool Exists(Guid id)
        {
            // Each read of Connections may trigger a lazy Refresh and returns a new sorted copy,
            // and the loop below reads it again.
            if (Connections.IsNullOrEmpty())
                return false;

            foreach (var connection in Connections)
            {
                if (connection.ID == id)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Return connection(s) and type of match from a string, case sensitive
        /// </summary>
        /// <param name="name">Name to be searched</param>
        /// <param name="connectionType">Connection type to be corresponding</param>
        /// <returns>String id of the Connection(s) with case sensitive exact match (if any) or case insensitive exact match (if any), or what starts with the input string</returns>
        public static PrivateSearchStringResult FindConnectionIDByName(string name, ConnectionType connectionType = ConnectionType.None)
        {
            // Returns null when unsupported and loads the engine first if needed. A null name is
            // searched as the empty string, which every name starts with, so every connection not
            // named exactly "" comes back as a StartsWith match.
            if (!IsSupported()) return null;

            if (!IsLoaded)
                Refresh();

            if (name == null)
                name = string.Empty;

            // ConnectionType.None means no type filter; the filter applies to top-level
            // connections only, and their children are searched whatever their type.
            var vConnections = connectionType == ConnectionType.None ? Engine.ConnectionsCache : Engine.ConnectionsCache.Where(c => c.ConnectionType == connectionType).ToArray();

            List<(string id, PrivateSearchStringResultType type)> tuples = new List<(string id, PrivateSearchStringResultType type)>();

            // Both comparisons ignore case, e.g. searching "web" tags "Web" as
            // ExactCaseInsensitiveMatch and "WebServer" as StartsWith; names matching neither way
            // are not added.
            foreach (var connection in vConnections)
            {
                if (string.Equals(connection.Name, name, StringComparison.InvariantCultureIgnoreCase))
                    tuples.Add((connection.ID.ToString(), PrivateSearchStringResultType.ExactCaseInsensitiveMatch));
                else if (connection.Name.ToLowerInvariant().StartsWith(name.ToLowerInvariant()))
                    tuples.Add((connection.ID.ToString(), PrivateSearchStringResultType.StartsWith));

                // Children of each top-level connection are checked the same way, one level deep.
                foreach (var cn in connection.Children)
                {
                    if (string.Equals(cn.Name, name, StringComparison.InvariantCultureIgnoreCase))
                        tuples.Add((cn.ID.ToString(), PrivateSearchStringResultType.ExactCaseInsensitiveMatch));
                    else if (cn.Name.ToLowerInvariant().StartsWith(name.ToLowerInvariant()))
                        tuples.Add((cn.ID.ToString(), PrivateSearchStringResultType.StartsWith));
                }
            }

            return new PrivateSearchStringResult(tuples);
        }

        /// <summary>
        /// Searches ConnectionsWithMultiGroups and returns the first top-level or child connection
        /// with the ID, or null when none matches or the vault is unsupported.
        /// </summary>
        public static Connection FindConnectionWithShortcut(Guid connectionId)
        {
            if (!IsSupported()) return null;

            if (!IsLoaded)
                Refresh();

            var connections = ConnectionsWithMultiGroups;

            foreach (Connection connection in connections)
            {
                if (connection.ID == connectionId)
                    return connection;

                foreach (var child in connection.Children)
                {
                    if (child.ID == connectionId)
                        return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the Private Vault Cache ID for OfflineManager or online datasource if in online mode
        /// </summary>
        /// <returns></returns>
        public static string GetPrivateConnectionCacheID()
        {
            // Offline, the ID stored with the offline cache is used; online, the current data
            // source's security layer supplies it.
            return OfflineManager.IsOffline
                ? OfflineManager.PrivateConnectionCacheID
                : ConnectionManager.DataSource.Security.GetPrivateConnectionCacheID();
        }

        /// <summary>
        /// Returns private vault data source
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public static BaseConnectionDataSource GetPrivateDataSource(BaseConnectionDataSource dataSource)
        {
            // A null data source gives null.
            if (dataSource == null)
                return null;

            // With no logged user, the shared temporary XML source is pointed at the given data
            // source with a new random Guid on every call, while the instance itself stays the
            // same.
            if (!SecurityManager.UserInfoID.HasValue)
            {
                //! NOT LEAK MEMORY. Because it only created for a valid User logged and save never call in temp instance.
                //! Always same instance must be used to manipulate private vault connection despite the connection/user.
                if (tempNotLoggedPrivateDataSource == null)
                {
                    tempNotLoggedPrivateDataSource = new PrivateVaultXmlConnectionDataSource();
                }

                tempNotLoggedPrivateDataSource.SetPrivateVaultMode(dataSource, Guid.NewGuid());

                return tempNotLoggedPrivateDataSource;
            }

            // The private data source is created once for this data source id and logged user,
            // and the cached one is returned after.
            if (!privateDataSources.TryGetValue(dataSource.ID, out var privateDataSource) || privateDataSource.RepositoryID != SecurityManager.UserInfoID.Value)
                privateDataSources[dataSource.ID] = privateDataSource = dataSource.CreatePrivateVaultDataSource();

            return privateDataSource;
        }

        /// <summary>
        /// Returns if a connection is personal or not
        /// </summary>
        public static bool IsPrivateConnection(Connection connection)
        {
            // Check if the id exists in the cache
            if (connection == null)
                return false;

            // Matches by ID against the private vault engine cache only, without triggering a
            // Refresh.
            foreach (Connection c in Engine.ConnectionsCache)
            {
                if (c.ID == connection.ID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Defaults to the current data source and returns false without one. A data source already
        /// in private vault mode is supported even when its engine settings disable the private
        /// vault, because that check comes first; otherwise the settings can disable it and the
        /// security layer decides.
        /// </summary>
        public static bool IsSupported(BaseConnectionDataSource dataSource = null)
        {
            dataSource = dataSource ?? ConnectionManager.DataSource;
            
            if (dataSource == null) return false;        

            if (dataSource.PrivateVaultMode)
                return true;

            if(dataSource.Engine.DataSourceSettings.DisablePrivateVault)
                return false;

            return dataSource.Security.IsPrivateVaultSupported;
        }

        /// <summary>
        /// Loads connection editable string content.
        /// </summary>
        /// <returns></returns>
        public static string LoadConnectionContent(string cacheID, bool nullIfNotChanged = false)
        {
            // Offline, the cached private connection string is returned as is, even when null.
            if (OfflineManager.IsOffline)
                return OfflineManager.PrivateConnections;

            // When offline caching is not allowed, the server content is returned without being
            // stored.
            if (!OfflineManager.AllowOffline(OfflineMode.Cache))
            {
                return ConnectionManager.DataSource.Security.GetPrivateConnections();
            }

            string offlineCacheID = OfflineManager.PrivateConnectionCacheID;

            // A matching cache ID means the content is unchanged: with nullIfNotChanged the caller
            // gets null, otherwise the cached string is used if present, and only a null cache
            // falls through to the server.
            if (OfflineManager.CompareCacheID(cacheID, offlineCacheID))
            {
                if (nullIfNotChanged)
                    return null;

                if (OfflineManager.PrivateConnections != null)
                    return OfflineManager.PrivateConnections;

                LogManager.LogDebug("PrivateConnectionManager.LoadConnectionContent: OfflineManager.PrivateConnections is null, fetching from DB.", DebugLevel.Medium, false);
            }

            // Fetched content is stored in the offline cache under the caller's cache ID, so a
            // later call with the same ID takes the branch above.
            var strPrivateconnections = ConnectionManager.DataSource.Security.GetPrivateConnections();

            OfflineManager.SetPrivateConnections(strPrivateconnections, cacheID);
            return strPrivateconnections;
        }

        /// <summary>
        /// Reload connections from database.
        /// </summary>
        public static void Refresh(BaseConnectionDataSource dataSource = null)
        {
            // A nested call made while loading does nothing; loading is cleared in the outer
            // finally on every exit, including early returns and exceptions.
            if (loading)
                return;

            loading = true;

            bool engineLoaded = false;

            try
            {
                // With no argument, the private data source of the current data source is used.
                if (dataSource == null)
                {
                    dataSource = PrivateDataSource;
                }

                if (!PrivateConnectionManager.IsSupported(dataSource))
                    return;

                if (!ConnectionManager.IsReady)
                    return;

                try
                {
                    // The profiler log is cleared only when refreshing the engine shown in the UI.
                    if (dataSource.Engine == EngineCurrencyManager.CurrentUIEngine)
                        LogManager.LogDebug(ProfileService.CLEAR, DebugLevel.Profiler, false);

                    using (var watch = DebugStopwatchManager.Create(nameof(PrivateConnectionManager) + "." + nameof(Refresh), true, ProfilerLevel.Basic))
                    {
                        try
                        {
                            if (dataSource == null)
                                return;

                            // An XML-backed private vault is loaded by the private overload, which
                            // overload resolution picks for the more specific type, and the engine
                            // is marked loaded; if it throws, the error is logged and loading
                            // continues through ConnectionManager below.
                            if (dataSource is PrivateVaultXmlConnectionDataSource privateVaultXmlDataSource)
                            {
                                try
                                {                                
                                    PrivateConnectionManager.Refresh(privateVaultXmlDataSource);
                                    engineLoaded = true;
                                    return;
                                }
                                catch (Exception e)
                                {
                                    LogManager.LogDebug(e, false, true);
                                }
                            }

                            // Offline sources load from the cache and stop there, skipping the
                            // cache-ID update, the offline save and the migration.
                            if (dataSource.IsOffline)
                            {
                                ConnectionManager.LoadConnections(dataSource);
                                engineLoaded = true;
                                return; //! Ignore StaticInformation
                            }

                            // Online loading needs a logged-in source, or a logged-in parent when
                            // there is one; a failed login leaves the engine unloaded.
                            if (!IsLogged(dataSource))
                                return;

                            ConnectionManager.LoadConnections(dataSource);
                            engineLoaded = true;

                            // The new cache ID is set before OfflineManager.Save, so the offline
                            // copy is stored with the ID of what was just loaded.
                            dataSource.ConnectionCacheID = dataSource.GetConnectionCacheID();
                            OfflineManager.Save(dataSource);
                            var connections = dataSource.Engine.ConnectionsCache;

                            // When old-style entries were migrated, the load, cache ID and offline
                            // save are repeated so the engine holds the migrated connections.
                            if (MigratePrivateVault(dataSource, connections))
                            {
                                ConnectionManager.LoadConnections(dataSource); //Hack, refresh cache with new private vault system. Private Vault should have its own data source.
                                dataSource.ConnectionCacheID = dataSource.GetConnectionCacheID();
                                OfflineManager.Save(dataSource);
                                connections = dataSource.Engine.ConnectionsCache;
                            }

                            if (connections.IsNullOrEmpty())
                                return;

                            // Each loaded connection gets the data source's RepositoryID and is
                            // marked private, and any child not yet private is marked too; a null
                            // child list is skipped.
                            foreach (var c in connections)
                            {
                                c.RepositoryID = dataSource.RepositoryID;
                                c.IsPrivate = true;

                                var children = c.Children;

                                if (children == null)
                                    continue;

                                children.Where(c2 => !c2.IsPrivate).ForEach(c2 =>
                                {
                                    c2.IsPrivate = true;
                                });
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors that ErrorManager.HandleError does not report as handled are
                            // rethrown; handled ones are logged and Refresh ends normally.
                            if (!ErrorManager.HandleError(e))
                                throw;

                            LogManager.LogDebug(e, false, true);
                        }
                    }
                }
                finally
                {
                    // IsLoaded is OR-ed, so a failed refresh never clears an earlier successful
                    // load, and a successful load sets it even if a later step throws.
                    dataSource.Engine.IsLoaded |= engineLoaded;
                }
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Saves string content as new PrivateConnections.
        /// </summary>
        /// <param name="content"></param>
        public static void SaveConnectionContent(string content)
        {
            // Nothing is saved when the vault is unsupported. Online, the content is first written
            // to the server; in both modes the offline cache is then updated under the current
            // cache ID.
            if (!PrivateConnectionManager.IsSupported())
                return;

            if (!OfflineManager.IsOffline)
                ConnectionManager.DataSource.Security.SavePersonalConnections(content);

            OfflineManager.SetPrivateConnections(content, PrivateConnectionManager.GetPrivateConnectionCacheID());
        }

        public static string SelectConnectionFromList(List<string> connectionIDs)
        {
            // With no IDs the empty Guid is returned as a string, and a null choice from
            // BrowseCredentials gives null.
            if (connectionIDs == null || connectionIDs.Count <= 0)
                return Guid.Empty.ToString();

            var connectionList = new List<Connection>();

            foreach (var connectionID in connectionIDs)
            {
                // Each ID is looked up in the private vault engine and the result is added as is,
                // in the given order.
                connectionList.Add(Engine.FindConnection(connectionID));
            }

            var connection = ActionService.BrowseCredentials(connectionList.ToArray());

            return connection?.ID.ToString();
        }

        #endregion

        #region Private Methods

        private static bool IsLogged(BaseConnectionDataSource dataSource)
        {
            // Login is checked on the parent data source when one exists, otherwise on the source
            // itself, and at most one login attempt is made.
            dataSource = dataSource.PrivateVaultParentDataSource ?? dataSource;

            if (dataSource.IsLogged)
                return true;

            dataSource.Login();
            return dataSource.IsLogged;
        }

        /// <summary>
        /// Move all PV entries from old style database table to alongside all other entries.
        /// </summary>
        private static bool MigratePrivateVault(BaseConnectionDataSource dataSource, Connection[] items)
        {
            // Migration runs only for sources that support it, only online, and only when the
            // engine cache is empty, since any existing entry means the vault was already
            // migrated.
            if (!dataSource.IsPrivateVaultMigrationSupported)
                return false;

            if (dataSource.IsOffline)
                return false;

            var connections = dataSource.Engine.ConnectionsCache;
            
            if (!connections.IsNullOrEmpty())
                return false; // there is some connections in old style PV, but PV has been migrated already

            // Old-style entries are read through a new XML private vault source, and a null result
            // is treated as empty.
            connections = new PrivateVaultXmlConnectionDataSource().GetConnections() ?? new Connection[] { };

            try
            {
                if (connections.IsNullOrEmpty())
                    return false;

                var mappings = new Dictionary<Guid, Guid>();

                // Each old entry is marked private, gets the repository ID and a fresh Guid, and
                // its old-to-new ID pair is recorded in mappings; a duplicate old ID makes Add
                // throw, which the catch below logs before returning false.
                connections.ForEach(c =>
                {
                    c.IsPrivate = true;
                    c.RepositoryID = dataSource.RepositoryID;
                    mappings.Add(c.ID, Guid.NewGuid());
                    c.ID = mappings[c.ID];
                });

                // User and local overrides are remapped separately and written back only when
                // RemapOverrides changed at least one of them.
                var connectionOverrides = ConnectionOverrideManager.ConnectionUserOverrides;
                if (RemapOverrides(connectionOverrides, mappings))
                {
                    ConnectionOverrideManager.SetUserConnectionOverrides(connectionOverrides);
                }

                connectionOverrides = ConnectionOverrideManager.ConnectionLocalOverrides;
                if (RemapOverrides(connectionOverrides, mappings))
                {
                    ConnectionOverrideManager.SetLocalConnectionOverrides(connectionOverrides);
                }

                // Saved through the private data source of the current data source, which is not
                // necessarily the dataSource argument.
                var saved = PrivateDataSource.SaveConnections(connections);

                //Clean all entries than will be not copied to new database
                if (saved)
                {
                    // Only after a successful save is the old-style user vault cleared and the
                    // offline private cache set to null for this data source, so a failed save
                    // leaves the old entries for the next attempt.
                    dataSource.ClearOldStyleUserVault(SecurityManager.UserInfoID);
                    OfflineManager.SetPrivateConnections(null, OfflineManager.PrivateConnectionCacheID, dataSource);
                }

                return saved;

            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e, true);
            }

            return false;


        }

        /// <summary>
        /// Changes only overrides whose CredentialConnectionID equals one fixed ID and whose
        /// personal credential ID is a migrated old ID, replacing that ID with the new one from
        /// mappings; returns true if any override changed.
        /// </summary>
        private static bool RemapOverrides(BaseConnectionOverride[] connectionsOverrides, Dictionary<Guid, Guid> mappings)
        {
            bool needOverrideSave = false;
            connectionsOverrides.ForEach(o =>
            {
                if (o.CredentialConnectionID != "245A4245-48E7-4DF5-9C4C-11861D8E1F81")
                    return;

                if (string.IsNullOrEmpty(o.PersonalCredentialConnectionID) || !mappings.ContainsKey(o.PersonalCredentialConnectionID.ToGuid()))
                    return;

                o.PersonalCredentialConnectionID = mappings[o.PersonalCredentialConnectionID.ToGuid()].ToString();
                needOverrideSave = true;
            });

            return needOverrideSave;
        }

        /// <summary>
        /// Runs on every OfflineManager save and is skipped when the private vault resolves to the
        /// parent data source, when its configured type is not Default, or when the vault is
        /// unsupported or offline. Passing nullIfNotChanged means that when the stored cache ID
        /// matches, LoadConnectionContent fetches nothing.
        /// </summary>
        private static void OfflineManager_Saving(BaseConnectionDataSource dataSource)
        {
            if (dataSource.PrivateVaultConnectionTypeResolved == PrivateVaultConnectionType.ParentDataSource)
                return;

            if (dataSource.PrivateVaultConnectionType != PrivateVaultConnectionType.Default)
                return;

            using (var watch = DebugStopwatchManager.Create(nameof(PrivateConnectionManager) + "." + nameof(OfflineManager.Saving), true, ProfilerLevel.Basic))
            {
                if (!PrivateConnectionManager.IsSupported())
                    return;

                if (OfflineManager.IsOffline)
                    return;

                LoadConnectionContent(PrivateConnectionManager.GetPrivateConnectionCacheID(), true);
            }

        }

        /// <summary>
        /// Logs in once if needed and returns if that fails. A null or empty result leaves the
        /// engine list as it was; otherwise every connection and child is marked private and the
        /// engine list is replaced. This overload neither checks nor sets the loading flag.
        /// </summary>
        private static void Refresh(PrivateVaultXmlConnectionDataSource dataSource)
        {
            if (!dataSource.IsLogged)
            {
                dataSource.Login();
                if (!dataSource.IsLogged)
                    return;
            }  

            Connection[] connections = dataSource.GetConnections();

            if (connections.IsNullOrEmpty())
                return;

            foreach (var c in connections)
            {
                c.IsPrivate = true;

                var children = c.Children;

                if (children == null)
                    continue;

                children.Where(c2 => !c2.IsPrivate).ForEach(c2 =>
                {
                    c2.IsPrivate = true;
                });
            }

            Engine.InternalConnectionList.Clear(true);
            Engine.InternalConnectionList.AddRange(connections);            
        }

        #endregion
    }
}
