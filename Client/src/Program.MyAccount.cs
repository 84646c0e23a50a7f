using System;
using System.Linq;
using Client.Windows.MyAccountSettings;
using Client.Windows.Options.ExcludedTypes;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
    public static partial class Program
    {
        /// <summary>
        /// "PMProMyAccountSettingsWindow [select]": the token list.
        /// </summary>
        private static void ShowPMProAccounts(string[] args)
        {
            Run(new PMProMyAccountSettingsWindow(args.Contains("select")), null);
        }

        /// <summary>
        /// "PleasantPasswordServerMyAccountSettingsWindow [ENTRY]": the global settings, or those of the
        /// current data source's credential entry ENTRY.
        /// </summary>
        private static void ShowPleasantPasswordServer(string name)
        {
            var connection = name == null ? null : ConnectionManager.Connections.FirstOrDefault(c => c.Name == name);
            if (name != null && connection == null)
            {
                Console.Error.WriteLine("No entry named " + name);
                return;
            }

            Run(new PleasantPasswordServerMyAccountSettingsWindow(connection?.Credentials), null);
        }

        /// <summary>
        /// "ExcludedTypeOptionsWindow ITEMTYPE [TYPEID...]": the entry types with TYPEID... excluded.
        /// </summary>
        private static void ShowExcludedTypes(string[] args)
        {
            var itemType = args.Length > 0 ? (ItemTypeEnum)Enum.Parse(typeof(ItemTypeEnum), args[0]) : ItemTypeEnum.Contact;
            Run(new ExcludedTypeOptionsWindow(ConnectionTypeManager.GetDescriptors(), itemType) { ExcludedTypes = args.Skip(1).ToArray() },
                w => "ExcludedTypes: " + string.Join(", ", w.ExcludedTypes));
        }
    }
}
