using System;
using System.Linq;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry of a data source. Sorted by group, then by name.
    /// </summary>
    public partial class Connection : IComparable<Connection>, IComparable
    {
        private string groupMain;

        #region Properties

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        public ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// Groups (folders) of the entry separated by ';'; the first one is the main group.
        /// </summary>
        public string Group { get; set; } = string.Empty;

        public string[] Groups => string.IsNullOrEmpty(this.Group) ? new string[0] : this.Group.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// The group the entry belongs to first; the first of <see cref="Groups"/> unless set.
        /// </summary>
        public string GroupMain
        {
            get => string.IsNullOrEmpty(this.groupMain) ? this.Groups.FirstOrDefault() ?? string.Empty : this.groupMain;
            set => this.groupMain = value;
        }

        public Connection[] Children { get; set; } = new Connection[0];

        public ConnectionMetaInformation MetaInformation { get; set; } = new ConnectionMetaInformation();

        public ConnectionCredentials Credentials { get; set; } = new ConnectionCredentials();

        /// <summary>
        /// Id of the entry holding the private key this entry uses; empty when the key is its own.
        /// </summary>
        public string PrivateKeyConnectionID { get; set; } = string.Empty;

        public TerminalSettings Terminal { get; set; } = new TerminalSettings();

        /// <summary>
        /// Set when the entry is loaded from a private vault; not saved.
        /// </summary>
        [XmlIgnore]
        public bool IsPrivate { get; set; }

        /// <summary>
        /// Repository the entry was loaded from; not saved.
        /// </summary>
        [XmlIgnore]
        public Guid RepositoryID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// A copy sharing children and settings, as used for one group of a multi-group entry.
        /// </summary>
        public Connection ShallowClone()
        {
            return (Connection)this.MemberwiseClone();
        }

        public int CompareTo(Connection other)
        {
            if (other == null)
                return 1;

            int result = string.Compare(this.Group, other.Group, StringComparison.CurrentCultureIgnoreCase);
            return result != 0 ? result : string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        int IComparable.CompareTo(object obj) => this.CompareTo(obj as Connection);

        public override string ToString() => this.Name;

        #endregion
    }
}
