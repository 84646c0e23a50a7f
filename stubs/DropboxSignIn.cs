// Stand-in for Dropbox's sign-in: the access token appears when the tester writes it to the data
// folder's Dropbox/Token.txt (CompleteSignIn does it).
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Stubs
{
    public static class DropboxSignIn
    {
        private static string TokenFile => Path.Combine(ApplicationManager.DataFolder, "Dropbox", "Token.txt");

        public static string AccessToken => File.Exists(TokenFile) ? File.ReadAllText(TokenFile).Trim() : string.Empty;

        public static void CompleteSignIn(string token)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TokenFile));
            File.WriteAllText(TokenFile, token);
        }
    }
}
