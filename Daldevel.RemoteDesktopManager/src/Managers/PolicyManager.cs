using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The policy set by an administrator, kept in the data folder.
    /// </summary>
    public static partial class PolicyManager
    {
        public const string FILE_NAME = "Policy.xml";

        public static Policy Policy => XmlFileHelper.Load<Policy>(FILE_NAME);
    }

    public partial class Policy
    {
        public bool DisableMyAccountSettings { get; set; }
    }
}
