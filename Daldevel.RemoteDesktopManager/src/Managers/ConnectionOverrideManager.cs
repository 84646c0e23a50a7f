/*
 * Keeps two override lists, user and local, in XML files whose paths are relative to the Overrides
 * folder. Every getter reloads its file, so there is no cached copy to go stale. Every setter
 * rewrites the whole file from the array it is given.
 */
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Per-user and per-machine overrides of entries, kept in the data folder's Overrides folder.
    /// </summary>
    public static partial class ConnectionOverrideManager
    {
        /// <summary>
        /// When the loaded list holds no Overrides array, this returns a new empty array, so
        /// callers never see null from it.
        /// </summary>
        public static BaseConnectionOverride[] ConnectionUserOverrides => XmlFileHelper.Load<OverrideList>(UserFileName).Overrides ?? new BaseConnectionOverride[0];

        public static BaseConnectionOverride[] ConnectionLocalOverrides => XmlFileHelper.Load<OverrideList>(LocalFileName).Overrides ?? new BaseConnectionOverride[0];

        /// <summary>
        /// The given array replaces the whole saved list, so to add one override, pass the old
        /// array with the new item included.
        /// </summary>
        public static void SetUserConnectionOverrides(BaseConnectionOverride[] overrides)
        {
            XmlFileHelper.Save(UserFileName, new OverrideList { Overrides = overrides });
        }

        public static void SetLocalConnectionOverrides(BaseConnectionOverride[] overrides)
        {
            XmlFileHelper.Save(LocalFileName, new OverrideList { Overrides = overrides });
        }

        private static string UserFileName => Path.Combine("Overrides", "User.xml");

        private static string LocalFileName => Path.Combine("Overrides", "Local.xml");

        /// <summary>
        /// This wrapper is the root object saved to and loaded from each override file.
        /// </summary>
        public class OverrideList
        {
            public BaseConnectionOverride[] Overrides { get; set; }
        }
    }
}
