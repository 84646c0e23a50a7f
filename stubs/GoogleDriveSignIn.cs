// Stand-in for the cloud drive's OAuth sign-in. The sign-in is completed when a refresh token stands
// in the data folder's GoogleDriveSignIn.txt (written by the tester in place of the browser consent);
// the token is handed out once, like an authorisation code.
using System.IO;
using Daldevel.Utils;

namespace Daldevel.Stubs
{
    public static class GoogleDriveSignIn
    {
        public static string Authorize()
        {
            var path = XmlFileHelper.PathOf("GoogleDriveSignIn.txt");
            if (!File.Exists(path))
                return string.Empty;

            var token = File.ReadAllText(path).Trim();
            File.Delete(path);
            return token;
        }
    }
}
