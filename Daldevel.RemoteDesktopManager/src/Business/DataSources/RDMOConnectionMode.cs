namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// How an online drive data source signs in to the cloud account.
    /// </summary>
    public enum RDMOConnectionMode
    {
        Default = 0,
        ApplicationPassword
    }
}
