// Stand-in for the cloud service's online backups: each backup data source of an account is a folder
// under the data folder's Cloud/Backup/<account>/<name>, holding its History.xml and one <id>.xml of
// entries per stored backup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace Daldevel.Stubs
{
    public static class OnlineBackupService
    {
        private static string GetFolder(string account, string name = "")
        {
            if (string.IsNullOrEmpty(account))
                throw new InvalidOperationException("Not signed in to the cloud account.");

            return Path.Combine("Cloud", "Backup", account, name);
        }

        public static string[] GetDataSourceNames(string account)
        {
            string folder = XmlFileHelper.PathOf(GetFolder(account));
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
        }

        public static RDMOBackupHistory[] GetHistory(string account, string name)
        {
            return XmlFileHelper.Load<List<RDMOBackupHistory>>(Path.Combine(GetFolder(account, name), "History.xml")).ToArray();
        }

        /// <summary>
        /// Stores the entries as a new backup, giving <paramref name="history"/> the next ID.
        /// </summary>
        public static void Store(string account, string name, RDMOBackupHistory history, Connection[] connections)
        {
            var histories = GetHistory(account, name);
            history.ID = histories.Length == 0 ? 1 : histories.Max(h => h.ID) + 1;
            XmlFileHelper.Save(Path.Combine(GetFolder(account, name), history.ID + ".xml"), connections);
            XmlFileHelper.Save(Path.Combine(GetFolder(account, name), "History.xml"), histories.Concat(new[] { history }).ToArray());
        }

        /// <summary>
        /// The entries of a stored backup; null when there is none with that ID.
        /// </summary>
        public static Connection[] Load(string account, string name, string id)
        {
            string fileName = Path.Combine(GetFolder(account, name), id + ".xml");
            return File.Exists(XmlFileHelper.PathOf(fileName)) ? XmlFileHelper.Load<List<Connection>>(fileName).ToArray() : null;
        }
    }
}
