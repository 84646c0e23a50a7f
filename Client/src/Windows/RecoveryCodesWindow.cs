/*
 * A dialog for editing a list of recovery codes. Each row in the list store holds a status icon,
 * the display text and the RecoveryCodeItem itself. The view shows a sorted wrapper around the
 * store, so iterators taken from the selection must be converted to store iterators before a row
 * is changed or removed. The constructor copies the incoming items into the store, and the
 * OTPRecoveryCodes getter copies the rows back out as new objects. Adding and editing use
 * popovers, and edits are applied when the edit popover closes. Buttons that act on a selection
 * stay enabled only while a row holding an item is selected.
 */
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Gtk;
using System;
using System.Collections.Generic;
using BuilderHelper = Client.Helpers.BuilderHelper;
using Gdk;

namespace Client.Windows
{
    public class RecoveryCodesWindow : BaseModalDialog
    {
        #pragma warning disable CS0649, CS0169
        #pragma warning disable CS8618
        [Builder.Object] private readonly TreeView listRecoveryCodes;
        [Builder.Object] private readonly TreeModelSort sortRecoveryCodes;
        [Builder.Object] private readonly ListStore storeRecoveryCodes;
        [Builder.Object] private readonly SizeGroup sgButtonsSelected;
        [Builder.Object] private readonly Popover popAdd;
        [Builder.Object] private readonly Entry txtCodeAdd;
        [Builder.Object] private readonly CheckButton chkIsValidAdd;
        [Builder.Object] private readonly Button butOkAdd;
        [Builder.Object] private readonly Popover popEdit;
        [Builder.Object] private readonly Entry txtCodeEdit;
        [Builder.Object] private readonly CheckButton chkIsValidEdit;
        [Builder.Object] private readonly Button butCloseEdit;
        #pragma warning restore CS8618
        #pragma warning restore CS0649, CS0169

        /// <summary>
        /// These indexes must match the store's columns and the argument order of every
        /// AppendValues and SetValues call.
        /// </summary>
        private const int MODEL_COLUMN_IMAGE = 0;           // Pixbuf  - status icon
        private const int MODEL_COLUMN_CODE = 1;            // string  - code masked or shown
        private const int MODEL_COLUMN_VALUE = 2;           // RecoveryCodeItem object
        /// <summary>
        /// Shown in place of the code, so codes stay hidden in the list unless an edit sets them
        /// visible.
        /// </summary>
        private const string HIDDEN_CODE = "********";

        public RecoveryCodesWindow(RecoveryCodeItem[]? OTPRecoveryCodes) : this(OTPRecoveryCodes, BuilderHelper.CreateBuilder("Windows.RecoveryCodesWindow"))
        {
        }

        private RecoveryCodesWindow(RecoveryCodeItem[]? OTPRecoveryCodes, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            BuilderHelper.Translate(popAdd);
            BuilderHelper.Translate(popEdit);
            _ = new Views.Controls.PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibilityAdd"), txtCodeAdd);
            _ = new Views.Controls.PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibilityEdit"), txtCodeEdit);

            // Compares iter2's validity against iter1's, the reverse of the usual order, so valid
            // rows (true) sort before invalid ones; e.g. iter1 valid and iter2 invalid gives
            // false.CompareTo(true) = -1, putting iter1 first. A first row with no item returns
            // -1.
            sortRecoveryCodes.SetSortFunc(MODEL_COLUMN_IMAGE, (model, iter1, iter2) =>
            {
                if (model.GetValue(iter1, MODEL_COLUMN_VALUE) is not RecoveryCodeItem codeItemRow)
                {
                    return -1;
                }

                return ((RecoveryCodeItem) model.GetValue(iter2, MODEL_COLUMN_VALUE)).IsValid.CompareTo(codeItemRow?.IsValid);
            });

            // A null list is treated as empty, so the dialog opens with no rows.
            if (OTPRecoveryCodes == null)
            {
                OTPRecoveryCodes = Array.Empty<RecoveryCodeItem>();
            }

            TreeIter first = default;
            foreach (var item in OTPRecoveryCodes)
            {
                // Copies each item, so edits made in the dialog do not reach the caller's objects;
                // results come back only through OTPRecoveryCodes.
                RecoveryCodeItem recoveryCodeItem = new()
                {
                    Id = item.Id,
                    Code = item.Code,
                    IsValid = item.IsValid
                };

                _ = storeRecoveryCodes.AppendValues(
                    recoveryCodeItem.IsValid ? ImageResources.GetSvgSmallImage(SvgNames.Checked, ImagePaletteType.Transparent).ToPixbuf() : ImageResources.GetSvgSmallImage(SvgNames.Error, ImagePaletteType.Error).ToPixbuf(),
                    HIDDEN_CODE,
                    recoveryCodeItem
                    );
            }

            // Selects the first row of the sorted view when one exists; with no rows nothing is
            // selected.
            if (sortRecoveryCodes.GetIterFirst(out first))
            {
                listRecoveryCodes.Selection.SelectIter(first);
            }

            // Re-checks the selection buttons on every selection change, and once now so their
            // first state matches the initial selection.
            listRecoveryCodes.Selection.Changed += (sender, args) => Array.ForEach(sgButtonsSelected.Widgets, SetSelectionWidgetSensitive);
            Array.ForEach(sgButtonsSelected.Widgets, SetSelectionWidgetSensitive);
        }

