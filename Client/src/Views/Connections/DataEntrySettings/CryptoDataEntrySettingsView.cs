/*
 * Edits the private key of a data entry's cryptocurrency storage on a notebook page built from a
 * builder resource. The constructor loads the stored key into a single entry and attaches a
 * show/hide toggle to it. Save stores the text only when CryptocurrencyManager.IsWIFKey accepts
 * it; otherwise it shows an error, returns false and leaves the stored key unchanged.
 */
using Client.Helpers;
using Client.Interfaces;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Views.Connections.DataEntrySettings
{
    [EditorForTypeDescriptor(typeof(DataEntryCryptoColdStorageConnectionTypeDescriptor))]
    public class CryptoDataEntrySettingsView : Notebook, ISettingPage
    {
#pragma warning disable 649, 169
        [Builder.Object] private readonly Entry txtWalletCode;
#pragma warning restore 649, 169

        private readonly Connection dataEntryConnection;

        public CryptoDataEntrySettingsView(Connection dataEntryConnection) : this(dataEntryConnection, BuilderHelper.CreateBuilder("Views.Connections.DataEntrySettings.CryptoDataEntrySettingsView"))
        {
        }

        private CryptoDataEntrySettingsView(Connection dataEntryConnection, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.dataEntryConnection = dataEntryConnection;
            // Runs after Autoconnect, which is the call that fills txtWalletCode from the builder.
            txtWalletCode.Text = dataEntryConnection.DataEntry.CryptocurrencyStorage.PrivateKey;

            new PasswordVisibilityButton(builder.GetObject("butVisibility").Handle, txtWalletCode.Handle) {Connection = this.dataEntryConnection};
        }

        public bool Save()
        {
            // Rejected input writes nothing, and the typed text stays in the field.
            if (!CryptocurrencyManager.IsWIFKey(txtWalletCode.Text))
            {
                UIManager.ShowErrorMessage(MsgResources.PrivateKeyMustBeInWalletImportFormat);
                return false;
            }

            this.dataEntryConnection.DataEntry.CryptocurrencyStorage.PrivateKey = txtWalletCode.Text;
            return true;
        }
    }
}
