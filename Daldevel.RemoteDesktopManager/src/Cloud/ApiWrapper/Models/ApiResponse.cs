namespace Daldevel.Cloud.ApiWrapper.Models
{
    /// <summary>
    /// What a cloud service call returned.
    /// </summary>
    public partial class ApiResponse<T>
    {
        public T Data { get; set; }
    }
}
