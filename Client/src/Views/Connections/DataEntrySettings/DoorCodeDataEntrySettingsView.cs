/*
 * Manages a list of door codes in a tree view backed by a three-column store: the door location,
 * the code as shown (a fixed mask when protected) and the DataEntryDoorCodeValue object itself. An
 * add popover builds a new value object and appends a row. An edit popover changes the selected
 * row's object and rewrites its row, and removing deletes the row. Save rebuilds the data entry's
 * DoorCodes array from the object column in row order.
 */
using Client.Helpers;
using Client.Interfaces;
using Gtk;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System.Collections.Generic;

namespace Client.Views.Connections.DataEntrySettings
{
    [EditorForTypeDescriptor(typeof(DataEntryDoorCodeConnectionTypeDescriptor))]
    public class DoorCodeDataEntrySettingsView : Box, ISettingPage
    {
        private const int MODEL_LOCATION_COLUMN_ID = 0;
        private const int MODEL_CODE_COLUMN_ID = 1;
        private const int MODEL_OBJECT_COLUMN_ID = 2;
        /// <summary>
        /// A single fixed mask stands in for every protected code, so the list does not reveal how
        /// long a code is.
        /// </summary>
        private const string HIDDEN_VALUE = "••••••";

#pragma warning disable 649, 169
        [Builder.Object] private readonly TreeView tvCodes;
        [Builder.Object] private readonly ListStore storeCodes;
        [Builder.Object] private readonly Button butEdit;
        [Builder.Object] private readonly Button butDelete;
        [Builder.Object] private readonly Popover popAdd;
        [Builder.Object] private readonly Entry txtLocation;
        [Builder.Object] private readonly Entry txtCode;
        [Builder.Object] private readonly CheckButton chkIsHidden;
        [Builder.Object] private readonly TextView txtNote;
        [Builder.Object] private readonly Popover popEdit;
        [Builder.Object] private readonly Entry txtLocationEdit;
        [Builder.Object] private readonly Entry txtCodeEdit;
        [Builder.Object] private readonly CheckButton chkIsHiddenEdit;
        [Builder.Object] private readonly TextView txtNoteEdit;
#pragma warning restore 649, 169

        private readonly Connection connection;

        public DoorCodeDataEntrySettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder("Views.Connections.DataEntrySettings.DoorCodeDataEntrySettingsView"))
        {
        }

        private DoorCodeDataEntrySettingsView(Connection connection, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            BuilderHelper.Translate(popAdd);
            BuilderHelper.Translate(popEdit);

            this.connection = connection;
            // When the data source must resolve sensitive properties, both hidden checkboxes are
            // disabled; OnAdd and OnEdit then leave them checked, so each code added or edited is
            // saved as protected.
            this.chkIsHidden.Sensitive = this.chkIsHiddenEdit.Sensitive = !DataSourceManager.GetCurrentDataSource().MustResolveSensitiveProperties;
            LoadSettings();
            SelectFirstValue();
        }

        /// <summary>
        /// Returns null when no row is selected or when the row's object column holds no door code
        /// value.
        /// </summary>
        private DataEntryDoorCodeValue SelectedCode
        {
            get
            {
                ITreeModel model;
                TreeIter iter;

                if (!tvCodes.Selection.GetSelected(out model, out iter))
                    return null;

                return model.GetValue(iter, MODEL_OBJECT_COLUMN_ID) as DataEntryDoorCodeValue;
            }
        }

        /// <summary>
        /// An empty store saves an empty array, and rows removed with OnRemove are left out.
        /// </summary>
        public bool Save()
        {
            List<DataEntryDoorCodeValue> doorCodes = new List<DataEntryDoorCodeValue>();

            TreeIter iter;
            if (storeCodes.GetIterFirst(out iter))
            {
                do
                {
                    doorCodes.Add((DataEntryDoorCodeValue)storeCodes.GetValue(iter, MODEL_OBJECT_COLUMN_ID));
                } while (storeCodes.IterNext(ref iter));
            }

            this.connection.DataEntry.DoorCodes = doorCodes.ToArray();
            return true;
        }

        /// <summary>
        /// For protected codes the display column holds only the mask, while the real code stays on
        /// the object in column 2.
        /// </summary>
        private void LoadSettings()
        {
            foreach (DataEntryDoorCodeValue doorCode in this.connection.DataEntry.GetDataEntryDoorCodeValues())
            {
                storeCodes.AppendValues(doorCode.DoorLocation, doorCode.IsProtected ? HIDDEN_VALUE : doorCode.DoorCode, doorCode);
            }
        }

        /// <summary>
        /// Keeps a row selected after loading and after a removal whenever the list has rows; an
        /// empty list leaves nothing selected.
        /// </summary>
        private void SelectFirstValue()
        {
            TreeIter iter;
            if (this.tvCodes.Model.GetIterFirst(out iter))
            {
                this.tvCodes.Selection.SelectIter(iter);
            }
        }

