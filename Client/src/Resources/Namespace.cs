// The first commit imports this namespace; the texts it uses are in Daldevel.RemoteDesktopManager.Properties.
namespace Daldevel.Resources { }
