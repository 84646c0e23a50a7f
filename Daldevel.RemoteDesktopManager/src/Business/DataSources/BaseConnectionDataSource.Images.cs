namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class BaseConnectionDataSource
    {
        /// <summary>
        /// Entries may show images of their own.
        /// </summary>
        public DefaultBoolean AllowCustomImage { get; set; }
    }
}
