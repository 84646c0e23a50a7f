/*
 * Enumerations for where an entry's view opens and on which monitor; Embedded and Primary are the
 * zero defaults.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionDisplayMode
    {
        Embedded,
        External,
        Fullscreen,
        MaximizedToParent
    }

    public enum DisplayMonitor
    {
        Primary,
        Secondary,
        Current
    }
}
