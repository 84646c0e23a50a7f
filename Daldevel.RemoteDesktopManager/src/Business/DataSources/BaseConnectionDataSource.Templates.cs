namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class BaseConnectionDataSource
    {
        /// <summary>
        /// The data source's shared settings can stop its users editing the default templates.
        /// </summary>
        public virtual bool SupportDisablingDefaultTemplateEditing => false;
    }
}
