using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Reads from a Pleasant Password Server; Uri is the server address from the URL and port.
    /// </summary>
    public partial class PleasantPasswordServerReader : IDisposable
    {
        private readonly CredentialsConnection connection;

        public PleasantPasswordServerReader(CredentialsConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// A URL without scheme is taken as https; null when no URL is set.
        /// </summary>
        public Uri Uri
        {
            get
            {
                string url = this.connection.PleasantPasswordServerWebUrl;
                if (string.IsNullOrEmpty(url))
                {
                    return null;
                }
                UriBuilder builder = new UriBuilder(url.Contains("://") ? url : "https://" + url);
                builder.Port = (int)this.connection.PleasantPasswordServerPort;
                return builder.Uri;
            }
        }

        public void Dispose()
        {
        }
    }
}
