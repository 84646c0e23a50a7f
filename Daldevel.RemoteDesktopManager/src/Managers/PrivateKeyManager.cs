/*
 * Resolves private keys for connections by following a chain of connections that point to the one
 * holding the key, and can copy the resolved key into a connection.
 */
using Daldevel.RemoteDesktopManager.Business;


namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PrivateKeyManager
    {
       
        /// <summary>
        /// Does nothing unless the connection links to another connection for its key; once the
        /// resolved key is copied in, the link is cleared so the connection holds the key itself.
        /// </summary>
        public static void ApplyPrivateKey(Connection connection)
        {
            if (connection == null)
                return;

            if (string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
                return;

            var privateKey = ResolvePrivateKey(connection);
            ConnectionTypeManager.SetPrivateKey(connection, privateKey);
            connection.PrivateKeyConnectionID = string.Empty;
        }

        /// <summary>
        /// Get private key
        /// </summary>
        /// <param name="connection">The connection with private key</param>
        /// <returns>the privatekey</returns>
        public static DataPrivateKey ResolvePrivateKey(Connection connection)
        {
            if (connection == null)
                return null;

            // Follows PrivateKeyConnectionID through the data source engine until it reaches a
            // connection with no link and returns that connection's own key; a link that finds no
            // connection ends with null.
            if (string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
                return ConnectionTypeManager.GetPrivateKey(connection);

            return ResolvePrivateKey(EngineCurrencyManager.DataSourceEngine.FindConnection(connection.PrivateKeyConnectionID));
        }

        /// <summary>
        /// Same walk, but the first hop uses the given ID instead of the connection's own link.
        /// </summary>
        public static DataPrivateKey ResolvePrivateKey(Connection connection, string privateKeyConnectionId)
        {
            if (connection == null)
                return null;

            if (string.IsNullOrEmpty(privateKeyConnectionId))
                return ConnectionTypeManager.GetPrivateKey(connection);

            return ResolvePrivateKey(EngineCurrencyManager.DataSourceEngine.FindConnection(privateKeyConnectionId));
        }

        /// <summary>
        /// True when the connection's type supports private keys, or for FTP connections whose
        /// credentials use an SSH public key.
        /// </summary>
        public static bool SupportPrivateKey(Connection connection)
        {
            if (connection == null)
                return false;

            if (ConnectionTypeManager.Find(connection).SupportPrivateKey)
                return true;

            if(connection.ConnectionType == ConnectionType.FTP && connection.Credentials.CredentialType == CredentialResolverConnectionType.SshPublicKey)
                return true;

            return false;
        }
    }
}
