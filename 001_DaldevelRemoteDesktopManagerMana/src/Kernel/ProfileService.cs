using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Keeps the profiler lines; the <see cref="CLEAR"/> line empties them.
    /// </summary>
    public static partial class ProfileService
    {
        public const string CLEAR = "[Profiler:Clear]";

        private static readonly List<string> entries = new List<string>();

        public static string[] Entries
        {
            get
            {
                lock (entries)
                    return entries.ToArray();
            }
        }

        public static void Add(string line)
        {
            lock (entries)
            {
                if (line == CLEAR)
                    entries.Clear();
                else
                    entries.Add(line);
            }
        }
    }
}
