using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Carries an option changed on one editor page to the editor, which hands it to its other pages.
    /// </summary>
    public static partial class OptionChangeManager
    {
        public static event Action<object, string, object> Changed;

        public static void SignalChanges(object sender, string optionName, object option)
        {
            Changed?.Invoke(sender, optionName, option);
        }
    }
}
