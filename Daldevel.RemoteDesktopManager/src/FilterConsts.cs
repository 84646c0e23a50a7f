namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// File extensions offered by the file choosers.
    /// </summary>
    public static partial class FilterConsts
    {
        public static readonly string[] LOG_FILTER = { "log", "txt" };
    }
}
