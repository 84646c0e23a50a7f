using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSConnectionDataSource
    {
        /// <summary>
        /// A login only tries the credentials: a refused one leaves <see cref="LoggedOn"/> false instead of
        /// raising <see cref="RDMSLoginException"/>.
        /// </summary>
        [XmlIgnore]
        public bool TestLoginMode { get; set; }

        [XmlIgnore]
        public bool LoggedOn { get; private set; }

        [XmlIgnore]
        public RDMSClient Client => new RDMSClient(this);

        /// <summary>
        /// The data source's user on the server; %username% stands for the user of this machine.
        /// </summary>
        private string ServerUserName => Regex.Replace(this.UserName, "%username%", Environment.UserName, RegexOptions.IgnoreCase);

        /// <summary>
        /// Logs on through <see cref="Client"/>; the server's user becomes the logged user.
        /// </summary>
        public override void Login()
        {
            this.IsLogged = false;
            this.Client.TouchProxy();
            this.LoginAs(this.LoggedOn, this.ServerUserName);
        }

        /// <summary>
        /// The data source's connection to its server.
        /// </summary>
        public class RDMSClient
        {
            private readonly RDMSConnectionDataSource dataSource;

            public RDMSClient(RDMSConnectionDataSource dataSource)
            {
                this.dataSource = dataSource;
            }

            /// <summary>
            /// Reaches the server and logs the data source's user on.
            /// </summary>
            public void TouchProxy()
            {
                string userName = this.dataSource.ServerUserName;
                this.dataSource.LoggedOn = RDMSServer.Login(this.dataSource.Server, userName, this.dataSource.Password);

                if (!this.dataSource.LoggedOn && !this.dataSource.TestLoginMode)
                    throw new RDMSLoginException(userName);
            }
        }
    }
}
