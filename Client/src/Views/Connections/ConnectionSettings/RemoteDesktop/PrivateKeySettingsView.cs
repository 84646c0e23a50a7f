/*
 * Edits an entry's private key settings inside a Gtk grid loaded from a builder resource.
 * LoadPrivateKey copies a DataPrivateKey into the widgets and remembers its connection id.
 * Changing the combo or toggling the checkbox recomputes which widgets show. The PrivateKey getter
 * builds a new DataPrivateKey from the widgets and keeps only the fields the chosen type uses. The
 * key type is always read back from the combo's model, so until a row is active every reading
 * reports PrivateKeyType.Default.
 */
using System;
using System.IO;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Views.Connections.ConnectionSettings.RemoteDesktop
{
    /// <summary>
    /// Private key part of an entry page: the key's type and, for file and data keys, the key file or
    /// text and its passphrase.
    /// </summary>
    public class PrivateKeySettingsView : Grid
    {
        /// <summary>
        /// Column of storePrivateKeyType that holds the enum value read back by PrivateKeyType.
        /// </summary>
        private const int COLUMN_ENUM = 1;

        /// <summary>
        /// These fields are filled by builder.Autoconnect in the constructor.
        /// </summary>
        [Builder.Object] private readonly ComboBox cbPrivateKeyType;
        [Builder.Object] private readonly ListStore storePrivateKeyType;
        [Builder.Object] private readonly Label lblPrivateKeyFile;
        [Builder.Object] private readonly Entry txtPrivateKeyFile;
        [Builder.Object] private readonly Button butBrowsePrivateKey;
        [Builder.Object] private readonly Label lblPrivateKeyData;
        [Builder.Object] private readonly TextView txtPrivateKeyData;
        [Builder.Object] private readonly CheckButton chkPromptForPassPhrase;
        [Builder.Object] private readonly Label lblPassPhrase;
        [Builder.Object] private readonly Entry txtPassPhrase;

        /// <summary>
        /// Entry id of agent and security warning keys, kept as loaded.
        /// </summary>
        private string privateKeyConnectionID = string.Empty;

        public PrivateKeySettingsView() : this(BuilderHelper.CreateBuilder("Views.Connections.ConnectionSettings.RemoteDesktop.PrivateKeySettingsView"))
        {
        }

        private PrivateKeySettingsView(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            // Autoconnect also hooks up the private handlers below to the signals declared in the
            // builder resource; nothing else in the class attaches them.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
        }

        /// <summary>
        /// The key as the page shows it; fields of other key types are left empty.
        /// </summary>
        public DataPrivateKey PrivateKey
        {
            get
            {
                // Example: File with the prompt checked gives the file name, empty data, prompt
                // true and no passphrase. Data with the prompt unchecked gives file name, key text
                // and passphrase. Any other type yields empty strings and false, apart from the
                // connection id kept for agent and security warning keys.
                var type = this.PrivateKeyType;
                bool ownKey = type == PrivateKeyType.File || type == PrivateKeyType.Data;
                return new DataPrivateKey
                {
                    PrivateKeyType = type,
                    PrivateKeyConnectionID = type == PrivateKeyType.AgentPrivateKeyData || type == PrivateKeyType.FileSecurityWarning ? this.privateKeyConnectionID : string.Empty,
                    PrivateKeyFileName = ownKey ? this.txtPrivateKeyFile.Text : string.Empty,
                    PrivateKeyData = type == PrivateKeyType.Data ? this.txtPrivateKeyData.Buffer.Text : string.Empty,
                    PrivateKeyPromptForPassPhrase = ownKey && this.chkPromptForPassPhrase.Active,
                    PrivateKeyPassPhrase = ownKey && !this.chkPromptForPassPhrase.Active ? this.txtPassPhrase.Text : string.Empty
                };
            }
        }

        /// <summary>
        /// With no active row, for example before LoadPrivateKey has filled the combo, this falls
        /// back to Default.
        /// </summary>
        private PrivateKeyType PrivateKeyType => this.cbPrivateKeyType.GetActiveIter(out TreeIter iter) ? (PrivateKeyType)this.storePrivateKeyType.GetValue(iter, COLUMN_ENUM) : PrivateKeyType.Default;

        public void LoadPrivateKey(DataPrivateKey privateKey, Connection connection)
        {
            // Kept in a field rather than shown, so the getter can hand it back unchanged for the
            // types that use it.
            this.privateKeyConnectionID = privateKey.PrivateKeyConnectionID;
            // Fills the combo and makes the row whose value equals the loaded type the active one.
            EnumHelper.PopulateLocalized<PrivateKeyType>(this.cbPrivateKeyType, value => value == privateKey.PrivateKeyType);
            // Null fields become empty strings, so the widgets never receive null.
            this.txtPrivateKeyFile.Text = privateKey.PrivateKeyFileName ?? string.Empty;
            this.txtPrivateKeyData.Buffer.Text = privateKey.PrivateKeyData ?? string.Empty;
            this.chkPromptForPassPhrase.Active = privateKey.PrivateKeyPromptForPassPhrase;
            this.txtPassPhrase.Text = privateKey.PrivateKeyPassPhrase ?? string.Empty;
            // Brings visibility and sensitivity in line with the loaded type and checkbox.
            SetControlStates();
        }

        private void SetControlStates()
        {
            var type = this.PrivateKeyType;
            // The file row shows for both File and Data, since a data key can also be read from a
            // file.
            this.lblPrivateKeyFile.Visible = this.txtPrivateKeyFile.Visible = this.butBrowsePrivateKey.Visible = type == PrivateKeyType.File || type == PrivateKeyType.Data;
            this.lblPrivateKeyData.Visible = this.txtPrivateKeyData.Parent.Visible = type == PrivateKeyType.Data;
            // Follows the file entry's visibility just set above, so passphrase widgets show only
            // for File and Data.
            this.chkPromptForPassPhrase.Visible = this.lblPassPhrase.Visible = this.txtPassPhrase.Visible = this.txtPrivateKeyFile.Visible;
            // Only sensitivity changes: text already typed stays in the entry, but the getter
            // drops it while the prompt is checked.
            this.txtPassPhrase.Sensitive = !this.chkPromptForPassPhrase.Active;
        }

        /// <summary>
        /// Both handlers recompute the whole state rather than touching a single widget.
        /// </summary>
        private void OnPrivateKeyTypeChanged(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnPromptForPassPhraseToggled(object sender, EventArgs args)
        {
            SetControlStates();
        }

        /// <summary>
        /// A data key also takes the chosen file's text.
        /// </summary>
        private void OnBrowsePrivateKey(object sender, EventArgs args)
        {
            // Parented to the current modal window so the chooser stays in front of it.
            var dialog = new FileChooserDialog(string.Empty, UIManager.GetCurrentModalWindow(), FileChooserAction.Open, UIResources.lblCancel, ResponseType.Cancel, UIResources.lblOpen, ResponseType.Ok);
            // Cancel or an empty file name leaves both fields as they were.
            if (dialog.Run() == (int)ResponseType.Ok && !string.IsNullOrWhiteSpace(dialog.Filename))
            {
                this.txtPrivateKeyFile.Text = dialog.Filename;
                // A File key only records the path; a Data key also has its text replaced at once
                // by the file's contents.
                if (this.PrivateKeyType == PrivateKeyType.Data)
                    this.txtPrivateKeyData.Buffer.Text = File.ReadAllText(dialog.Filename);
            }

            // Destroyed whatever the response was.
            dialog.Destroy();
        }
    }
}
