/*
 * Drives the entry editor's pages and the import window the way a user would, then reads the
 * entries back from the data folder to check what each page keeps, clears or refuses. Each test
 * first calls Open, which starts the GUI, makes the given data source current, logs in, saves the
 * seed entries and loads them into ConnectionManager. Edit builds a ConnectionEditorWindow on an
 * entry and picks out its one page of the wanted type. Saving through the editor writes to the
 * data source, and Saved re-reads a new XmlConnectionDataSource, so assertions see what reached
 * storage rather than the objects in memory. Pages built alone go through Hosted before their own
 * Save is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Client;
using Client.Helpers;
using Client.Views.Connections.ConnectionSettings.FileBrowser;
using Client.Views.Connections.CredentialSettings;
using Client.Views.Connections.DataEntrySettings;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Gtk;
using RemoteDesktopManager.AddOn;
using Xunit;

namespace Tests.Client
{
    /// <summary>
    /// Entry pages in the entry editor and the import, then the rules they rest on.
    /// </summary>
    public class EntryTests
    {
        /// <summary>
        /// A key the crypto page accepts, and also the value that a refused key must leave in place
        /// on the entry.
        /// </summary>
        private const string WIF = "5HueCGU8rMjxEXxiPuD5BDku4MkFqeZyd4dZ1jvhTVqvbTLvyTJ";

        /// <summary>
        /// A fresh data folder whose current (local) data source holds the entries.
        /// </summary>
        private static BaseConnectionDataSource Open(BaseConnectionDataSource dataSource, params Connection[] entries)
        {
            // The steps run in a fixed order: the data source must be current and logged in before
            // SaveConnections writes the seed entries, and LoadConnections runs last so that
            // ConnectionManager.Connections lists them for the tests.
            Gui.Start();
            UIService.ViewMode = ViewMode.DataSource;
            ConnectionManager.DataSource = dataSource;
            dataSource.Login();
            // With no entries this still runs, which gives tests that build their entry by hand an
            // empty current data source.
            dataSource.SaveConnections(entries);
            ConnectionManager.LoadConnections(dataSource);
            return dataSource;
        }

        /// <summary>
        /// Builds an entry of type DataEntry with one type info per given type, in the order given.
        /// No types leaves the list empty.
        /// </summary>
        private static Connection DataEntry(string name, params DataEntryConnectionType[] types)
        {
            var connection = new Connection { Name = name, ConnectionType = ConnectionType.DataEntry };
            connection.DataEntry.ConnectionTypeInfos.AddRange(types.Select(t => new DataEntryConnectionTypeInfo { DataEntryConnectionType = t }));
            return connection;
        }

        /// <summary>
        /// The editor on the entry, as UIService.ShowConnectionEditor opens it, and its page of type T.
        /// </summary>
        private static (ConnectionEditorWindow Editor, T Page) Edit<T>(Connection connection)
        {
            // The editor is built with the same parameters UIService.ShowConnectionEditor takes,
            // but it is never run here, so tests drive it without a dialog loop.
            var editor = new ConnectionEditorWindow(new ConnectionEditorParameters { Connection = connection });
            // Single throws when the editor holds no page of type T, or more than one, so a test
            // fails at once if its page is absent or doubled.
            return (editor, Gui.Get<List<Widget>>(editor, "pages").OfType<T>().Single());
        }

        /// <summary>
        /// The entry as saved in the data folder.
        /// </summary>
        private static Connection Saved(string name) => new XmlConnectionDataSource().GetConnections().Single(c => c.Name == name);

        /// <summary>
        /// The page held as the entry editor holds its pages (see ConnectionEditorWindow.AddPage).
        /// </summary>
        private static T Hosted<T>(T page) where T : Widget
        {
            BuilderHelper.Hold(page.Handle);
            return page;
        }

        private static void Select(ComboBox combo, object value, int column = 1)
        {
            // Walks the rows of the model. Returning true from the callback stops the walk at the
            // first row whose value in the column equals value, so only that row becomes active.
            // If no row matches, the active row is left as it was. Equals compares boxed enums by
            // value.
            combo.Model.Foreach((model, path, iter) =>
            {
                if (!Equals(model.GetValue(iter, column), value))
                    return false;
                combo.SetActiveIter(iter);
                return true;
            });
        }

        [Fact]
        public void GeneralPage_SavesNameFolderAndDisplayOfTheEntry()
        {
            var other = new Connection { Name = "Mail", Group = "Work" };
            var web = DataEntry("Web", DataEntryConnectionType.Web);
            web.Group = "Sites";
            Open(new XmlConnectionDataSource(), web, other);
            var folders = new List<object>();
            // The folder store is read from the page of a new entry with no name. The folders of
            // the loaded entries come first in sorted order ("Sites", then "Work"), and the empty
            // folder comes last.
            Gui.Get<ListStore>(Edit<DataEntryGeneralSettingsView>(DataEntry("")).Page, "folderStore").Foreach((model, path, iter) => { folders.Add(model.GetValue(iter, 0)); return false; });
            Assert.Equal(new object[] { "Sites", "Work", "" }, folders); // a new entry with no name yet is offered every folder
            var (editor, page) = Edit<DataEntryGeneralSettingsView>(ConnectionManager.Connections.Single(c => c.Name == "Web"));
            // A save before anything is changed shows that the page opens with values that pass
            // validation.
            Assert.True(editor.Save()); // its own folder is chosen

            Gui.Get<Entry>(page, "txtName").Text = "Portal";
            // Column 0 is passed because the folder combo keeps its name there, while the display
            // mode combo keeps its enum in the default column 1.
            Select(Gui.Get<ComboBox>(page, "cbFolderList"), "Work", 0);
            Select(Gui.Get<ComboBox>(page, "cbDisplayMode"), ConnectionDisplayMode.External);

            Assert.True(editor.Save());
            var saved = Saved("Portal");
            // Encrypt comes out true even though the test never sets it.
            Assert.Equal(("Work", ConnectionDisplayMode.External, true), (saved.Group, saved.DisplayMode, saved.Encrypt));
            // Renaming the entry replaces "Web" rather than adding an entry, so "Portal" and
            // "Mail" are the only two left.
            Assert.Equal(2, new XmlConnectionDataSource().GetConnections().Length);
        }

        [Fact]
        public void DisplayModes_ExternalOnlyForTypesSupportingIt()
        {
            Open(new XmlConnectionDataSource(), DataEntry("Card", DataEntryConnectionType.CreditCard));
            var (_, page) = Edit<DataEntryGeneralSettingsView>(ConnectionManager.Connections[0]);

            var modes = new List<object>();
            // Column 1 of the display store holds the mode. A credit card entry is offered
            // Embedded only.
            Gui.Get<ListStore>(page, "displayStore").Foreach((model, path, iter) => { modes.Add(model.GetValue(iter, 1)); return false; });
            Assert.Equal(new object[] { ConnectionDisplayMode.Embedded }, modes);
        }

        [Fact]
        public void CreditCardPage_SavesTheCard()
        {
            var card = DataEntry("Card", DataEntryConnectionType.CreditCard);
            // The unsafe PIN is seeded so the assertion can show that saving empties it, while the
            // typed PIN goes to CreditCardPin.
            card.DataEntry.UnsafeCreditCardPin = "1234";
            Open(new XmlConnectionDataSource(), card);
            var (editor, page) = Edit<CreditCardEntrySettingsView>(ConnectionManager.Connections[0]);

            Gui.Get<ComboBox>(page, "cbCardType").Entry.Text = "Visa";
            Gui.Get<Entry>(page, "txtCardNumber").Text = "4111111111111111";
            Gui.Get<Entry>(page, "txtExpirationYear").Text = "2030";
            Gui.Get<Entry>(page, "txtPIN").Text = "9876";

            Assert.True(editor.Save());
            var saved = Saved("Card").DataEntry;
            // CreditCardHideSensitive comes out true even though the test never sets it.
            Assert.Equal(("Visa", "4111111111111111", "2030", "9876", "", true),
                (saved.CreditCardType, saved.CreditCardNumber, saved.CreditCardExpirationYear, saved.CreditCardPin, saved.UnsafeCreditCardPin, saved.CreditCardHideSensitive));
        }

        [Fact]
        public void CreditCard_ClearedWhenTheEntryIsNoLongerACard()
        {
            // The entry below is never saved; the page works directly on the object, which is read
            // back afterwards.
            Open(new XmlConnectionDataSource());
            var entry = DataEntry("Door", DataEntryConnectionType.DoorCode);
            entry.DataEntry.CreditCardNumber = "4111";
            entry.DataEntry.CreditCardPin = "1";
            entry.DataEntry.CreditCardIssuingBank = "Bank";

            // Saving the card page on an entry whose type is DoorCode clears the number and the
            // PIN but keeps the issuing bank.
            Assert.True(Hosted(new CreditCardEntrySettingsView(entry)).Save());
            Assert.Equal(("", "", "Bank"), (entry.DataEntry.CreditCardNumber, entry.DataEntry.CreditCardPin, entry.DataEntry.CreditCardIssuingBank));
        }

        [Theory]
        [InlineData(WIF)]
        [InlineData("KwdMAjGmerYanjeui5SHS7JkmpZvVipYvB2LJGU1ZxJwYvP98617")] // compressed
        public void CryptoPage_SavesAWalletImportFormatKey(string key)
        {
            Open(new XmlConnectionDataSource(), DataEntry("Wallet", DataEntryConnectionType.CryptocurrencyColdStorage));
            var (editor, page) = Edit<CryptoDataEntrySettingsView>(ConnectionManager.Connections[0]);

            Gui.Get<Entry>(page, "txtWalletCode").Text = key;

            Assert.True(editor.Save());
            // The key is stored exactly as typed, in both of its accepted forms.
            Assert.Equal(key, Saved("Wallet").DataEntry.CryptocurrencyStorage.PrivateKey);
        }

        [Theory]
        [InlineData("")]
        [InlineData("5HueCGU8rMjxEXxiPuD5BDku4MkFqeZyd4dZ1jvhTVqvbTLvyTK")] // checksum
        [InlineData("1BvBMSEYstWetqTFn5Au4m4GFg7xJaNVN2")] // an address: version byte 0x00
        [InlineData("5HueCGU8rMjxEXxiPuD5BDku4MkFqeZyd4dZ1jvhTVqvbTLvyT0")] // not Base58
        public void Crypto_KeyNotInWalletImportFormatIsRefused(string key)
        {
            Open(new XmlConnectionDataSource());
            var entry = DataEntry("Wallet", DataEntryConnectionType.CryptocurrencyColdStorage);
            // The entry starts with a valid key, so the check below can show that a refused key
            // never overwrites it.
            entry.DataEntry.CryptocurrencyStorage.PrivateKey = WIF;
            var page = Hosted(new CryptoDataEntrySettingsView(entry));
            Gui.Get<Entry>(page, "txtWalletCode").Text = key;

            bool saved = true;
            // Messages collects the message boxes shown while the lambda runs. Each bad key, the
            // empty one included, gives exactly one message, and Save returns false.
            Assert.Single(Gui.Messages(() => saved = page.Save()));
            Assert.False(saved);
            Assert.Equal(WIF, entry.DataEntry.CryptocurrencyStorage.PrivateKey);
        }

        [Fact]
        public void DoorCodePage_AddsAHiddenCodeShownMasked()
        {
            Open(new XmlConnectionDataSource(), DataEntry("Office", DataEntryConnectionType.DoorCode));
            var (editor, page) = Edit<DoorCodeDataEntrySettingsView>(ConnectionManager.Connections[0]);

            // The handlers are called by name in the order a user would trigger them: OnAdd before
            // the fields are filled, OnCreate after.
            Gui.Call(page, "OnAdd");
            Gui.Get<Entry>(page, "txtLocation").Text = "Front";
            Gui.Get<Entry>(page, "txtCode").Text = "4242";
            Gui.Call(page, "OnCreate");

            var store = Gui.Get<ListStore>(page, "storeCodes");
            store.GetIterFirst(out TreeIter iter);
            // The list shows six bullets for a four-digit code, so the mask does not reveal the
            // length of the code.
            Assert.Equal("••••••", store.GetValue(iter, 1));
            Assert.True(editor.Save());
            var code = Saved("Office").DataEntry.DoorCodes.Single();
            // IsProtected comes out true even though the test never ticks it, so a code added this
            // way is saved as hidden.
            Assert.Equal(("Front", "4242", true), (code.DoorLocation, code.DoorCode, code.IsProtected));
        }

        [Fact]
        public void DoorCodes_StayHiddenWhereTheDataSourceResolvesSensitiveValues()
        {
            var office = DataEntry("Office", DataEntryConnectionType.DoorCode);
            office.DataEntry.DoorCodes = new[] { new DataEntryDoorCodeValue { DoorLocation = "Back", DoorCode = "1111" } };
            // The seed code is not marked as protected, so the locked state checked below comes
            // from the data source and not from the code itself.
            Open(new RDMSConnectionDataSource { Server = RDMSConnectionDataSource.DefaultServerName, TestLoginMode = true }, office); // no server user: not logged
            var page = Hosted(new DoorCodeDataEntrySettingsView(ConnectionManager.Connections[0]));

            Gui.Call(page, "OnEdit");

            // The hidden box is both ticked and locked, and the code entry stays masked, so the
            // code cannot be revealed from the edit form.
            Assert.False(Gui.Get<CheckButton>(page, "chkIsHiddenEdit").Sensitive);
            Assert.True(Gui.Get<CheckButton>(page, "chkIsHiddenEdit").Active);
            Assert.False(Gui.Get<Entry>(page, "txtCodeEdit").Visibility);
        }

        [Fact]
        public void GoogleDrivePage_SavesTheValidatedAccount()
        {
            Open(new XmlConnectionDataSource(), new Connection { Name = "Drive", ConnectionType = ConnectionType.GoogleDrive });
            var (editor, page) = Edit<GoogleDriveConnectionSettingsView>(ConnectionManager.Connections[0]);
            // The saved refresh token equals the text written to this file before the click.
            File.WriteAllText(XmlFileHelper.PathOf("GoogleDriveSignIn.txt"), "refresh-1");

            Gui.Get<Entry>(page, "txtGoogleUsername").Text = "jane@example.com";
            Gui.Get<Button>(page, "butValidateGoogleDrive").Click();

            // After a successful check the user name entry is locked.
            Assert.False(Gui.Get<Entry>(page, "txtGoogleUsername").Sensitive);
            Assert.True(editor.Save());
            var saved = Saved("Drive").GoogleDrive;
            // The save also sets FirstSave to false.
            Assert.Equal(("jane@example.com", "refresh-1", false), (saved.UserName, saved.RefreshToken, saved.FirstSave));
        }

        [Fact]
        public void FtpPage_SavesTheServerAndKeepsTheEntryType()
        {
            var files = new Connection { Name = "Files", ConnectionType = ConnectionType.NativeFtp };
            // Proxy, tunnel and TLS settings are seeded on, so the assertions can show how the
            // save resets them once they are switched off.
            files.Ftp.UseProxy = true;
            files.Ftp.ProxyUrl = "proxy";
            files.Ftp.ProxyPort = 8080;
            files.Ftp.UseFtpOverSsh = true;
            files.Ftp.FtpSshHost = "jump";
            files.Ftp.FtpSshPort = 2222;
            files.Ftp.TLS = true;
            Open(new XmlConnectionDataSource(), files);
            var (editor, page) = Edit<NativeFtpConnectionSettingsView>(ConnectionManager.Connections[0]);

            Gui.Get<Entry>(page, "txtHost").Text = "ftp.local";
            Gui.Get<Entry>(page, "txtUsername").Text = "bob";
            Gui.Get<Entry>(page, "txtPassword").Text = "secret";
            Gui.Get<CheckButton>(page, "chkUseProxy").Active = false;
            Gui.Get<CheckButton>(page, "chkUseFtpOverSsh").Active = false;

            Assert.True(editor.Save());
            var saved = Saved("Files");
            Assert.Equal(ConnectionType.NativeFtp, saved.ConnectionType);
            // The port was never typed, yet it comes out as 21. AlwaysAskForPassword stays false.
            Assert.Equal(("ftp.local", 21, "bob", "secret", false), (saved.Ftp.Host, saved.Ftp.Port, saved.Ftp.UserName, saved.Ftp.Password, saved.Ftp.AlwaysAskForPassword));
            // Proxy off resets to no proxy on 3128, tunnel off to port 22, no security clears TLS.
            Assert.Equal((FtpProxyType.NoProxy, 3128, ""), (saved.Ftp.ProxyType, saved.Ftp.ProxyPort, saved.Ftp.ProxyUrl ?? ""));
            Assert.Equal((22, ""), (saved.Ftp.FtpSshPort, saved.Ftp.FtpSshHost ?? ""));
            Assert.False(saved.Ftp.TLS);
        }

        [Fact]
        public void Ftp_ChangedPasswordIsDated()
        {
            Open(new XmlConnectionDataSource(), new Connection { Name = "Files", ConnectionType = ConnectionType.NativeFtp });
            var (editor, page) = Edit<NativeFtpConnectionSettingsView>(ConnectionManager.Connections[0]);
            Gui.Get<Entry>(page, "txtHost").Text = "ftp.local";
            Gui.Get<Entry>(page, "txtUsername").Text = "bob";
            Gui.Get<Entry>(page, "txtPassword").Text = "new";

            Assert.True(editor.Save());
            // A password changed in this save gives the label an age of zero days.
            Assert.Equal("0 days ago", Saved("Files").PasswordAgoLabel);
        }

        [Fact]
        public void Ftp_PasswordIsNotRevealedWhereTheDataSourceDisablesIt()
        {
            var files = new Connection { Name = "Files", ConnectionType = ConnectionType.NativeFtp };
            Open(new XmlConnectionDataSource(), files);
            // The current data source is swapped after loading, and the entry is passed directly,
            // so the page sees a data source with DisableRevealPassword set.
            ConnectionManager.DataSource = new DaldevelOnlineDriveConnectionDataSource { DisableRevealPassword = true };
            var (_, page) = Edit<NativeFtpConnectionSettingsView>(files);

            ((ToggleButton)Gui.Get<Button>(page, "butRevealPassword")).Active = true;
            // Pressing the reveal toggle leaves the password masked.
            Assert.False(Gui.Get<Entry>(page, "txtPassword").Visibility);
        }

        [Fact]
        public void Ftp_CredentialSourceOfAnotherPageEmptiesTheOwnCredentials()
        {
            var files = new Connection { Name = "Files", ConnectionType = ConnectionType.FtpRDM };
            files.Ftp.Host = "ftp.local";
            files.Ftp.UserName = "bob";
            files.Ftp.Password = "secret";
            Open(new XmlConnectionDataSource(), files);
            var (editor, page) = Edit<NativeFtpConnectionSettingsView>(ConnectionManager.Connections[0]);

            // Signals a change of CredentialConnectionID to Inherited, as another page of the open
            // editor would. On save, the FTP page then empties its own user name and password.
            OptionChangeManager.SignalChanges(this, nameof(Connection.CredentialConnectionID), CredentialSourceMode.Inherited);

            Assert.True(editor.Save());
            var saved = Saved("Files").Ftp;
            Assert.Equal(("", "", false), (saved.UserName, saved.Password, saved.AlwaysAskForPassword));
        }

        [Fact]
        public void Ftp_OtherEntryTypesHaveTheirFtpFieldsBlanked()
        {
            Open(new XmlConnectionDataSource());
            var shell = new Connection { Name = "Shell", ConnectionType = ConnectionType.SSHShell };
            shell.Ftp.Host = "old";
            shell.Ftp.Password = "pw";
            var page = Hosted(new NativeFtpConnectionSettingsView(shell));
            Gui.Get<Entry>(page, "txtHost").Text = "new";
            Gui.Get<Entry>(page, "txtUsername").Text = "bob";

            Assert.True(page.Save());
            // For an entry that is not an FTP type, the type is kept, but the FTP host is blanked,
            // even the one just typed, and so is the password.
            Assert.Equal((ConnectionType.SSHShell, "", ""), (shell.ConnectionType, shell.Ftp.Host, shell.Ftp.Password));
        }

        [Theory]
        [InlineData(PrivateKeyType.File, true, "key.pem", "", "")]
        [InlineData(PrivateKeyType.File, false, "key.pem", "", "phrase")]
        [InlineData(PrivateKeyType.Data, false, "key.pem", "DATA", "phrase")]
        [InlineData(PrivateKeyType.Default, false, "", "", "")]
        public void Ftp_PrivateKeyKeepsOnlyTheFieldsOfItsType(PrivateKeyType type, bool prompt, string fileName, string data, string passPhrase)
        {
            // Every key field is seeded, so each row shows which of them survive. File keeps the
            // file name, and keeps the pass phrase only when there is no prompt. Data keeps the
            // data and the pass phrase, and also the file name. Default clears all three.
            Open(new XmlConnectionDataSource());
            var files = new Connection { Name = "Files", ConnectionType = ConnectionType.FtpRDM };
            files.Ftp.Host = "ftp.local";
            files.Ftp.UserName = "bob";
            files.Ftp.PrivateKeyType = type;
            files.Ftp.PrivateKeyFileName = "key.pem";
            files.Ftp.PrivateKeyData = "DATA";
            files.Ftp.PrivateKeyPassPhrase = "phrase";
            files.Ftp.PrivateKeyPromptForPassPhrase = prompt;

            Assert.True(Hosted(new NativeFtpConnectionSettingsView(files)).Save());
            // The type and the prompt flag always come back unchanged. Only the file name, the
            // data and the pass phrase depend on the row.
            Assert.Equal((type, fileName, data, passPhrase, prompt), (files.Ftp.PrivateKeyType, files.Ftp.PrivateKeyFileName, files.Ftp.PrivateKeyData, files.Ftp.PrivateKeyPassPhrase, files.Ftp.PrivateKeyPromptForPassPhrase));
        }

        [Fact]
        public void CyberArkPage_IsRefusedWithoutASiteLicence()
        {
            var vault = new Connection { Name = "Vault", ConnectionType = ConnectionType.CredentialResolver };
            vault.Credentials.CredentialType = CredentialResolverConnectionType.CyberArk;
            Open(new XmlConnectionDataSource(), vault);
            var (editor, page) = Edit<CyberArkCredentialSettingsView>(ConnectionManager.Connections[0]);
            Gui.Get<Entry>(page, "txtWebServiceURL").Text = "https://localhost/vault";
            Gui.Get<Entry>(page, "txtUsername").Text = "jane";

            bool saved = true;
            // Without the licence the editor's save returns false and shows exactly the licence
            // message.
            var messages = Gui.Messages(() => saved = editor.Save());

            Assert.False(saved);
            Assert.Equal(new[] { MsgResources.TheCyberArkIntegrationRequiresAtLeastASiteLicense }, messages);
            // The page also shows the invalid licence grid and disables the settings notebook, and
            // the typed URL is not stored.
            Assert.True(Gui.Get<Grid>(page, "gridInvalidLicense").Visible);
            Assert.False(Gui.Get<Notebook>(page, "notebookSettings").Sensitive);
            Assert.Equal("", Saved("Vault").Credentials.CyberArkUrl);
        }

        [Fact]
        public void D_EntryEditorIsBehindTheLibraryWithoutTheEntryStart()
        {
            Open(new XmlConnectionDataSource(), new Connection { Name = "Web" });
            // The idle callback is queued before the dialog runs, so it fires inside the dialog
            // loop, finds the open editor and answers OK. Returning false removes the callback
            // after this one call.
            GLib.Idle.Add(() => { Gui.Open<ConnectionEditorWindow>().Respond(ResponseType.Ok); return false; });
            Assert.True(UIService.ShowConnectionEditor(new ConnectionEditorParameters { Connection = ConnectionManager.Connections[0] }).Edited);
        }

        [Fact]
        public void Import_AddsTheChosenEntriesWithNewIDs()
        {
            Open(new XmlConnectionDataSource(), new Connection { Name = "Web", Host = "web.local" });
            var known = new Connection { Name = "Web copy", Host = "web.local", ConnectionType = ConnectionType.RDPConfigured };
            var fresh = new Connection { Name = "Db", Host = "db.local", ConnectionType = ConnectionType.RDPConfigured };
            var freshID = fresh.ID;
            var file = XmlFileHelper.PathOf("export.xml");
            // Both entries go into one export file. "Web copy" shares its host with the stored
            // "Web" entry, and "Db" matches nothing.
            File.WriteAllText(file, BaseConnectionDataSource.SerializeConnections(new[] { known, fresh }));
            var window = new ImportItemsWindow();
            window.LoadItems(Program.ReadImportItems(file));

            // ExistList names the stored entry an item matches: "Web" for the copy, empty for
            // "Db". Ordering by name descending puts "Web copy" first.
            Assert.Equal(new[] { "Web", "" }, window.SelectedImportItems.OrderByDescending(i => i.Name).Select(i => i.ExistList));
            // Selecting only the new items drops "Web copy", so the data source ends up with "Db"
            // and the original "Web".
            Gui.Call(window, "OnSelectNew");
            Gui.Get<CheckButton>(window, "chkChangeID").Active = true;
            Program.Import(window.SelectedImportItems, window.ChangeID);

            var saved = new XmlConnectionDataSource().GetConnections();
            Assert.Equal(new[] { "Db", "Web" }, saved.Select(c => c.Name).OrderBy(n => n));
            // With ChangeID ticked, the imported entry gets an ID other than the one in the export
            // file.
            Assert.NotEqual(freshID, saved.Single(c => c.Name == "Db").ID);
        }
    }
}
