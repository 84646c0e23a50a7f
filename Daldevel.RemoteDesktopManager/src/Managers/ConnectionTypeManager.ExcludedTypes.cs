/*
 * Returns the result of Find for every ConnectionType value.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionTypeManager
    {
        /// <summary>
        /// The descriptor of every entry type.
        /// </summary>
        public static IConnectionTypeDescriptor[] GetDescriptors()
        {
            // A new Connection is built for each type only to carry that type into Find; the array
            // follows the order of Enum.GetValues.
            return Enum.GetValues(typeof(ConnectionType)).Cast<ConnectionType>().Select(type => Find(new Connection { ConnectionType = type })).ToArray();
        }
    }
}
