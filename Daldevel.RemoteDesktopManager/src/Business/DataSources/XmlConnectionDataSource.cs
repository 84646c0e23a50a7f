using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Local data source: an XML file, relative to the data folder unless rooted.
    /// </summary>
    public partial class XmlConnectionDataSource : BaseConnectionDataSource
    {
        public string FileName { get; set; } = "Connections.xml";

        protected override string StoragePath => Path.Combine(ApplicationManager.DataFolder, this.FileName);
    }
}
