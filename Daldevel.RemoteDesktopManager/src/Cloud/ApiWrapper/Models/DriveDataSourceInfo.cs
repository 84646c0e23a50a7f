namespace Daldevel.Cloud.ApiWrapper.Models
{
    /// <summary>
    /// A file on the online drive; its name comes URL-encoded.
    /// </summary>
    public partial class DriveDataSourceInfo
    {
        public string Name { get; set; }
    }
}
