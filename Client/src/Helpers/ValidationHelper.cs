using System;

namespace Client.Helpers
{
    public static partial class ValidationHelper
    {
        /// <summary>
        /// An absolute http or https address.
        /// </summary>
        public static bool IsValidWebUrl(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
