/*
 * Opens one dialog or runs one action, chosen by name on the command line, the way that window's
 * caller would. Main initialises Gtk, registers the UI handlers and loads the user settings and
 * current data source. It then looks up the first argument in the Windows table and passes the
 * remaining arguments to the matching entry. Most entries build a dialog from those arguments and
 * hand it to Run, which prints the response and, after Ok, the fields the caller would read. Arg,
 * ParseVariable and ParseRecoveryCode turn raw argument strings into constructor inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Windows;
using Client.Windows.MyAccountSettings;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Stubs;
using Daldevel.Utils;
using Gtk;

namespace Client
{
    /// <summary>
    /// The start: <c>Client.exe NAME [ARGS]</c> opens window NAME the way its caller does, runs it and prints
    /// the response and what the caller reads from it.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Window name -> what its caller does with the arguments.
        /// </summary>
        private static readonly Dictionary<string, Action<string[]>> Windows = new Dictionary<string, Action<string[]>>
        {
            ["NewNameWindow"] = args => Run(new NewNameWindow { OldName = Arg(args, 0) ?? string.Empty }, w => $"NewName: {w.NewName}"),
            ["ExternalCredentialsPomptWindow"] = args => Run(new ExternalCredentialsPomptWindow(Arg(args, 0)), w => $"Password: {w.Password}"),
            ["NewFavoriteFolderWindow"] = args => Run(new NewFavoriteFolderWindow(Arg(args, 0) ?? string.Empty), w => $"Folder: {w.Folder}",
                w => FavoriteManager.AddFolder((Arg(args, 0) ?? string.Empty).EnsureTraillingSlash() + w.Folder)),
            ["FileExistsWindow"] = args => Run(new FileExistsWindow(Arg(args, 0), args.Skip(1).Select(a => (FileExistsResult)Enum.Parse(typeof(FileExistsResult), a)).ToArray()), w => $"Result: {w.Result}"),
            ["EditDataSourceVariablesWindow"] = args => Run(new EditDataSourceVariablesWindow(args.Select(ParseVariable).ToArray()),
                w => $"Name: {w.DataSourceVariable.Name}\nValue: {w.DataSourceVariable.Value}\nDescription: {w.DataSourceVariable.Description}"),
            ["PasswordManagementTwoFactorLoginWindow"] = args => Run(new PasswordManagementTwoFactorLoginWindow(args.Length > 0 && args[0] != "remember" ? (PasswordManagerAccessTwoFactorMode?)Enum.Parse(typeof(PasswordManagerAccessTwoFactorMode), args[0]) : null, args.Contains("remember")),
                w => $"ValidationCode: {w.ValidationCode}\nRememberDevice: {w.RememberDevice}"),
            ["RecoveryCodesWindow"] = args => Run(new RecoveryCodesWindow(args.Select(ParseRecoveryCode).ToArray()),
                w => string.Join("\n", w.OTPRecoveryCodes.Select(c => $"Code: {c.Code} IsValid: {c.IsValid}"))),
            ["WaitingForDropboxWindow"] = args => Run(new WaitingForDropboxWindow(), w => $"DropboxAccessToken: {DropBoxManager.DropboxAccessToken}"),
            ["WaitingForLucidWindow"] = args => { WebSignIn.Start(); Run(new WaitingForLucidWindow(), null); },
            ["RDMOBackupSubscriptionWindow"] = args => Run(new RDMOBackupSubscriptionWindow(), w => $"OnlineBackupDataSourceName: {ConnectionManager.DataSource.OnlineBackupDataSourceName}\nBackupConnectionType: {ConnectionManager.DataSource.BackupConnectionType}"),
            ["Backup"] = args => ActionManager.WithOnlineBackups(() => { BackupManager.BackupForce(ConnectionManager.DataSource, new[] { RootConnectionManager.RootConnection }.Concat(ConnectionManager.Connections).ToArray(), EngineCurrencyManager.CurrentUIEngine.Stats.EntryCount); Console.WriteLine("Backed up to: " + BackupManager.DestinationName); }),
            ["RDMOBackupHistoryWindow"] = args => ActionManager.WithOnlineBackups(() => Run(new RDMOBackupHistoryWindow(args.Length > 0 ? (RDMOBackupHistoryWindow.BackupHistoryMode)Enum.Parse(typeof(RDMOBackupHistoryWindow.BackupHistoryMode), args[0]) : RDMOBackupHistoryWindow.BackupHistoryMode.Restore), w => $"SelectedHistory: {w.SelectedHistory?.ID}")),
            ["BrowseCredentials"] = args => Console.WriteLine("Selected: " + ActionManager.BrowseCredentials()?.Name),
            ["PasswordGenerator"] = args => Console.WriteLine("Password: " + UIManager.ShowPasswordGenerator()),
            ["Entry"] = args => OpenEntry(Arg(args, 0)),
            ["ImportItemsWindow"] = args => ImportItems(Arg(args, 0)),
            ["DataSource"] = args => EditDataSource(Arg(args, 0)),
            ["DataSourceSettings"] = args => Run(new DataSourceSettingsWindow(ConnectionManager.DataSource), null),
            ["AzureKeyVaultMyAccountSettingsWindow"] = args => Run(new AzureKeyVaultMyAccountSettingsWindow(), null),
            ["BitWardenMyAccountSettingsWindow"] = args => Run(new BitWardenMyAccountSettingsWindow(), null),
            ["CyberArkAimMyAccountSettingsWindow"] = args => Run(new CyberArkAimMyAccountSettingsWindow(), null),
            ["CyberArkMyAccountSettingsWindow"] = args => Run(new CyberArkMyAccountSettingsWindow(), null),
            ["DPSMyAccountSettingsWindow"] = args => Run(new DPSMyAccountSettingsWindow(), null),
            ["DashlaneMyAccountSettingsWindow"] = args => Run(new DashlaneMyAccountSettingsWindow(), null),
            ["GoogleDriveMyAccountSettingsWindow"] = args => Run(new GoogleDriveMyAccountSettingsWindow(), null),
            ["KeeperMyAccountSettingsWindow"] = args => Run(new KeeperMyAccountSettingsWindow(), null),
            ["OnePasswordMyAccountSettingWindow"] = args => Run(new OnePasswordMyAccountSettingWindow(), null),
            ["PMProMyAccountSettingsWindow"] = ShowPMProAccounts,
            ["PasswordStateMyAccountSettingsWindow"] = args => Run(new PasswordStateMyAccountSettingsWindow(), null),
            ["PleasantPasswordServerMyAccountSettingsWindow"] = args => ShowPleasantPasswordServer(Arg(args, 0)),
            ["ExcludedTypeOptionsWindow"] = ShowExcludedTypes,
        };

        /// <summary>
        /// Returns 1 after printing the usage for a missing or unknown name, and 0 otherwise; the
        /// exit code never reflects the dialog's response.
        /// </summary>
        public static int Main(string[] args)
        {
            // Gtk has to be initialised before any widget is built, and the handlers registered
            // before a window calls back into the library.
            Application.Init();
            Kernel.UIService.Register();
            // The value is discarded; only the read itself happens here, and it comes before the
            // current data source is fetched.
            _ = DataSourceManager.UserSettings;
            // The returned data source is not kept here.
            DataSourceManager.GetCurrentDataSource();

            // The table uses the default Dictionary comparer, so names match case-sensitively:
            // "entry" does not find "Entry".
            if (args.Length == 0 || !Windows.TryGetValue(args[0], out var open))
            {
                // The usage text lists the table's own keys, so it always names exactly the
                // entries available.
                Console.Error.WriteLine("Usage: Client.exe NAME [ARGS]; NAME is one of: " + string.Join(", ", Windows.Keys));
                return 1;
            }

            // The name is stripped first. For example, "Client.exe FileExistsWindow a.txt
            // Overwrite" hands ["a.txt", "Overwrite"] to the entry, which uses the first as the
            // file name and parses the rest as FileExistsResult values; a value that fails to
            // parse throws out of Main.
            open(args.Skip(1).ToArray());
            return 0;
        }

        /// <summary>
        /// Runs the dialog, prints the response and, after Ok, what the caller reads (and does <paramref name="onOk"/>).
        /// </summary>
        private static void Run<T>(T dialog, Func<T, string> report, Action<T> onOk = null) where T : Dialog
        {
            // Blocks until the dialog answers; the int is cast so the response prints by name,
            // such as Ok or Cancel.
            var response = (ResponseType)dialog.Run();
            Console.WriteLine("Response: " + response);
            if (response == ResponseType.Ok)
            {
                // onOk runs before the report, so a side effect such as adding the favourite
                // folder has already happened when the fields are printed; a null report prints
                // nothing beyond the response.
                onOk?.Invoke(dialog);
                if (report != null)
                    Console.WriteLine(report(dialog));
            }
            // Destroyed only after onOk and report have read the dialog's properties.
            dialog.Destroy();
        }

        /// <summary>
        /// A missing argument comes back as null instead of throwing; callers that need a string
        /// turn it into an empty one with ??.
        /// </summary>
        private static string Arg(string[] args, int index) => index < args.Length ? args[index] : null;

        /// <summary>
        /// "$NAME$=VALUE".
        /// </summary>
        private static DataSourceVariable ParseVariable(string arg)
        {
            // Splits at the first '=' only, so "$A$=x=y" gives name "$A$" and value "x=y"; an
            // argument with no '=' gets an empty value.
            var parts = arg.Split(new[] { '=' }, 2);
            return new DataSourceVariable { Name = parts[0], Value = parts.Length > 1 ? parts[1] : string.Empty };
        }

        /// <summary>
        /// "CODE" (valid) or "CODE:used".
        /// </summary>
        private static RecoveryCodeItem ParseRecoveryCode(string arg, int index)
        {
            // index comes from the indexed Select overload, so Id is the argument's position.
            // "abc:used" at position 1 gives Id "1", Code "abc" and IsValid false; any text after
            // a colon, not just "used", makes a code invalid.
            var parts = arg.Split(':');
            return new RecoveryCodeItem { Id = index.ToString(), Code = parts[0], IsValid = parts.Length == 1 };
        }
    }
}
