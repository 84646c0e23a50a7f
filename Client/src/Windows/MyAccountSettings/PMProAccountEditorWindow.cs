/*
 * Edits one token from a list in a modal dialog and produces a new token instead of changing the
 * one given. Show builds the window, runs it and destroys it, returning Token on Ok and null
 * otherwise. The constructor copies the given token's fields into the entries. OnOk checks the
 * entries against the other tokens, and only then sets Token and answers Ok.
 */
using System;
using System.Linq;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Edits one PMPro token; the other tokens of the list are checked so a user and workstation
    /// pair appears only once.
    /// </summary>
    public class PMProAccountEditorWindow : BaseModalDialog
    {
        #region Controls

        [Builder.Object] private readonly Entry txtUsername;
        [Builder.Object] private readonly Entry txtWorkstation;
        [Builder.Object] private readonly Entry txtToken;

        #endregion

        /// <summary>
        /// The whole list, including the token being edited, which the duplicate check skips by
        /// reference.
        /// </summary>
        private readonly PMProToken[] tokens;

        /// <summary>
        /// Compared by reference in OnOk, so it has to be the very object held in tokens; otherwise
        /// an unchanged user and workstation count as a duplicate of itself.
        /// </summary>
        private readonly PMProToken token;

        /// <summary>
        /// The token as edited, set on OK; the token passed in is left as it was.
        /// </summary>
        public PMProToken Token { get; private set; }

        #region Constructors

        public PMProAccountEditorWindow(PMProToken[] tokens, PMProToken token)
            : this(tokens, token, BuilderHelper.CreateBuilder("Windows.MyAccountSettings.PMProAccountEditorWindow"))
        {
        }

        private PMProAccountEditorWindow(PMProToken[] tokens, PMProToken token, Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // The button toggles whether the token entry shows its text; the object is not kept in
            // a field.
            new PasswordVisibilityButton(builder.GetRawObject("butTokenVisibility"), txtToken);

            this.tokens = tokens;
            this.token = token;
            // Null fields show as empty entries.
            txtUsername.Text = token.UserName ?? String.Empty;
            txtWorkstation.Text = token.Workstation ?? String.Empty;
            txtToken.Text = token.Token ?? String.Empty;
        }

        /// <summary>
        /// Runs the editor; the edited token on OK, else null.
        /// </summary>
        public static PMProToken Show(PMProToken[] tokens, PMProToken token, bool isNew)
        {
            // isNew is never read, so new and existing tokens take the same path.
            var window = new PMProAccountEditorWindow(tokens, token);
            try
            {
                // Token is set only in OnOk right before the Ok response, so an Ok result always
                // carries it; any other response returns null.
                return window.Run() == (int)ResponseType.Ok ? window.Token : null;
            }
            finally
            {
                window.Destroy();
            }
        }

        #endregion

        #region Events

        private void OnOk(object sender, EventArgs args)
        {
            // Only the user name is required; an empty workstation or token is accepted.
            if (String.IsNullOrEmpty(txtUsername.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
                return;
            }

            // Both fields must match exactly and case-sensitively: "admin" on "PC1" clashes with
            // another "admin" on "PC1", but not with "Admin" or with "admin" on "PC2".
            if (tokens.Any(t => t != token && t.UserName == txtUsername.Text && t.Workstation == txtWorkstation.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.ThisNameAlreadyExists);
                return;
            }

            // A new object, so the token passed in keeps its old values whatever happens.
            Token = new PMProToken { UserName = txtUsername.Text, Workstation = txtWorkstation.Text, Token = txtToken.Text };

            Respond(ResponseType.Ok);
            // Hidden right after answering; Show destroys the window once Run returns.
            Hide();
        }

        #endregion
    }
}
