/*
 * Resolves the data folder again on every read, so a change to DALDEVEL_RDM_DATA during the run
 * moves the folder. The example program depends on this by setting the variable before its first
 * read.
 */
using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ApplicationManager
    {
        /// <summary>
        /// The data folder: env var DALDEVEL_RDM_DATA, else ~/.local/share/Daldevel/RemoteDesktopManager.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("DALDEVEL_RDM_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Daldevel", "RemoteDesktopManager");
                // Creating the folder on every read means callers always get a folder that exists;
                // creating one that already exists does nothing.
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
