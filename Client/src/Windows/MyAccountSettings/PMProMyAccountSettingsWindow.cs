/*
 * Lists the PMPro tokens from the user settings in a tree view and lets the user add, edit or
 * remove them before saving. Each row holds an icon, the user name, the workstation and the token
 * object itself. The selected row drives PMProToken, editing, removal and whether those buttons
 * are enabled, while PMProTokenArray rebuilds the full list from the rows. Changes live only in
 * the list store until OnOk replaces the stored array and saves; in select mode a double click on
 * a row presses Ok.
 */
using System;
using System.Collections.Generic;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Resources;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    public class PMProMyAccountSettingsWindow : BaseModalDialog
    {
        #region Enum

        /// <summary>
        /// Columns 0 to 2 are titled in the constructor; column 3 holds the PMProToken that the row
        /// stands for.
        /// </summary>
        private const int COLUMN_MODEL_IMAGE = 0;
        private const int COLUMN_MODEL_USERNAME = 1;
        private const int COLUMN_MODEL_WORKSTATION = 2;
        private const int COLUMN_MODEL_VALUE = 3;

        #endregion

        #region Controls

        [Builder.Object] private readonly Button butAdd;
        [Builder.Object] private readonly Button butEdit;
        [Builder.Object] private readonly Button butOk;
        [Builder.Object] private readonly Button butRemove;

        [Builder.Object] private readonly TreeView tvAccounts;

        #endregion

        #region Properties

        /// <summary>
        /// When true, a double click on a row acts as pressing Ok.
        /// </summary>
        private readonly Boolean isSelect;

        /// <summary>
        /// The token of the selected row, or null when nothing is selected.
        /// </summary>
        private PMProToken PMProToken
        {
            get
            {
                ITreeModel model;
                TreeIter itr;

                if (tvAccounts.Selection.GetSelected(out model, out itr))
                {
                    return model.GetValue(itr, COLUMN_MODEL_VALUE) as PMProToken;
                }

                return null;
            }
        }

        private PMProToken[] PMProTokenArray
        {
            get
            {
                List<PMProToken> tokenList = new List<PMProToken>();

                // Returning false keeps Foreach walking, so every row is collected in list order,
                // including edits not yet saved.
                tvAccounts.Model.Foreach((model, path, iter) =>
                {
                    tokenList.Add(model.GetValue(iter, COLUMN_MODEL_VALUE) as PMProToken);
                    return false;
                });

                return tokenList.ToArray();
            }
        }

        #endregion

        #region Constructors

        public PMProMyAccountSettingsWindow(bool isSelect)
            : this(isSelect, BuilderHelper.CreateBuilder("Windows.MyAccountSettings.PMProMyAccountSettingsWindow"))
        {
        }

        private PMProMyAccountSettingsWindow(bool isSelect, Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.isSelect = isSelect;

            tvAccounts.Columns[COLUMN_MODEL_IMAGE].Title = String.Empty;
            tvAccounts.Columns[COLUMN_MODEL_USERNAME].Title = UIResources.gbUserName;
            tvAccounts.Columns[COLUMN_MODEL_WORKSTATION].Title = UIResources.gbWorkstation;

            LoadPMProTokens(DataSourceService.UserSettings.PMProTokenArray);
        }

        private void LoadPMProTokens(PMProToken[] pmproTokens)
        {
            // Sorts the passed array in place by ordinal user name, so "Zed" comes before "amy"
            // because uppercase letters order first.
            Array.Sort(pmproTokens, (x1, y1) => String.CompareOrdinal(x1.UserName, y1.UserName));

            foreach (PMProToken pmproToken in pmproTokens)
            {
                ((ListStore)tvAccounts.Model).AppendValues(ImageResources.CredentialPMProSmall.ToPixbuf(), pmproToken.UserName, pmproToken.Workstation, pmproToken);
            }
        }

        private PMProToken EditPMProToken(PMProToken pmproToken, bool isNew)
        {
            // The editor receives every current token along with the one to edit; callers treat a
            // null result as nothing to apply.
            return UIService.ShowPMProAccountEditor(PMProTokenArray, pmproToken, isNew);
        }

        #endregion

        #region Events

        private void OnButtonPress(object sender, ButtonPressEventArgs args)
        {
            if (isSelect && args.Event.Type == Gdk.EventType.DoubleButtonPress)
            {
                butOk.Click();
            }
        }

        private void OnAdd(object sender, EventArgs args)
        {
            // New tokens are appended at the end, not at their sorted position.
            PMProToken pmproToken = EditPMProToken(new PMProToken(), true);
            if (pmproToken == null)
            {
                return;
            }

            ((ListStore)tvAccounts.Model).AppendValues(ImageResources.CredentialPMProSmall.ToPixbuf(), pmproToken.UserName, pmproToken.Workstation, pmproToken);
        }

        private void OnEdit(object sender, EventArgs args)
        {
            // PMProToken is null when no row is selected, but OnSelectionChanged keeps Edit
            // disabled in that case.
            PMProToken pmproToken = EditPMProToken(PMProToken, false);
            if (pmproToken == null)
            {
                return;
            }

            ITreeModel model;
            TreeIter itr;

            // The selection is read again after the editor closes; if no row is selected any more,
            // the edit is dropped.
            if (!tvAccounts.Selection.GetSelected(out model, out itr))
            {
                return;
            }

            // Both visible columns and the stored token are replaced, so the row's text matches
            // its object.
            model.SetValue(itr, COLUMN_MODEL_USERNAME, pmproToken.UserName);
            model.SetValue(itr, COLUMN_MODEL_WORKSTATION, pmproToken.Workstation);
            model.SetValue(itr, COLUMN_MODEL_VALUE, pmproToken);
        }

        private void OnRemove(object sender, EventArgs args)
        {
            ITreeModel model;
            TreeIter itr;

            if (!tvAccounts.Selection.GetSelected(out model, out itr))
            {
                return;
            }

            // The token leaves only the list store here; the settings keep it until Ok.
            if (UIService.ShowConfirmationMessage(String.Format(MsgResources.DeleteThisXTokenEntry, PMProToken.UserName)))
            {
                (model as ListStore)?.Remove(ref itr);
            }
        }

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            ITreeModel model;
            TreeIter itr;
            // Edit and Remove are enabled exactly when a row is selected.
            butEdit.Sensitive = butRemove.Sensitive = tvAccounts.Selection.GetSelected(out model, out itr);
        }

        private void OnCancel(object sender, EventArgs args)
        {
            Respond(ResponseType.Cancel);
            Hide();
        }

        private void OnOk(object sender, EventArgs args)
        {
            // The whole stored array is replaced by the rows, so removed tokens leave the settings
            // only at this point.
            DataSourceService.UserSettings.PMProTokenArray = PMProTokenArray;
            DataSourceService.SaveUserSettings();

            Respond(ResponseType.Ok);
            Hide();
        }

        #endregion
    }
}
