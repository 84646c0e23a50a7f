namespace Daldevel.Utils
{
    /// <summary>
    /// Forwards to System.Web's <see cref="System.Web.HttpUtility"/>.
    /// </summary>
    public static partial class HttpUtility
    {
        public static string UrlDecode(string value) => System.Web.HttpUtility.UrlDecode(value);
    }
}
