using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What the program knows of an entry type.
    /// </summary>
    public partial interface IConnectionTypeDescriptor
    {
        ConnectionType ConnectionType { get; }

        string Name { get; }

        string TypeID { get; }

        bool SupportPrivateKey { get; }

        /// <summary>
        /// The entry's own private key; null when the type holds none.
        /// </summary>
        DataPrivateKey GetPrivateKey(Connection connection);

        void SetPrivateKey(Connection connection, DataPrivateKey privateKey);
    }
}
