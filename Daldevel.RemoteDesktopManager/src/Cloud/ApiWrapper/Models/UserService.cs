namespace Daldevel.Cloud.ApiWrapper.Models
{
    /// <summary>
    /// A hub the cloud account may use.
    /// </summary>
    public partial class UserService
    {
        public string Name { get; set; }

        public string Url { get; set; }
    }
}
