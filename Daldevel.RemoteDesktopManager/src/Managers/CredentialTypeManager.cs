/*
 * Maps a connection's credential settings to the objects that handle them. GetResolver picks a
 * resolver from the credential type alone. FindDescriptor handles one credential-resolver case
 * itself and passes every other connection on to ConnectionTypeManager.Find. Both create a new
 * instance on every call, so callers share no state through them.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Resolvers and descriptors of credential entries, by credential type.
    /// </summary>
    public static partial class CredentialTypeManager
    {
        /// <summary>
        /// Null for a credential type without a resolver.
        /// </summary>
        public static CredentialResolver GetResolver(ConnectionCredentials credentials)
        {
            // Reads credentials.CredentialType at once, so a null credentials argument throws
            // instead of giving null.
            switch (credentials.CredentialType)
            {
                // The two stored-credential types fall through to the same resolver class; every
                // other value reaches default.
                case CredentialResolverConnectionType.CyberArkAAM:
                case CredentialResolverConnectionType.CyberArkRSASecurID:
                    return new CyberArkStoredCredentialResolver();
                default:
                    return null;
            }
        }

        public static IConnectionTypeDescriptor FindDescriptor(Connection connection)
        {
            // Both tests must pass. A CredentialResolver connection of any other credential type
            // still goes to ConnectionTypeManager.Find. Because && short-circuits, Credentials is
            // read only for CredentialResolver connections.
            return connection.ConnectionType == ConnectionType.CredentialResolver && connection.Credentials.CredentialType == CredentialResolverConnectionType.CyberArk
                ? new CyberArkCredentialResolverConnectionTypeDescriptor()
                : ConnectionTypeManager.Find(connection);
        }
    }
}
