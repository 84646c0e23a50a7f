namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A custom variable of a data source; its name is written $NAME$.
    /// </summary>
    public partial class DataSourceVariable
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Value { get; set; }
    }
}
