/*
 * Shows the accounts of one safe at a time for a vault session that is already signed in. The
 * constructor stores the session values and fills the safe list. It then selects the first safe,
 * and the change handler loads that safe's accounts and preselects the first one. The caller reads
 * SelectedAccount after the dialog closes.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Windows.Select
{
    /// <summary>
    /// Lists the accounts of the chosen safe of a signed-in vault session; OK with an account selected.
    /// </summary>
    public class SelectCyberArkAccountWindow : BaseModalDialog
    {
        /// <summary>
        /// The account store's first three columns hold name, user name and address, as appended in
        /// OnSafeChanged; this fourth column holds the CyberArkAccount object that SelectedAccount
        /// returns.
        /// </summary>
        private const int COLUMN_ACCOUNT = 3;

        [Builder.Object] private readonly ComboBox cbSafes;
        [Builder.Object] private readonly ListStore storeSafes;
        [Builder.Object] private readonly TreeView treeAccounts;
        [Builder.Object] private readonly ListStore storeAccounts;

        /// <summary>
        /// These three session values stay fixed for the dialog's life and are passed unchanged to
        /// every account lookup.
        /// </summary>
        private readonly string url;
        private readonly string safeName;
        private readonly string token;

        public SelectCyberArkAccountWindow(string[] safes, string url, string safeName, string token) : this(BuilderHelper.CreateBuilder("Windows.Select." + nameof(SelectCyberArkAccountWindow)))
        {
            this.url = url;
            this.safeName = safeName;
            this.token = token;

            foreach (var safe in safes)
                this.storeSafes.AppendValues(safe);

            // This is set last, after the session fields and the safe rows exist, because choosing
            // a safe is what loads accounts.
            this.cbSafes.Active = 0;
        }

        private SelectCyberArkAccountWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
        }

        /// <summary>
        /// This is null when no account row is selected.
        /// </summary>
        public CyberArkAccount SelectedAccount => this.treeAccounts.Selection.GetSelected(out TreeIter iter) ? (CyberArkAccount)this.storeAccounts.GetValue(iter, COLUMN_ACCOUNT) : null;

        private void OnSafeChanged(object sender, EventArgs args)
        {
            // The list is cleared first so that switching safes never mixes accounts; with no
            // active safe it stays empty.
            this.storeAccounts.Clear();
            if (!this.cbSafes.GetActiveIter(out TreeIter iter))
                return;

            foreach (var account in CyberArkManager.GetAccounts(this.url, this.safeName, this.token, (string)this.storeSafes.GetValue(iter, 0)))
                this.storeAccounts.AppendValues(account.Name, account.UserName, account.Address, account);

            // The first account is preselected so that OK returns an account without an extra
            // click.
            if (this.storeAccounts.GetIterFirst(out TreeIter first))
                this.treeAccounts.Selection.SelectIter(first);
        }
    }
}
