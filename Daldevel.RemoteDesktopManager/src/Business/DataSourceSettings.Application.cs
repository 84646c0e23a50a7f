/*
 * Adds application policy to the data source settings: auto-lock behaviour, switches that turn
 * features off or allow local extras, a default welcome page and template folder, and which
 * editions may open the data source. The bool switches default to false, so a new settings object
 * disables nothing and allows no local extras. The edition flags default to true, so every edition
 * is admitted until a flag is cleared.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public partial class DataSourceSettings
    {
        /// <summary>
        /// Minutes of idle time before the application locks.
        /// </summary>
        public int AutoLockTimeOut { get; set; }

        /// <summary>
        /// The auto-lock triggers use DefaultBoolean rather than bool, so each can hold more than
        /// plain on or off.
        /// </summary>
        public DefaultBoolean AutoLockOnIdle { get; set; }

        public DefaultBoolean AutoLockOnMinimize { get; set; }

        public DefaultBoolean AutoLockOnWindowsLock { get; set; }

        public DefaultBoolean AutoLockOnStandby { get; set; }

        public DefaultBoolean AutoLockOnGoOffline { get; set; }

        public DefaultBoolean AutoLockGoOfflineIfAvailable { get; set; }

        public DefaultBoolean AutoLockAutomaticallyReconnectOnActivity { get; set; }

        /// <summary>
        /// The two Force switches default to false, so neither extra sign-in is required unless
        /// set.
        /// </summary>
        public bool ForceApplicationPasswordWindows { get; set; }

        public bool ForceApplicationGoogleAuthentification { get; set; }

        public bool DisableStackTrace { get; set; }

        /// <summary>
        /// Every Disable switch starts false, leaving its feature on.
        /// </summary>
        public bool DisableLocalPassword { get; set; }

        public bool DisableDataSourcePassword { get; set; }

        public bool DisableQuickConnect { get; set; }

        /// <summary>
        /// The Allow switches for local templates and settings start false, unlike the edition
        /// flags below.
        /// </summary>
        public bool AllowLocalTemplates { get; set; }

        public bool AllowLocalPasswordTemplates { get; set; }

        public bool DisableDefaultTemplatesEditing { get; set; }

        public bool DisableDragAndDrop { get; set; }

        public bool AllowLocalSpecificSettings { get; set; }

        public bool DisableRdmAgentAndJump { get; set; }

        public bool ForceDefaultHtmlWelcomePage { get; set; }

        /// <summary>
        /// Like every string in this class, this starts empty rather than null.
        /// </summary>
        public string DefaultHtmlWelcomePage { get; set; } = string.Empty;

        /// <summary>
        /// Folder of the templates offered by default.
        /// </summary>
        public string DefaultTemplatePath { get; set; } = string.Empty;

        /// <summary>
        /// Which editions of the application may open the data source.
        /// </summary>
        public bool AllowAccessWindowsRDM { get; set; } = true;

        /// <summary>
        /// Each edition has its own flag, and all of them default to true.
        /// </summary>
        public bool AllowAccessMacRDM { get; set; } = true;

        public bool AllowAccessLinuxRDM { get; set; } = true;

        public bool AllowAccessAndroidRDM { get; set; } = true;

        public bool AllowAccessIOSRDM { get; set; } = true;
    }
}
