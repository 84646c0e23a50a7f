using System;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Entry editor fields: display, folder rights, data entry, FTP and cloud drive settings.
    /// </summary>
    public partial class Connection
    {
        public string Host { get; set; } = string.Empty;

        public bool Encrypt { get; set; }

        public ConnectionDisplayMode DisplayMode { get; set; }

        public DisplayMonitor DisplayMonitor { get; set; }

        /// <summary>
        /// Id of the credential entry the entry takes its credentials from.
        /// </summary>
        public string CredentialConnectionID { get; set; } = string.Empty;

        public DateTime PasswordChanged { get; set; }

        public GroupDetails GroupDetails { get; set; } = new GroupDetails();

        public DataEntryConnection DataEntry { get; set; } = new DataEntryConnection();

        public FtpSettings Ftp { get; set; } = new FtpSettings();

        public GoogleDriveSettings GoogleDrive { get; set; } = new GoogleDriveSettings();

        /// <summary>
        /// Where an import candidate was read from; not saved.
        /// </summary>
        [XmlIgnore]
        public string ImportSource { get; set; } = string.Empty;

        [XmlIgnore]
        public string ConnectionTypeName => ConnectionTypeManager.Find(this).Name;

        /// <summary>
        /// Blank placeholder of the entry type's 32 pixel image.
        /// </summary>
        [XmlIgnore]
        public Daldevel.Drawing.Image LargeImage => new Daldevel.Drawing.Image(32, 32);

        /// <summary>
        /// Age of the password, e.g. "3 days ago"; empty when its change date is unknown.
        /// </summary>
        [XmlIgnore]
        public string PasswordAgoLabel => this.PasswordChanged == default ? string.Empty : $"{(int)(DateTime.Now - this.PasswordChanged).TotalDays} days ago";
    }

    /// <summary>
    /// Rights given by an entry to its folder.
    /// </summary>
    public partial class GroupDetails
    {
        public bool AllowAddEntryInGroup { get; set; } = true;
    }

    /// <summary>
    /// Where an entry takes its credentials from; only Default uses the entry's own user name and password.
    /// </summary>
    public enum CredentialSourceMode
    {
        Default,
        Inherited,
        CredentialRepository
    }
}
