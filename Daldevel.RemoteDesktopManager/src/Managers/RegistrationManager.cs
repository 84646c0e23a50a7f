using System.IO;
using Daldevel.Stubs;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The product registration: the serial kept in the data folder, graded by the licence service.
    /// </summary>
    public static partial class RegistrationManager
    {
        public static string Serial
        {
            get
            {
                var path = XmlFileHelper.PathOf("Serial.txt");
                return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
            }
        }

        public static bool IsSiteOrBetter(string serial)
        {
            return LicenceService.GetLevel(serial) >= LicenceLevel.Site;
        }
    }
}
