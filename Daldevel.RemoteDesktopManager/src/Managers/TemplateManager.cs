using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class TemplateManager
    {
        /// <summary>
        /// A new entry of the type <paramref name="typeID"/> in <paramref name="group"/>, named
        /// <paramref name="name"/> or, when that is null and <paramref name="useTypeName"/> is set, after its type.
        /// </summary>
        public static Connection CreateDefaultTypeTemplate(string typeID, string name, bool useTypeName, string group, bool isPrivate)
        {
            IConnectionTypeDescriptor descriptor = ConnectionTypeManager.GetDescriptors().First(d => d.TypeID == typeID);
            return new Connection
            {
                ConnectionType = descriptor.ConnectionType,
                Name = name ?? (useTypeName ? descriptor.Name : string.Empty),
                Group = group,
                IsPrivate = isPrivate
            };
        }
    }
}
