// Some windows and views import this namespace; the texts they use are in Daldevel.RemoteDesktopManager.Properties.
namespace Daldevel.Resources { }
