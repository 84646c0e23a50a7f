/*
 * Supplies the English texts of user-facing messages as static properties, each returning the same
 * literal on every read. Some texts hold a {0} placeholder that must be filled through string
 * formatting before display. Tests compare shown messages against these same properties, so
 * editing a text updates the expected values too.
 */
namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Texts of the messages shown to the user (English).
    /// </summary>
    public static partial class MsgResources
    {
        public static string AccountIsRequired => "The account is required.";
        /// <summary>
        /// A connection test is expected to show exactly one of this pair, failed or successful.
        /// </summary>
        public static string ConnectionFailed => "Connection failed.";
        public static string ConnectionSuccessful => "Connection successful.";
        public static string CredentialIsRequired => "The credential is required.";
        public static string CyberArkAimTheCertificateIsRequired => "The certificate is required.";
        public static string CyberArkNoSafeCouldBeFound => "No safe could be found.";
        public static string CyberArkUnableToConnectToServer => "Unable to connect to the server.";
        /// <summary>
        /// Carries one {0} placeholder. It must go through string.Format with one argument, or the
        /// braces are shown as typed.
        /// </summary>
        public static string DeleteThisXTokenEntry => "Delete the token entry of {0}?";
        public static string DoYouReallyWantToDeleteTheSelectedCustomVariables => "Do you really want to delete the selected custom variables?";
        public static string FavoriteFolderNameAlreadyExists => "A favorite folder with this name already exists.";
        public static string PleaseEnterTheNameAndValue => "Please enter the name and the value.";
        public static string PrivateKeyMustBeInWalletImportFormat => "The private key must be in Wallet Import Format.";
        public static string SecretKeyIsRequired => "The secret key is required.";
        public static string TheAAMCredentialIsRequired => "The AAM credential is required.";
        /// <summary>
        /// Also a one-argument format text, with {0} in the middle of the sentence.
        /// </summary>
        public static string TheAccountHasBeenValidatedShouldWorkProperly => "The account {0} has been validated and should work properly.";
        public static string TheAccountNotValidatedYet => "The account has not been validated yet.";
        public static string TheApplicationIDIsRequired => "The application ID is required.";
        public static string TheCyberArkIntegrationRequiresAtLeastASiteLicense => "The CyberArk integration requires at least a site license.";
        public static string TheDataEntryNameIsRequired => "The data entry name is required.";
        /// <summary>
        /// Required-field texts such as these are what a view's Save reports when a field is empty.
        /// </summary>
        public static string TheDataSourceFilenameIsRequired => "The data source file name is required.";
        /// <summary>
        /// Expected first when a drive data source is saved with no name, before any file name
        /// check runs.
        /// </summary>
        public static string TheDataSourceNameIsRequired => "The data source name is required.";
        /// <summary>
        /// Expected for a file name containing a slash, such as team/vault, once name and file name
        /// are both filled in.
        /// </summary>
        public static string TheFileNameIsInvalid => "The file name is invalid.";
        /// <summary>
        /// Another single-placeholder format text; {0} is the conflicting file's name.
        /// </summary>
        public static string TheFileXAlreadyExistsInTheDestinationFolderWhatWillYouDoWithIt => "The file {0} already exists in the destination folder. What will you do with it?";
        public static string TheFilenameIsRequired => "The file name is required.";
        /// <summary>
        /// Also given when the host holds only spaces, since the host is trimmed before it is
        /// checked.
        /// </summary>
        public static string TheHostIsRequired => "The host is required.";
        public static string ThePasswordIsRequired => "The password is required.";
        public static string TheRSASecurIDCredentialIsRequired => "The RSA SecurID credential is required.";
        /// <summary>
        /// Expected for a server entry without a web address form, such as a bare localhost.
        /// </summary>
        public static string TheServerUrlIsInvalid => "The server URL is invalid.";
        public static string TheServerUrlIsRequired => "The server URL is required.";
        public static string TheUrlIsRequired => "The URL is required.";
        public static string TheUserNameIsRequired => "The username is required.";
        public static string ThisNameAlreadyExists => "This name already exists.";
        /// <summary>
        /// Has no placeholder. It ends in a colon and a space so the address can be concatenated
        /// directly after it.
        /// </summary>
        public static string UnableToOpenTheUrl => "Unable to open the URL: ";
        public static string YouMustEnterACustomDomainField => "You must enter a custom domain field.";
    }
}
