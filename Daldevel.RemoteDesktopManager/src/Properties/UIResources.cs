/*
 * Supplies the English captions of interface elements as static properties, each returning its
 * literal on every read. Interface code refers to them by property name, so renaming one means
 * renaming its uses as well.
 */
namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Texts of the user interface (English).
    /// </summary>
    public static partial class UIResources
    {
        public static string gbEntryType => "Entry Type";
        public static string gbExistingSessions => "Existing Sessions";
        public static string gbFolder => "Folder";
        public static string gbHost => "Host";
        public static string gbName => "Name";
        public static string gbSource => "Source";
        public static string gbUserName => "Username";
        public static string gbWorkstation => "Workstation";
        public static string lblApplication => "Application";
        public static string lblAutomatic => "Automatic";
        public static string lblCancel => "Cancel";
        public static string lblCode => "Code";
        /// <summary>
        /// A date format pattern rather than a caption: MM gives the month as two digits, yy the
        /// year as two digits, separated by a slash.
        /// </summary>
        public static string lblCreditCardDateFormat => "MM/yy";
        public static string lblDuo => "Duo";
        public static string lblEmail => "Email";
        public static string lblGoogleAuthenticator => "Google Authenticator";
        public static string lblManual => "Manual";
        public static string lblMicrosoftAuthenticator => "Microsoft Authenticator";
        public static string lblOpen => "Open";
        /// <summary>
        /// A full sentence shown as a label: the two-factor check is made on this machine only.
        /// </summary>
        public static string lblPromptForTwoFactorWarning => "The two-factor authentication is validated on this machine only; the server does not check it.";
        /// <summary>
        /// A full sentence too, shown where an agent and an entry's private key would otherwise
        /// both apply.
        /// </summary>
        public static string lblTheEntrysPrivateKeyWillBeIgnoredToAvoidConflictWithTheAgent => "The entry's private key will be ignored to avoid a conflict with the agent.";
        public static string lblYubiKey => "YubiKey";
        public static string mnuSearch => "Search";
    }
}
