/*
 * Drives the client's GTK dialogs through the helpers imported statically from Gui. Each test
 * builds a window, finds its child widgets by name with Get, then sets text, toggles or clicks
 * them and checks the response and the result properties. Run takes a window and an action and
 * gives back the response the dialog ended with. Call invokes a handler by name, and Messages
 * collects the message texts shown during an action. Flows where the code under test opens and
 * blocks on its own dialog are driven by queuing a GLib idle callback before the blocking call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Stubs;
using Gtk;
using Xunit;
using static Tests.Client.Gui;

namespace Tests.Client
{
    /// <summary>
    /// The Client's windows, and picking a private entry through its browse dialog, then the rules they rest on.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// xUnit creates a new instance for each fact, so Start runs before every test.
        /// </summary>
        public WindowTests() => Start();

        [Fact]
        public void NewNameIsReturnedOnOk()
        {
            var window = new NewNameWindow { OldName = "Server" };
            var ok = Get<Button>(window, "butOk");
            // OK starts insensitive even with OldName set, because the name entry is still empty.
            Assert.False(ok.Sensitive);

            Get<Entry>(window, "txtName").Text = "Server 2";

            // Clicking OK ends the dialog with Ok, and NewName takes the entry's text.
            Assert.Equal(ResponseType.Ok, Run(window, ok.Click));
            Assert.Equal("Server 2", window.NewName);
        }

        [Fact]
        public void OkNeedsTextOtherThanTheOldName()
        {
            var window = new NewNameWindow();
            var ok = Get<Button>(window, "butOk");
            var name = Get<Entry>(window, "txtName");
            Assert.False(ok.Sensitive);
            name.Text = "x";
            Assert.True(ok.Sensitive);
            // Setting OldName rechecks the current text, so "x" is still accepted but would not be
            // if it matched; OK is sensitive only for nonempty text that differs from OldName.
            window.OldName = "Server";
            Assert.False(ok.Sensitive);
            // The comparison with OldName is case-sensitive, so "server" differs from "Server" and
            // enables OK.
            name.Text = "server";
            Assert.True(ok.Sensitive);
            // Windows that never go through Run are destroyed here so they do not outlive the
            // test.
            window.Destroy();
        }

        [Fact]
        public void PasswordOfTheShownUser()
        {
            // The constructor's user name is shown prefilled, and only the password is typed.
            var window = new ExternalCredentialsPomptWindow("bob");
            Assert.Equal("bob", Get<Entry>(window, "txtUsername").Text);
            Get<Entry>(window, "txtPassword").Text = "secret";

            // This dialog's OK button is reached through its response id rather than a named
            // field.
            Assert.Equal(ResponseType.Ok, Run(window, ((Button)window.GetWidgetForResponse((int)ResponseType.Ok)).Click));
            Assert.Equal("secret", window.Password);
        }

        [Fact]
        public void ExistingFavoriteFolderIsRefusedThenANewOneTaken()
        {
            // The folder already exists under Work, which is the parent handed to the dialog.
            FavoriteManager.AddFolder("Work\\Servers");
            var window = new NewFavoriteFolderWindow("Work");
            var name = Get<Entry>(window, "txtFolderName");
            var messages = new List<string>();

            var response = Run(window, () =>
            {
                // "servers" differs from the existing "Servers" only in case, so it is refused
                // with exactly one message and the dialog stays open; the second OnOk with a new
                // name then closes it with Ok.
                name.Text = "servers";
                messages = Messages(() => Call(window, "OnOk"));
                name.Text = "Clients";
                Call(window, "OnOk");
            });

            Assert.Equal(new[] { MsgResources.FavoriteFolderNameAlreadyExists }, messages);
            Assert.Equal(ResponseType.Ok, response);
            Assert.Equal("Clients", window.Folder);
        }

        [Fact]
        public void ChosenOptionIsTheResult()
        {
            // The trailing arguments are options to exclude, and OK stays insensitive until one of
            // the shown radio options is picked.
            var window = new FileExistsWindow("a.txt", FileExistsResult.Retry);
            var ok = Get<Button>(window, "butOk");
            Assert.False(ok.Sensitive);
            Get<RadioButton>(window, "rbSkipAll").Active = true;
            Assert.True(ok.Sensitive);

            Assert.Equal(ResponseType.Ok, Run(window, ok.Click));
            Assert.Equal(FileExistsResult.SkipAll, window.Result);
        }

        [Fact]
        public void ExcludedOptionsAreHiddenAndCancelIsTheDefault()
        {
            // Excluded options are hidden, and before any choice Result is Cancel.
            var window = new FileExistsWindow("a.txt", FileExistsResult.Retry, FileExistsResult.Rename);
            Assert.False(Get<Button>(window, "butRetry").Visible);
            Assert.False(Get<RadioButton>(window, "rbRename").Visible);
            Assert.True(Get<RadioButton>(window, "rbSkip").Visible);
            Assert.Equal(FileExistsResult.Cancel, window.Result);
            window.Destroy();

            // Null excludes nothing, and the Retry button sets Result directly without going
            // through OK.
            window = new FileExistsWindow("a.txt", null);
            Assert.True(Get<Button>(window, "butRetry").Visible && Get<RadioButton>(window, "rbRename").Visible);
            Get<Button>(window, "butRetry").Click();
            Assert.Equal(FileExistsResult.Retry, window.Result);
            window.Destroy();
        }

        [Fact]
        public void NewVariableIsWrappedInDollars()
        {
            // The existing list is given so the new name can be checked for uniqueness against it.
            var window = new EditDataSourceVariablesWindow(new[] { new DataSourceVariable { Name = "$A$", Value = "1" } });
            Get<Entry>(window, "txtName").Text = "B_2";
            Get<Entry>(window, "txtValue").Text = "two";
            // The name gets dollar signs around it and the description is trimmed, so "B_2"
            // becomes "$B_2$" and " Second " becomes "Second".
            Get<TextView>(window, "txtDescription").Buffer.Text = " Second ";

            Assert.Equal(ResponseType.Ok, Run(window, Get<Button>(window, "butOk").Click));
            var variable = window.DataSourceVariable;
            Assert.Equal(("$B_2$", "two", "Second"), (variable.Name, variable.Value, variable.Description));
        }

        [Fact]
        public void NameMustBeValidAndUnique()
        {
            var current = new[] { new DataSourceVariable { Name = "$A$", Value = "1", Description = "" }, new DataSourceVariable { Name = "$C$", Value = "3", Description = "" } };
            var window = new EditDataSourceVariablesWindow(current);
            var name = Get<Entry>(window, "txtName");
            var ok = Get<Button>(window, "butOk");
            Get<Entry>(window, "txtValue").Text = "v";
            // A lowercase name such as "abc" leaves OK insensitive, as does an empty one, while
            // "B_2" in the previous test was accepted.
            name.Text = "abc";
            Assert.False(ok.Sensitive);
            name.Text = "";
            Assert.False(ok.Sensitive);

            // Taken: by a current variable (with or without its '$'), or by a built-in variable.
            foreach (var taken in new[] { "A", "$A$", "HOST" })
            {
                // These names pass the check that enables OK, but clicking it shows the
                // already-exists message: "A" and "$A$" both hit the current variable "$A$", and
                // HOST is taken as a built-in name.
                name.Text = taken;
                Assert.True(ok.Sensitive);
                Assert.Equal(new[] { MsgResources.ThisNameAlreadyExists }, Messages(ok.Click));
            }
            window.Destroy();

            // Editing keeps the variable's own name.
            window = new EditDataSourceVariablesWindow(current, current[0]);
            Assert.Equal(ResponseType.Ok, Run(window, () => Assert.Empty(Messages(Get<Button>(window, "butOk").Click))));
            window = new EditDataSourceVariablesWindow(current, current[0]);
            Get<Entry>(window, "txtName").Text = "C";
            Assert.Single(Messages(Get<Button>(window, "butOk").Click));
            window.Destroy();
        }

        [Fact]
        public void CodeIsValidated()
        {
            // True shows the remember-device check box; the mode picks the header text.
            var window = new PasswordManagementTwoFactorLoginWindow(PasswordManagerAccessTwoFactorMode.Duo, true);
            var validate = Get<Button>(window, "butValidate");
            Assert.False(validate.Sensitive);
            Get<Entry>(window, "txtValidationCode").Text = "123456";
            Get<CheckButton>(window, "chkRememberThisDevice").Active = true;

            // Validating returns the typed code and the check box state together.
            Assert.Equal(ResponseType.Ok, Run(window, validate.Click));
            Assert.Equal(("123456", true), (window.ValidationCode, window.RememberDevice));
        }

        [Fact]
        public void StartTakesRememberWithoutAMode()
        {
            // Main blocks on the window's loop, so the idle callback finds the opened window and
            // cancels it; returning false makes it run once. Main still returns 0 after the cancel
            // when given "remember" and no mode.
            GLib.Idle.Add(() => { Open<PasswordManagementTwoFactorLoginWindow>().Respond(ResponseType.Cancel); return false; });
            Assert.Equal(0, Program.Main(new[] { "PasswordManagementTwoFactorLoginWindow", "remember" }));
        }

        [Fact]
        public void HeaderFollowsTheMode()
        {
            // A value outside the named modes and null both fall back to the generic code label.
            var expected = new (PasswordManagerAccessTwoFactorMode? Key, string Value)[]
            {
                (PasswordManagerAccessTwoFactorMode.GoogleAuthenticator, UIResources.lblGoogleAuthenticator),
                (PasswordManagerAccessTwoFactorMode.YubiKey, UIResources.lblYubiKey),
                (PasswordManagerAccessTwoFactorMode.MicrosoftAuthenticator, UIResources.lblMicrosoftAuthenticator),
                (PasswordManagerAccessTwoFactorMode.Email, UIResources.lblEmail),
                ((PasswordManagerAccessTwoFactorMode)99, UIResources.lblCode),
                (null, UIResources.lblCode),
            };
            foreach (var pair in expected)
            {
                var window = new PasswordManagementTwoFactorLoginWindow(pair.Key, false);
                Assert.EndsWith(": " + pair.Value, Get<Label>(window, "lblHeader").Text);
                // False for the remember flag keeps the check box hidden in every mode.
                Assert.False(Get<CheckButton>(window, "chkRememberThisDevice").Visible);
                window.Destroy();
            }
        }

        /// <summary>
        /// Two codes, the first invalid and the second valid, built fresh on every call so no test
        /// sees another's changes.
        /// </summary>
        private static RecoveryCodeItem[] Codes() => new[] { new RecoveryCodeItem { Id = "1", Code = "AAA", IsValid = false }, new RecoveryCodeItem { Id = "2", Code = "BBB", IsValid = true } };

        [Fact]
        public void AddedCodeIsReturned()
        {
            var codes = Codes();
            var window = new RecoveryCodesWindow(codes);

            var response = Run(window, () =>
            {
                // OnAdd opens the add panel; the added code comes back as valid, and Respond ends
                // the Run.
                Call(window, "OnAdd");
                Get<Entry>(window, "txtCodeAdd").Text = "CCC";
                Get<Button>(window, "butOkAdd").Click();
                window.Respond(ResponseType.Ok);
            });

            Assert.Equal(ResponseType.Ok, response);
            Assert.Equal(new[] { "AAA:False", "BBB:True", "CCC:True" }, window.OTPRecoveryCodes.Select(c => c.Code + ":" + c.IsValid));
            // The results are copies, not the caller's items.
            Assert.NotSame(codes[0], window.OTPRecoveryCodes[0]);
        }

        [Fact]
        public void AddRefusesTheEmptyCodeFromTheStart()
        {
            var window = new RecoveryCodesWindow(Codes());
            Call(window, "OnAdd");
            // The add panel's OK is insensitive while its entry is still empty, before any typing.
            Assert.False(Get<Button>(window, "butOkAdd").Sensitive);
            window.Destroy();
        }

        [Fact]
        public void SelectedCodeIsCopiedDisabledAndDeleted()
        {
            var window = new RecoveryCodesWindow(Codes());
            var list = Get<TreeView>(window, "listRecoveryCodes");
            var selectionButtons = Get<SizeGroup>(window, "sgButtonsSelected").Widgets;
            // The size group holds the four buttons that act on the selected row, and all start
            // sensitive.
            Assert.Equal(4, selectionButtons.Length);
            Assert.All(selectionButtons, w => Assert.True(w.Sensitive));

            // Path "1" is the second row, "BBB"; disabling it leaves both codes invalid, since
            // "AAA" already was.
            list.Selection.SelectPath(new TreePath("1"));
            Call(window, "OnCopy");
            Assert.Equal("BBB", Clipboard.Get(Gdk.Selection.Clipboard).WaitForText());
            Call(window, "OnDisable");
            Assert.All(window.OTPRecoveryCodes, c => Assert.False(c.IsValid));

            list.Selection.UnselectAll();
            // With no row selected, every selection button turns insensitive.
            Assert.All(selectionButtons, w => Assert.False(w.Sensitive));
            list.Selection.SelectPath(new TreePath("0"));
            // Deleting row 0 leaves one of the two codes.
            Call(window, "OnDelete");
            Assert.Single(window.OTPRecoveryCodes);
            window.Destroy();
        }

        [Fact]
        public void DropboxSignInEndsTheWait()
        {
            var window = new WaitingForDropboxWindow();

            // Completing the sign-in with a token ends the waiting window with Ok and stores that
            // token on the manager.
            Assert.Equal(ResponseType.Ok, Run(window, () => DropboxSignIn.CompleteSignIn("token-1")));
            Assert.Equal("token-1", DropBoxManager.DropboxAccessToken);
        }

        [Fact]
        public void WebSignInCompletesOrTimesOut()
        {
            WebSignIn.Start();
            Assert.Equal(ResponseType.Ok, Run(new WaitingForLucidWindow(), WebSignIn.Complete));

            // Writing Timeout.txt in the WebSignIn folder under the data folder makes the next
            // sign-in end without completing, so the window ends with Cancel.
            System.IO.File.WriteAllText(System.IO.Path.Combine(ApplicationManager.DataFolder, "WebSignIn", "Timeout.txt"), "1");
            WebSignIn.Start();
            Assert.Equal(ResponseType.Cancel, Run(new WaitingForLucidWindow(), () => { }));
        }

        [Fact]
        public void PickedPrivateEntryComesFromTheBrowseDialog()
        {
            // Two credential entries in the private vault, loaded by the refresh below.
            var first = new Connection { Name = "First", ConnectionType = ConnectionType.Credential };
            var second = new Connection { Name = "Second", ConnectionType = ConnectionType.Credential };
            var dataSource = new XmlConnectionDataSource();
            ConnectionManager.DataSource = dataSource;
            dataSource.Login();
            dataSource.CreatePrivateVaultDataSource().SaveConnections(new[] { first, second });
            PrivateConnectionManager.Refresh();
            var ids = new List<string> { first.ID.ToString(), second.ID.ToString() };

            // SelectConnectionFromList blocks on the browse dialog, so this queued callback
            // selects row 1, "Second", and clicks OK while it waits.
            GLib.Idle.Add(() =>
            {
                var window = Open<BrowseCredentialsWindow>();
                Get<TreeView>(window, "listConnections").Selection.SelectPath(new TreePath("1"));
                Get<Button>(window, "butOk").Click();
                return false;
            });
            Assert.Equal(second.ID.ToString(), PrivateConnectionManager.SelectConnectionFromList(ids));

            // Cancel gives null; for an empty id list no callback is queued and the result is the
            // empty Guid's string.
            GLib.Idle.Add(() => { Open<BrowseCredentialsWindow>().Respond(ResponseType.Cancel); return false; });
            Assert.Null(PrivateConnectionManager.SelectConnectionFromList(ids));
            Assert.Equal(Guid.Empty.ToString(), PrivateConnectionManager.SelectConnectionFromList(new List<string>()));
        }
    }
}
