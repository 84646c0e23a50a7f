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

        private readonly PMProToken[] tokens;

        public PMProToken Token { get; }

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

            new PasswordVisibilityButton(builder.GetRawObject("butTokenVisibility"), txtToken);

            this.tokens = tokens;
            Token = token;
            txtUsername.Text = token.UserName ?? String.Empty;
            txtWorkstation.Text = token.Workstation ?? String.Empty;
            txtToken.Text = token.Token ?? String.Empty;
        }

        #endregion

        #region Events

        private void OnOk(object sender, EventArgs args)
        {
            if (String.IsNullOrEmpty(txtUsername.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
                return;
            }

            if (tokens.Any(t => t != Token && t.UserName == txtUsername.Text && t.Workstation == txtWorkstation.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.ThisNameAlreadyExists);
                return;
            }

            Token.UserName = txtUsername.Text;
            Token.Workstation = txtWorkstation.Text;
            Token.Token = txtToken.Text;

            Respond(ResponseType.Ok);
            Hide();
        }

        #endregion
    }
}
