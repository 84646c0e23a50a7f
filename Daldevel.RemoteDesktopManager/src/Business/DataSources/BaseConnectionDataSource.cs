using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A store of entries. Its entries are kept as XML (an array of <see cref="Connection"/>) in a file
    /// given by <see cref="StoragePath"/>; its settings in the data folder.
    /// </summary>
    [XmlInclude(typeof(XmlConnectionDataSource))]
    [XmlInclude(typeof(PrivateVaultXmlConnectionDataSource))]
    [XmlInclude(typeof(DaldevelOnlineDriveConnectionDataSource))]
    [XmlInclude(typeof(RDMOConnectionDataSource))]
    [XmlInclude(typeof(HubConnectionDataSource))]
    [XmlInclude(typeof(HubPersonalConnectionDataSource))]
    [XmlInclude(typeof(GoogleDriveConnectionDataSource))]
    [XmlInclude(typeof(RDMSConnectionDataSource))]
    public abstract partial class BaseConnectionDataSource
    {
        #region Fields

        /// <summary>
        /// Master keys the user gave, by stored file, kept while the program runs.
        /// </summary>
        private static readonly Dictionary<string, System.Security.SecureString> askedMasterKeys = new Dictionary<string, System.Security.SecureString>();

        private ConnectionEngine engine;
        private bool isOffline;
        private DataSourceSecurity security;
        private DataSourceSettings dataSourceSettings;

        #endregion

        #region Properties

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        public OfflineMode OfflineMode { get; set; }

        public PrivateVaultConnectionType PrivateVaultConnectionType { get; set; }

        /// <summary>
        /// The .dod file of the private vault when its type is <see cref="PrivateVaultConnectionType.ExistingFile"/>.
        /// </summary>
        public string PrivateVaultFileName { get; set; } = string.Empty;

        public string PrivateVaultMasterKeyPassword { get; set; } = string.Empty;

        public bool PrivateVaultPromptForMasterKeyPassword { get; set; }

        /// <summary>
        /// The store <see cref="PrivateVaultConnectionType.Default"/> stands for with this kind of data source.
        /// </summary>
        [XmlIgnore]
        public virtual PrivateVaultConnectionType PrivateVaultConnectionTypeResolved => this.PrivateVaultConnectionType;

        /// <summary>
        /// Repository the entries belong to; for a private vault, the user's vault.
        /// </summary>
        [XmlIgnore]
        public Guid RepositoryID { get; set; }

        /// <summary>
        /// Set by <see cref="SetPrivateVaultMode"/>: the data source is the private vault of another one.
        /// </summary>
        [XmlIgnore]
        public bool PrivateVaultMode { get; private set; }

        [XmlIgnore]
        public BaseConnectionDataSource PrivateVaultParentDataSource { get; private set; }

        /// <summary>
        /// The engine holding the loaded entries; private vaults share <see cref="EngineCurrencyManager.PrivateVaultEngine"/>.
        /// </summary>
        [XmlIgnore]
        public ConnectionEngine Engine => this.PrivateVaultMode ? EngineCurrencyManager.PrivateVaultEngine : this.engine ??= new ConnectionEngine(this);

        [XmlIgnore]
        public DataSourceSecurity Security => this.security ??= new DataSourceSecurity(this);

        /// <summary>
        /// Cache id of the entries last loaded; compared with <see cref="GetConnectionCacheID"/> to know if they changed.
        /// </summary>
        [XmlIgnore]
        public string ConnectionCacheID { get; set; }

        [XmlIgnore]
        public virtual bool IsLogged { get; protected set; }

        /// <summary>
        /// Working from the offline copy; a private vault follows its parent.
        /// </summary>
        [XmlIgnore]
        public bool IsOffline
        {
            get => this.PrivateVaultParentDataSource?.IsOffline ?? this.isOffline;
            set => this.isOffline = value;
        }

        [XmlIgnore]
        public virtual bool IsReadOnly => this.IsOffline;

        /// <summary>
        /// Set while many entries are changed at once.
        /// </summary>
        [XmlIgnore]
        public bool IsInBatch { get; set; }

        [XmlIgnore]
        public virtual bool IsPrivateVaultSupported => true;

        /// <summary>
        /// True where private entries may still sit in the old per-user store (<see cref="ClearOldStyleUserVault"/>).
        /// </summary>
        [XmlIgnore]
        public virtual bool IsPrivateVaultMigrationSupported => false;

        /// <summary>
        /// Name of the offline copy in the data folder's Offline folder.
        /// </summary>
        [XmlIgnore]
        public string OfflineKey => this.PrivateVaultMode ? this.PrivateVaultParentDataSource.ID + ".private" : this.ID.ToString();

        /// <summary>
        /// The file holding the entries; in <see cref="PrivateVaultConnectionType.ParentDataSource"/> private vault
        /// mode, a file beside it per repository.
        /// </summary>
        protected internal string ContentPath => this.PrivateVaultMode && this.PrivateVaultConnectionTypeResolved == PrivateVaultConnectionType.ParentDataSource
            ? this.StoragePath + "." + this.RepositoryID + ".private"
            : this.StoragePath;

        protected abstract string StoragePath { get; }

        /// <summary>
        /// The key the stored file is encrypted with (<see cref="SecureRdmFile"/>); null when it is kept plain.
        /// </summary>
        protected virtual System.Security.SecureString MasterKey => null;

        #endregion

        #region Methods

        /// <summary>
        /// A copy of the data source with its own engine and security.
        /// </summary>
        public BaseConnectionDataSource Clone()
        {
            var clone = (BaseConnectionDataSource)this.MemberwiseClone();
            clone.engine = null;
            clone.security = null;
            return clone;
        }

        /// <summary>
        /// Makes the data source the private vault of <paramref name="parentDataSource"/> for repository <paramref name="repositoryID"/>.
        /// </summary>
        public void SetPrivateVaultMode(BaseConnectionDataSource parentDataSource, Guid repositoryID)
        {
            this.PrivateVaultMode = true;
            this.PrivateVaultParentDataSource = parentDataSource;
            this.RepositoryID = repositoryID;
        }

        /// <summary>
        /// A new data source for this one's private vault, as <see cref="PrivateVaultConnectionType"/> says.
        /// </summary>
        public virtual BaseConnectionDataSource CreatePrivateVaultDataSource()
        {
            BaseConnectionDataSource dataSource;

            switch (this.PrivateVaultConnectionTypeResolved)
            {
                case PrivateVaultConnectionType.ParentDataSource:
                    dataSource = this.Clone();
                    break;
                case PrivateVaultConnectionType.ExistingFile:
                    dataSource = new DaldevelOnlineDriveConnectionDataSource
                    {
                        Name = this.PrivateVaultFileName,
                        FileName = this.PrivateVaultFileName,
                        MasterKeyPassword = this.PrivateVaultMasterKeyPassword,
                        PromptForMasterKeyPassword = this.PrivateVaultPromptForMasterKeyPassword
                    };
                    break;
                default:
                    dataSource = this.CreateDefaultPrivateVaultDataSource();
                    break;
            }

            dataSource.SetPrivateVaultMode(this, SecurityManager.UserInfoID ?? Guid.Empty);
            return dataSource;
        }

        protected virtual BaseConnectionDataSource CreateDefaultPrivateVaultDataSource() => new PrivateVaultXmlConnectionDataSource();

        public DataSourceSettings GetDataSourceSettings()
        {
            if (this.PrivateVaultParentDataSource != null)
                return this.PrivateVaultParentDataSource.GetDataSourceSettings();

            return this.dataSourceSettings ??= XmlFileHelper.Load<DataSourceSettings>(this.DataSourceSettingsFileName);
        }

        internal void SetDataSourceSettings(DataSourceSettings settings)
        {
            this.dataSourceSettings = settings;
            XmlFileHelper.Save(this.DataSourceSettingsFileName, settings);
        }

        private string DataSourceSettingsFileName => Path.Combine("DataSourceSettings", this.ID + ".xml");

        /// <summary>
        /// Opens the session; the logged user becomes <see cref="SecurityManager.UserInfoID"/>.
        /// </summary>
        public virtual void Login() => this.LoginAs(true, Environment.UserName);

        /// <summary>
        /// Ends a sign-in: when <paramref name="logged"/>, <paramref name="userName"/> becomes the logged user.
        /// </summary>
        protected void LoginAs(bool logged, string userName)
        {
            this.IsLogged = logged;
            if (logged)
                SecurityManager.UserInfoID = SecurityManager.ToUserInfoID(userName);
        }

        /// <summary>
        /// Hash of the stored entries; empty when nothing is stored.
        /// </summary>
        public virtual string GetConnectionCacheID()
        {
            string content = this.ReadContent();

            if (content == null)
                return string.Empty;

            using (var sha = SHA1.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(content))).Replace("-", string.Empty);
        }

        /// <summary>
        /// The stored entries; null when nothing is stored.
        /// </summary>
        public virtual Connection[] GetConnections()
        {
            return DeserializeConnections(this.ReadContent());
        }

        public virtual bool SaveConnections(Connection[] connections)
        {
            this.WriteContent(SerializeConnections(connections));
            return true;
        }

        /// <summary>
        /// Removes private entries kept in the old per-user store.
        /// </summary>
        public virtual void ClearOldStyleUserVault(Guid? userInfoID)
        {
        }

        /// <summary>
        /// <paramref name="password"/>, or with <paramref name="prompt"/> the key the user gives once through
        /// <see cref="UIService.PromptForMasterKey"/>.
        /// </summary>
        protected System.Security.SecureString GetMasterKey(string password, bool prompt)
        {
            if (!prompt)
                return string.IsNullOrEmpty(password) ? null : StringUtils.ToSecureString(password);

            if (!askedMasterKeys.TryGetValue(this.ContentPath, out var masterKey))
                askedMasterKeys[this.ContentPath] = masterKey = StringUtils.ToSecureString(UIService.PromptForMasterKey(this.Name) ?? throw new UserCancelConnectionException());
            return masterKey;
        }

        /// <summary>
        /// A file the master key does not open raises <see cref="UnauthorizedAccessException"/>; an asked key is asked again.
        /// </summary>
        protected internal virtual string ReadContent()
        {
            string path = this.ContentPath;
            if (!File.Exists(path))
                return null;

            var masterKey = this.MasterKey;
            try
            {
                return masterKey == null ? File.ReadAllText(path) : SerializeConnections(SecureRdmFile.Load(path, masterKey));
            }
            catch (Exception e) when (masterKey != null && !(e is IOException))
            {
                askedMasterKeys.Remove(path);
                throw new UnauthorizedAccessException("The master key does not open " + Path.GetFileName(path) + ".", e);
            }
        }

        protected internal virtual void WriteContent(string content)
        {
            string path = this.ContentPath;
            var masterKey = this.MasterKey;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (masterKey == null)
                File.WriteAllText(path, content ?? string.Empty);
            else
                SecureRdmFile.Save(path, DeserializeConnections(content), masterKey);
        }

        public static Connection[] DeserializeConnections(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;

            using (var reader = new StringReader(content))
                return (Connection[])new XmlSerializer(typeof(Connection[])).Deserialize(reader);
        }

        public static string SerializeConnections(Connection[] connections)
        {
            // No declaration: the text is written to files as UTF-8, not as the string's UTF-16.
            using (var writer = new StringWriter())
            {
                using (var xml = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
                    new XmlSerializer(typeof(Connection[])).Serialize(xml, connections ?? new Connection[0]);
                return writer.ToString();
            }
        }

        public override string ToString() => this.Name;

        #endregion
    }
}
