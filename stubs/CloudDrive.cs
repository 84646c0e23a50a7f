// Stand-in for the cloud service's online drive: each account's drive is a folder of files under the
// data folder's Cloud/Drive/<account>.
using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Stubs
{
    public static class CloudDrive
    {
        public static string GetFolder(string account)
        {
            if (string.IsNullOrEmpty(account))
                throw new InvalidOperationException("Not signed in to the cloud account.");

            string folder = Path.Combine(ApplicationManager.DataFolder, "Cloud", "Drive", account);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string GetFilePath(string account, string fileName) => Path.Combine(GetFolder(account), fileName);

        public static string[] GetFileNames(string account)
        {
            return Array.ConvertAll(Directory.GetFiles(GetFolder(account)), Path.GetFileName);
        }
    }
}
