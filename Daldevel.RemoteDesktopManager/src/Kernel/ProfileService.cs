namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The profiler's line that empties its lines.
    /// </summary>
    public static partial class ProfileService
    {
        public const string CLEAR = "[Profiler:Clear]";
    }
}
