// Stand-in for the server of server data sources. It runs on this machine only: an address whose
// host is not this machine cannot be reached. It checks user and password against the data folder's
// RDMSUsers.xml (a list of users with their passwords).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Daldevel.Utils;

namespace Daldevel.Stubs
{
    public static class RDMSServer
    {
        public static bool Login(string serverUrl, string userName, string password)
        {
            var host = new Uri(serverUrl).Host;
            bool isThisMachine = host == "localhost" || string.Equals(host, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)
                || IPAddress.TryParse(host, out var address) && IPAddress.IsLoopback(address);

            if (!isThisMachine)
                throw new WebException("The remote name could not be resolved: '" + host + "'", WebExceptionStatus.NameResolutionFailure);

            var users = XmlFileHelper.Load<List<User>>("RDMSUsers.xml");
            return users.Any(user => string.Equals(user.UserName, userName, StringComparison.OrdinalIgnoreCase) && user.Password == password);
        }

        public class User
        {
            public string UserName { get; set; }

            public string Password { get; set; }
        }
    }
}
