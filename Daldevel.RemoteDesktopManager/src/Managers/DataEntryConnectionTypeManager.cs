using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Descriptors of the kinds of data entries.
    /// </summary>
    public static partial class DataEntryConnectionTypeManager
    {
        private static readonly DataEntryConnectionTypeDescriptor[] descriptors =
        {
            new DataEntryCreditCardConnectionTypeDescriptor(),
            new DataEntryCryptoColdStorageConnectionTypeDescriptor(),
            new DataEntryDoorCodeConnectionTypeDescriptor()
        };

        /// <summary>
        /// The kinds have no sub types of their own, so subConnectionType does not change the result.
        /// </summary>
        public static DataEntryConnectionTypeDescriptor Find(DataEntryConnectionType dataEntryConnectionType, string subConnectionType)
        {
            return descriptors.FirstOrDefault(d => d.DataEntryConnectionType == dataEntryConnectionType) ?? new DataEntryConnectionTypeDescriptor(dataEntryConnectionType);
        }
    }
}
