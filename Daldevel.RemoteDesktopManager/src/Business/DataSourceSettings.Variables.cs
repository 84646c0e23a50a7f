namespace Daldevel.RemoteDesktopManager.Business
{
    public partial class DataSourceSettings
    {
        /// <summary>
        /// The data source's own variables, offered beside the built-in ones.
        /// </summary>
        public DataSourceVariable[] DataSourceVariables { get; set; }
    }
}