        public RecoveryCodeItem[] OTPRecoveryCodes
        {
            get
            {
                // Walks the unsorted store in insertion order, so the result ignores the view's
                // sort. Returning false keeps the walk going, and rows without an item are
                // skipped.
                List<RecoveryCodeItem> returnRecoveryCodes = new();

                storeRecoveryCodes.Foreach((model, path, iter) =>
                {
                    if (model.GetValue(iter, MODEL_COLUMN_VALUE) is not RecoveryCodeItem codeItemRow)
                    {
                        return false;
                    }

                    returnRecoveryCodes.Add(new()
                    {
                        Id = codeItemRow.Id,
                        Code = codeItemRow.Code,
                        IsValid = codeItemRow.IsValid
                    });
                    return false;
                });

                return returnRecoveryCodes.ToArray();
            }
        }

        /// <summary>
        /// The iterator returned belongs to the sorted model, so callers convert it before touching
        /// the store. The method returns false with a null item when nothing is selected or the row
        /// has no item.
        /// </summary>
        private bool GetCurrentValue(out TreeIter iter, out RecoveryCodeItem? recoveryCodeItem)
        {
            recoveryCodeItem = null;
            if (!listRecoveryCodes.Selection.GetSelected(out iter))
            {
                return false;
            }
            return (recoveryCodeItem = sortRecoveryCodes.GetValue(iter, MODEL_COLUMN_VALUE) as RecoveryCodeItem) != null;
        }

        private void OnAdd(object sender, EventArgs args)
        {
            txtCodeAdd.Text = string.Empty;
            chkIsValidAdd.Active = true;
            // Masks the entry each time the popover opens, even if it was left visible last time.
            txtCodeAdd.Visibility = false;
            popAdd.Show();
            txtCodeAdd.GrabFocus();
        }

        private void OnCancelAdd(object sender, EventArgs args)
        {
            popAdd.Popdown();
        }

        private void OnOkAdd(object sender, EventArgs args)
        {
            // The new item's Id is not set here, so it keeps the type's default.
            RecoveryCodeItem recoveryCodeItem = new()
            {
                Code = txtCodeAdd.Text,
                IsValid = chkIsValidAdd.Active,
            };

            var iter = storeRecoveryCodes.AppendValues(
                recoveryCodeItem.IsValid ? ImageResources.GetSvgSmallImage(SvgNames.Checked, ImagePaletteType.Transparent).ToPixbuf() : ImageResources.GetSvgSmallImage(SvgNames.Error, ImagePaletteType.Error).ToPixbuf(),
                HIDDEN_CODE,
                recoveryCodeItem
                );
            popAdd.Popdown();
            // AppendValues gives a store iterator, which is converted to a sorted-view iterator
            // before it can be selected.
            listRecoveryCodes.Selection.SelectIter(sortRecoveryCodes.ConvertChildIterToIter(iter));
        }

