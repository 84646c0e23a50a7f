// Stand-in for the cloud service's account sign-in. A sign-in completes when the tester has written the
// account name to the data folder's Cloud/SignIn.txt (CompleteSignIn does it); the sign-in uses it up and
// keeps the open session in Cloud/Session.txt.
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Stubs
{
    public static class CloudSignIn
    {
        private static string SignInFile => Path.Combine(ApplicationManager.DataFolder, "Cloud", "SignIn.txt");

        private static string SessionFile => Path.Combine(ApplicationManager.DataFolder, "Cloud", "Session.txt");

        /// <summary>
        /// The account of the open session; null when signed out.
        /// </summary>
        public static string Account => File.Exists(SessionFile) ? File.ReadAllText(SessionFile).Trim() : null;

        /// <summary>
        /// The tester's step: completes the next sign-in for <paramref name="account"/>.
        /// </summary>
        public static void CompleteSignIn(string account)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SignInFile));
            File.WriteAllText(SignInFile, account);
        }

        public static bool SignIn()
        {
            if (!File.Exists(SignInFile))
                return false;

            string account = File.ReadAllText(SignInFile).Trim();
            File.Delete(SignInFile);

            if (account.Length == 0)
                return false;

            File.WriteAllText(SessionFile, account);
            return true;
        }

        public static void SignOut()
        {
            File.Delete(SessionFile);
        }
    }
}
