// Stand-in for the cloud service's hub list: the hubs of an account are read from the data folder's
// Cloud/Hubs/<account>.xml (a list of hubs with their names and addresses).
using System;
using System.Collections.Generic;
using System.IO;
using Daldevel.Cloud.ApiWrapper.Models;
using Daldevel.Utils;

namespace Daldevel.Stubs
{
    public static class CloudHubs
    {
        public static List<UserService> GetHubs(string account)
        {
            if (string.IsNullOrEmpty(account))
                throw new InvalidOperationException("Not signed in to the cloud account.");

            return XmlFileHelper.Load<List<UserService>>(Path.Combine("Cloud", "Hubs", account + ".xml"));
        }
    }
}