        /// <summary>
        /// The add popover is reused, so its fields are reset on each open, and new codes start out
        /// hidden.
        /// </summary>
        private void OnAdd(object sender, System.EventArgs args)
        {
            this.txtLocation.Text = string.Empty;
            this.txtCode.Text = string.Empty;
            this.chkIsHidden.Active = true;
            this.txtNote.Buffer.Text = string.Empty;

            this.popAdd.Show();
            this.txtLocation.GrabFocus();
        }

        private void OnEdit(object sender, System.EventArgs args)
        {
            DataEntryDoorCodeValue doorCode = this.SelectedCode;
            if (doorCode == null)
                return;

            this.txtLocationEdit.Text = doorCode.DoorLocation;
            this.txtCodeEdit.Text = doorCode.DoorCode;
            // Forced checked when the data source must resolve sensitive properties, whatever the
            // stored flag says.
            this.chkIsHiddenEdit.Active = DataSourceManager.GetCurrentDataSource().MustResolveSensitiveProperties || doorCode.IsProtected;
            this.txtNoteEdit.Buffer.Text = doorCode.Note;

            this.popEdit.Show();
            this.txtLocationEdit.GrabFocus();
        }

        /// <summary>
        /// Only the row is removed; the connection changes on the next Save.
        /// </summary>
        private void OnRemove(object sender, System.EventArgs args)
        {
            TreeIter iter;
            if (!this.tvCodes.Selection.GetSelected(out iter))
                return;

            this.storeCodes.Remove(ref iter);

            SelectFirstValue();
        }

        private void OnCancel(object sender, System.EventArgs args)
        {
            this.popAdd.Hide();
        }

        /// <summary>
        /// Location and code are both required, while the note may be empty; for example, location
        /// "Lobby" with an empty code shows the validation message and keeps the popover open.
        /// </summary>
        private void OnCreate(object sender, System.EventArgs args)
        {
            if (string.IsNullOrEmpty(this.txtLocation.Text) || string.IsNullOrEmpty(this.txtCode.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.PleaseEnterTheNameAndValue);
                return;
            }

            var doorCode = new DataEntryDoorCodeValue();

            doorCode.DoorLocation = this.txtLocation.Text;
            doorCode.DoorCode = this.txtCode.Text;
            doorCode.IsProtected = this.chkIsHidden.Active;
            doorCode.Note = this.txtNote.Buffer.Text;

            var iter = this.storeCodes.AppendValues(doorCode.DoorLocation, doorCode.IsProtected ? HIDDEN_VALUE : doorCode.DoorCode, doorCode);
            // Selecting the new row makes it the SelectedCode for a following edit.
            this.tvCodes.Selection.SelectIter(iter);

            this.popAdd.Hide();
        }

        private void OnClose(object sender, System.EventArgs args)
        {
            // Same rule as OnCreate; on failure the edit popover stays open with the typed values.
            if (string.IsNullOrEmpty(this.txtLocationEdit.Text) || string.IsNullOrEmpty(this.txtCodeEdit.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.PleaseEnterTheNameAndValue);
                return;
            }

            TreeIter iter;
            if (!this.tvCodes.Selection.GetSelected(out iter))
                return;

            // The row's object is changed in place rather than replaced, so Save picks up the new
            // values from column 2.
            var doorCode = this.storeCodes.GetValue(iter, MODEL_OBJECT_COLUMN_ID) as DataEntryDoorCodeValue;
            if (doorCode == null)
                return;

            doorCode.DoorLocation = this.txtLocationEdit.Text;
            doorCode.DoorCode = this.txtCodeEdit.Text;
            doorCode.IsProtected = this.chkIsHiddenEdit.Active;
            doorCode.Note = this.txtNoteEdit.Buffer.Text;

            // Rewrites the display columns so a change to the protected flag shows at once:
            // unchecking it replaces the mask with the real code.
            this.storeCodes.SetValues(iter, doorCode.DoorLocation, doorCode.IsProtected ? HIDDEN_VALUE : doorCode.DoorCode, doorCode);
            this.tvCodes.Selection.SelectIter(iter);

            this.popEdit.Hide();
        }

        /// <summary>
        /// A GTK entry with Visibility false masks its characters, so the code is typed hidden
        /// while the box is checked.
        /// </summary>
        private void OnHiddenToggle(object sender, System.EventArgs args)
        {
            this.txtCode.Visibility = !this.chkIsHidden.Active;
        }

        private void OnHiddenEditToggle(object sender, System.EventArgs args)
        {
            this.txtCodeEdit.Visibility = !this.chkIsHiddenEdit.Active;
        }

        /// <summary>
        /// Edit and delete are usable only while a row is selected.
        /// </summary>
        private void OnSelectionChanged(object sender, System.EventArgs args)
        {
            this.butEdit.Sensitive = this.butDelete.Sensitive = this.SelectedCode != null;
        }
    }
}
