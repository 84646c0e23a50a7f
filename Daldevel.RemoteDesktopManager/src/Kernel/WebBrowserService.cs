using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public static partial class WebBrowserService
    {
        /// <summary>
        /// Opens <paramref name="url"/> in the user's browser (xdg-open; stubs/xdg-open on machines without a
        /// desktop).
        /// </summary>
        public static void OpenBrowser(string url)
        {
            Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
        }
    }
}
