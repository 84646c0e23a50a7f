namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Level of a debug log line; a line is written when its level is at most <see cref="Managers.LogManager.DebugLevel"/>.
    /// </summary>
    public enum DebugLevel
    {
        Error = 0,
        Low,
        Medium,
        Profiler
    }

    /// <summary>
    /// Detail of a profiler measure; measures above <see cref="Managers.DebugStopwatchManager.ProfilerLevel"/> are not recorded.
    /// </summary>
    public enum ProfilerLevel
    {
        None = 0,
        Basic,
        Detailed
    }
}
