using Daldevel.Cloud.ApiWrapper.Models;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// Calls the cloud service for an account, once <see cref="Login"/> has signed it in.
    /// </summary>
    public partial class RDMOWebApiClient
    {
        private readonly RDMOManager.CloudManagerWrapper cloudManager;

        public RDMOWebApiClient(RDMOManager.CloudManagerWrapper cloudManager)
        {
            this.cloudManager = cloudManager;
        }

        public RDMOWebClient WebClient { get; private set; }

        /// <summary>
        /// Signs <paramref name="userName"/> in; raises <see cref="UserCancelConnectionException"/> when the
        /// sign-in is not completed.
        /// </summary>
        public void Login(string userName, string password, bool showUI, string applicationName, string applicationPassword)
        {
            if (!this.cloudManager.Login(userName))
                throw new UserCancelConnectionException();

            this.WebClient = new RDMOWebClient(userName);
        }
    }

    /// <summary>
    /// The cloud service's calls for a signed-in account.
    /// </summary>
    public partial class RDMOWebClient
    {
        private readonly string account;

        public RDMOWebClient(string account)
        {
            this.account = account;
        }

        public ApiResponse<UserService[]> GetHubs()
        {
            return new ApiResponse<UserService[]> { Data = CloudHubs.GetHubs(this.account).ToArray() };
        }
    }

    /// <summary>
    /// The online drive of a signed-in account.
    /// </summary>
    public partial class RDMOWebProxy
    {
        private readonly string account;

        public RDMOWebProxy(string account)
        {
            this.account = account;
        }

        public DriveDataSourceInfo[] GetDriveDataSources()
        {
            return System.Array.ConvertAll(CloudDrive.GetFileNames(this.account), name => new DriveDataSourceInfo { Name = System.Web.HttpUtility.UrlEncode(name) });
        }
    }
}
