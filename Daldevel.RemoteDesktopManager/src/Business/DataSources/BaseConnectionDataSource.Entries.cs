namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class BaseConnectionDataSource
    {
        /// <summary>
        /// The data source hands out sensitive values only on request, so they are always kept hidden.
        /// </summary>
        public virtual bool MustResolveSensitiveProperties => false;
    }

    public partial class RDMSConnectionDataSource
    {
        public override bool MustResolveSensitiveProperties => true;
    }
}
