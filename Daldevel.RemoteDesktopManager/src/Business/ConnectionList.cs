using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The list of entries an engine holds.
    /// </summary>
    public partial class ConnectionList : List<Connection>
    {
        /// <summary>
        /// Removes every entry; keeps the allocated room when <paramref name="keepCapacity"/> is set.
        /// </summary>
        public void Clear(bool keepCapacity)
        {
            this.Clear();

            if (!keepCapacity)
                this.TrimExcess();
        }
    }
}
