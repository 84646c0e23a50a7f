using System;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Measures how long a block takes and writes it to the profiler log when the block ends.
    /// </summary>
    public static partial class DebugStopwatchManager
    {
        /// <summary>
        /// Measures of a higher level are not written.
        /// </summary>
        public static ProfilerLevel ProfilerLevel { get; set; } = ProfilerLevel.Basic;

        public static IDisposable Create(string name, bool enabled, ProfilerLevel level)
        {
            return new DebugStopwatch(name, enabled && level <= ProfilerLevel);
        }

        private sealed class DebugStopwatch : IDisposable
        {
            private readonly string name;
            private readonly Stopwatch stopwatch;

            public DebugStopwatch(string name, bool enabled)
            {
                this.name = name;
                this.stopwatch = enabled ? Stopwatch.StartNew() : null;
            }

            public void Dispose()
            {
                if (this.stopwatch == null)
                    return;

                this.stopwatch.Stop();
                LogManager.LogDebug(this.name + ": " + this.stopwatch.ElapsedMilliseconds + " ms", DebugLevel.Profiler, false);
            }
        }
    }
}
