using System.Collections.Generic;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The translation table of the user interface: texts by widget name.
    /// </summary>
    public static partial class LocalizationManager
    {
        public static CultureInfo UICulture { get; set; } = CultureInfo.CurrentUICulture;

        public static LocalizationSource Source { get; } = new LocalizationSource(new Dictionary<string, string>
        {
            ["gbBackup"] = "Backup",
            ["gbPrivateVault"] = "Private Vault",
            ["butPort"] = "Default",
            ["butProxyPort"] = "Default",
            ["butSshPort"] = "Default",
        });
    }

    /// <summary>
    /// English texts by key; the only language the program has.
    /// </summary>
    public partial class LocalizationSource
    {
        private readonly Dictionary<string, string> texts;

        public LocalizationSource(Dictionary<string, string> texts)
        {
            this.texts = texts;
        }

        /// <summary>
        /// The text of the key, or null when the table has none.
        /// </summary>
        public string GetTranslationWithNull(string key, CultureInfo culture)
        {
            return key != null && this.texts.TryGetValue(key, out var text) ? text : null;
        }
    }
}
