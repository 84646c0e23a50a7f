// Namespaces the code imports where the library has nothing of its own.
namespace Daldevel.RemoteDesktopManager.Attributes { }
namespace Daldevel.RemoteDesktopManager.Business.DataSources.Base.Connection { }
