/*
 * Gives the long or short date pattern of the calling thread's current culture.
 */
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Display formats of the current culture.
    /// </summary>
    public static partial class FormatManager
    {
        public static string GetDateFormat(bool longFormat)
        {
            var format = CultureInfo.CurrentCulture.DateTimeFormat;
            // In en-US, false gives "M/d/yyyy" and true gives "dddd, MMMM d, yyyy".
            return longFormat ? format.LongDatePattern : format.ShortDatePattern;
        }
    }
}
