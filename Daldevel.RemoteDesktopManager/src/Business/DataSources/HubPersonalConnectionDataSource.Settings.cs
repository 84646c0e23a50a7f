/*
 * Adds the user name and server, both empty rather than null by default, to the personal hub data
 * source.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class HubPersonalConnectionDataSource
    {
        public string UserName { get; set; } = string.Empty;

        public string Server { get; set; } = string.Empty;
    }
}