        private void OnEdit(object sender, EventArgs args)
        {
            if (!GetCurrentValue(out TreeIter iter, out RecoveryCodeItem? recoveryCodeItem))
            {
                return;
            }

            // The popover is only filled in here; the values are written back when it closes, in
            // OnEditClosed.
            txtCodeEdit.Text = recoveryCodeItem!.Code;
            chkIsValidEdit.Active = recoveryCodeItem.IsValid;
            txtCodeEdit.Visibility = false;
            popEdit.Show();
            txtCodeEdit.GrabFocus();
        }

        private void OnButClose(object sender, EventArgs args)
        {
            popEdit.Popdown();
        }

        private void OnEditClosed(object? sender, EventArgs args)
        {
            if (!GetCurrentValue(out TreeIter iter, out RecoveryCodeItem? recoveryCodeItem))
            {
                return;
            }

            // This runs on every close of the edit popover, so the entry values always replace the
            // selected item's values. The row then shows the real code when the item is valid and
            // the mask when it is not.
            recoveryCodeItem!.IsValid = chkIsValidEdit.Active;
            recoveryCodeItem.Code = txtCodeEdit.Text;

            storeRecoveryCodes.SetValues(
                sortRecoveryCodes.ConvertIterToChildIter(iter),
                 recoveryCodeItem!.IsValid ? ImageResources.GetSvgSmallImage(SvgNames.Checked, ImagePaletteType.Transparent).ToPixbuf() : ImageResources.GetSvgSmallImage(SvgNames.Error, ImagePaletteType.Error).ToPixbuf(),
                recoveryCodeItem.IsValid ? recoveryCodeItem.Code : HIDDEN_CODE,
                recoveryCodeItem);
        }

        private void OnDelete(object? sender, EventArgs args)
        {
            if (!listRecoveryCodes.Selection.GetSelected(out TreeIter iter))
            {
                return;
            }

            // The selection gives a sorted-view iterator, but rows must be removed from the
            // underlying store.
            iter = sortRecoveryCodes.ConvertIterToChildIter(iter);
            storeRecoveryCodes.Remove(ref iter);
        }

        private void OnCopy(object? sender, EventArgs args)
        {
            if (!GetCurrentValue(out TreeIter iter, out RecoveryCodeItem? recoveryCodeItem))
            {
                return;
            }

            // The selected code is copied through ClipboardManager.CopySecure rather than being
            // set on the clipboard directly.
            ClipboardManager.CopySecure(recoveryCodeItem!.Code);
        }

        private void OnDisable(object? sender, EventArgs args)
        {
            if (!GetCurrentValue(out TreeIter iter, out RecoveryCodeItem? recoveryCodeItem))
            {
                return;
            }

            // Disabling marks the item invalid and puts the mask back in the display column,
            // whatever it showed before.
            recoveryCodeItem!.IsValid = false;

            storeRecoveryCodes.SetValues(
                sortRecoveryCodes.ConvertIterToChildIter(iter),
                 ImageResources.GetSvgSmallImage(SvgNames.Error, ImagePaletteType.Error).ToPixbuf(),
                HIDDEN_CODE,
                recoveryCodeItem);
        }

        private void OnCodeAddChange(object sender, EventArgs args)
        {
            // A new code cannot be added while its text is empty.
            butOkAdd.Sensitive = !string.IsNullOrEmpty(txtCodeAdd.Text);
        }

        private void OnCodeEditChange(object sender, EventArgs args)
        {
            // The edit popover's close button stays disabled while the code is empty, which blocks
            // that path to an empty code.
            butCloseEdit.Sensitive = !string.IsNullOrEmpty(txtCodeEdit.Text);
        }

        private void SetSelectionWidgetSensitive(Widget widget)
        {
            // Enabled only when a row is selected and that row holds a RecoveryCodeItem.
            widget.Sensitive = listRecoveryCodes.Selection.GetSelected(out TreeIter iter) && sortRecoveryCodes.GetValue(iter, MODEL_COLUMN_VALUE) is RecoveryCodeItem;
        }
    }
}
