using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Finds the descriptor of an entry's type. Descriptors are the library's classes implementing
    /// <see cref="IConnectionTypeDescriptor"/> with a constructor taking nothing; the first one found for a type serves it.
    /// </summary>
    public static partial class ConnectionTypeManager
    {
        private static Dictionary<ConnectionType, IConnectionTypeDescriptor> descriptors;

        private static Dictionary<ConnectionType, IConnectionTypeDescriptor> Descriptors => descriptors ??= typeof(ConnectionTypeManager).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && typeof(IConnectionTypeDescriptor).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            .OrderBy(t => t.FullName)
            .Select(t => (IConnectionTypeDescriptor)Activator.CreateInstance(t))
            .GroupBy(d => d.ConnectionType)
            .ToDictionary(g => g.Key, g => g.First());

        /// <summary>
        /// The descriptor of the entry's type; a plain descriptor for a type none describes.
        /// </summary>
        public static IConnectionTypeDescriptor Find(Connection connection)
        {
            return Descriptors.TryGetValue(connection.ConnectionType, out var descriptor) ? descriptor : new ConnectionTypeDescriptor(connection.ConnectionType);
        }

        public static DataPrivateKey GetPrivateKey(Connection connection)
        {
            return Find(connection).GetPrivateKey(connection);
        }

        public static void SetPrivateKey(Connection connection, DataPrivateKey privateKey)
        {
            Find(connection).SetPrivateKey(connection, privateKey);
        }
    }
}
