using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The user's favourite folders (full paths, '\' between levels), kept in the data folder's Favorites.xml.
    /// </summary>
    public static partial class FavoriteManager
    {
        private const string FileName = "Favorites.xml";

        public static List<string> Folders => XmlFileHelper.Load<List<string>>(FileName);

        public static bool FolderExists(string folder)
        {
            return Folders.Any(f => string.Equals(f, folder, StringComparison.OrdinalIgnoreCase));
        }

        public static void AddFolder(string folder)
        {
            var folders = Folders;
            folders.Add(folder);
            XmlFileHelper.Save(FileName, folders);
        }
    }
}
