// Stand-in for the web (device) sign-in service: a sign-in started with Start completes when the
// tester creates the data folder's WebSignIn/Completed file (Complete does it); otherwise the device
// code times out after DeviceTimeoutSeconds (setting in WebSignIn/Timeout.txt, default 120).
using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Stubs
{
    public static class WebSignIn
    {
        private static DateTime started = DateTime.Now;

        private static string Folder => Path.Combine(ApplicationManager.DataFolder, "WebSignIn");

        private static string CompletedFile => Path.Combine(Folder, "Completed");

        private static string TimeoutFile => Path.Combine(Folder, "Timeout.txt");

        public static int DeviceTimeoutSeconds => File.Exists(TimeoutFile) ? int.Parse(File.ReadAllText(TimeoutFile).Trim()) : 120;

        public static bool IsCompleted => File.Exists(CompletedFile);

        public static bool IsTimedOut => !IsCompleted && (DateTime.Now - started).TotalSeconds >= DeviceTimeoutSeconds;

        /// <summary>
        /// Begins a new sign-in: the device code's time starts now and no completion is left over.
        /// </summary>
        public static void Start()
        {
            started = DateTime.Now;
            File.Delete(CompletedFile);
        }

        public static void Complete()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(CompletedFile, DateTime.Now.ToString("o"));
        }
    }
}
