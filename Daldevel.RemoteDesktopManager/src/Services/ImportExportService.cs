using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static partial class ImportExportService
    {
        /// <summary>
        /// Names of the current data source's entries whose host is host or url, comma separated;
        /// empty when there are none.
        /// </summary>
        public static string ExistList(string host, string url)
        {
            return string.Join(", ", ConnectionManager.Connections
                .Where(c => !string.IsNullOrEmpty(c.Host) && (string.Equals(c.Host, host, StringComparison.OrdinalIgnoreCase) || string.Equals(c.Host, url, StringComparison.OrdinalIgnoreCase)))
                .Select(c => c.Name));
        }
    }
}
