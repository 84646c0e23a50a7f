/*
 * Lets the user tick which connection types stay available and reports the unticked ones as
 * excluded type IDs through ExcludedTypes. Non-system, supported descriptors become ExclusionItems
 * held in a store. The store's rows pass through a filter model (driven by the search box) and a
 * sort model (by name) to the tree view. Toggling a checkbox flips the store row and the excluded
 * list together. OnOk then reconciles the list against every row's checkbox before responding Ok.
 * The item type only picks the header image. Setting ExcludedTypes after construction rebuilds the
 * rows so their checkboxes show the given exclusions.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Gdk;
using Gtk;
using Client.Helpers;

namespace Client.Windows.Options.ExcludedTypes
{
	public class ExcludedTypeOptionsWindow : BaseModalDialog
	{
		/// <summary>
		/// Store columns are: 0 the available checkbox, 1 the icon, 2 the name, 3 the ExclusionItem
		/// and 4 the visibility flag read by the filter.
		/// </summary>
		private const int MODEL_AVAILABLE_COLUMN_ID = 0;

		private const int MODEL_NAME_COLUMN_ID = 2;

		private const int MODEL_ITEM_COLUMN_ID = 3;

		private const int MODEL_VISIBLE_COLUMN_ID = 4;

		/// <summary>
		/// Type IDs currently excluded. ExcludedTypes returns this list, and it seeds each row's
		/// checkbox.
		/// </summary>
		private readonly List<string> excludedList = new List<string>();

		/// <summary>
		/// Items backing the store rows, in the order they were appended.
		/// </summary>
		private readonly List<ExclusionItem> items = new List<ExclusionItem>();

		[Builder.ObjectAttribute]
		private readonly Gtk.Image imgHeader;

		[Builder.ObjectAttribute]
		private readonly Entry txtSearch;

		[Builder.ObjectAttribute]
		private readonly TreeView tvTypeAvailability;

		[Builder.ObjectAttribute]
		private readonly ListStore storeTypeAvailability;

		[Builder.ObjectAttribute]
		private readonly TreeModelFilter filteredModel;

		[Builder.ObjectAttribute]
		private readonly TreeModelSort sortedModel;

		private readonly IConnectionTypeDescriptor[] descriptors;

		private readonly ItemTypeEnum itemType;

		public string[] ExcludedTypes
		{
			get
			{
				return this.excludedList.ToArray();
			}
			// A null or empty value only empties the list and returns without rebuilding rows, so
			// existing checkboxes keep their state. Any other value rebuilds the rows from the
			// current items.
			set
			{
				this.excludedList.Clear();
				if (ArrayUtils.IsNullOrEmpty(value))
				{
					return;
				}
				this.excludedList.AddRange(value);
				this.LoadList(items.ToArray());
			}
		}

		public ExcludedTypeOptionsWindow(IConnectionTypeDescriptor[] descriptors, ItemTypeEnum itemType) : this(descriptors, itemType, BuilderHelper.CreateBuilder("Windows.Options.ExcludedTypes.ExcludedTypeOptionsWindow"))
		{
		}

		private ExcludedTypeOptionsWindow(IConnectionTypeDescriptor[] descriptors, ItemTypeEnum itemType, Builder builder) : base(builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
			BuilderHelper.Translate(this);
			this.descriptors = descriptors;
			this.itemType = itemType;
			switch (this.itemType)
			{
			case ItemTypeEnum.Contact:
			{
				this.imgHeader.Pixbuf = ImageResources.RibbonContactLarge;
				break;
			}
			case ItemTypeEnum.CredentialEntry:
			{
				this.imgHeader.Pixbuf = ImageResources.RibbonCredentialsLarge;
				break;
			}
			case ItemTypeEnum.Document:
			{
				this.imgHeader.Pixbuf = ImageResources.RibbonDocumentLarge;
				break;
			}
			case ItemTypeEnum.Group:
			{
				this.imgHeader.Pixbuf = ImageResources.RibbonGroupLarge;
				break;
			}
			case ItemTypeEnum.DataEntry:
			{
				this.imgHeader.Pixbuf = ImageResources.RibbonDataEntryLarge;
				break;
			}
			case ItemTypeEnum.Tool:
			{
				this.imgHeader.Pixbuf = ImageResources.RibbonSessionToolLarge;
				break;
			}
			case ItemTypeEnum.VPN:
			{
				this.imgHeader.Pixbuf = ImageResources.RibbonVPNLarge;
				break;
			}
			case ItemTypeEnum.Sync:
			{
				this.imgHeader.Pixbuf = ImageResources.RibbonSyncLarge;
				break;
			}
			}
			// Rows are shown when column 4 is true and are sorted by name, so view paths differ
			// from store paths.
			this.filteredModel.VisibleColumn = MODEL_VISIBLE_COLUMN_ID;
			this.sortedModel.SetSortColumnId(MODEL_NAME_COLUMN_ID, SortType.Ascending);
			this.txtSearch.PlaceholderText = UIResources.mnuSearch;
			this.FillLists(this.items);
			this.LoadList(items.ToArray());
			this.SelectFirstItem();
		}

		private void AddToList(ExclusionItem item)
		{
            items.Add(item);
            // Each row starts visible, and it starts checked unless its type ID is in the excluded
            // list.
            this.storeTypeAvailability.AppendValues(new object[] { !this.IsExcluded(item), ImageResources.GetSvgSmallImage(item.SvgName, item.ImagePaletteType).ToPixbuf(), item.Name, item, true });
		}

		/// <summary>
		/// Callers pass a copy (items.ToArray()) because this.items is cleared here before the
		/// passed array is re-added. Passing the field itself would leave both the list and the
		/// store empty.
		/// </summary>
		private void LoadList(ExclusionItem[] items)
		{
			if (this.items == null)
			{
				return;
			}
			this.storeTypeAvailability.Clear();
			this.items.Clear();
			if (items != null)
			{
				items.ForEach(this.AddToList);
			}
		}

		private void FillLists(List<ExclusionItem> list)
		{
			foreach (var descriptor in this.descriptors)
			{
				if (!descriptor.IsSystem && descriptor.IsSupported)
				{
					// Each item carries a default template connection built for its type ID.
					ExclusionItem exclusionItem = new ExclusionItem(descriptor, TemplateManager.CreateDefaultTypeTemplate(descriptor.TypeID, null, true, string.Empty, false));
                    exclusionItem.SvgName = descriptor.SvgName;
                    exclusionItem.ImagePaletteType = descriptor.ImagePaletteType;
                    list.Add(exclusionItem);
				}
			}
		}

		private bool IsExcluded(ExclusionItem item)
		{
			if (item == null)
			{
				return false;
			}
			// Matching is exact and case-sensitive.
			return this.excludedList.Contains(item.TypeId);
		}

		private void SelectFirstItem()
		{
			TreeIter iter;
			if (this.sortedModel.GetIterFirst(out iter))
			{
				this.tvTypeAvailability.Selection.SelectIter(iter);
			}
		}

		private void SaveExclusions()
		{
            storeTypeAvailability.Foreach((ITreeModel model, TreePath path, TreeIter iter) =>
            {
                ExclusionItem exclusionItem = model.GetValue(iter, MODEL_ITEM_COLUMN_ID) as ExclusionItem;
                if (exclusionItem == null)
                {
                    return false;
                }
                if ((bool)model.GetValue(iter, MODEL_AVAILABLE_COLUMN_ID))
                {                    
                    // A checked row removes every case-insensitive match of its type ID, and an
                    // unchecked row adds the ID once. Returning false keeps Foreach walking all
                    // rows.
                    excludedList.RemoveAll((string x) => { return string.Equals(x, exclusionItem.TypeId, StringComparison.InvariantCultureIgnoreCase); });
                }
                else
                {
                    if (!excludedList.Contains(exclusionItem.TypeId))
                    {
                        excludedList.Add(exclusionItem.TypeId);
                    }
                }
                return false;
            });
		}

		private void FilterItems()
		{
            storeTypeAvailability.Foreach((ITreeModel model, TreePath path, TreeIter iter) =>
            {
                // An empty search shows every row. Otherwise a row is visible when its name
                // contains the text ignoring case; for example, "ssh" matches "SSH Shell".
                if (string.IsNullOrEmpty(txtSearch.Text))
                {
                    model.SetValue(iter, MODEL_VISIBLE_COLUMN_ID, true);
                }
                else
                {
                	bool isVisible = ((ExclusionItem)model.GetValue(iter, MODEL_ITEM_COLUMN_ID)).Name.ToUpper().Contains(txtSearch.Text.ToUpper());
                    model.SetValue(iter, MODEL_VISIBLE_COLUMN_ID, isVisible);
                }
                return false;
            });
		}

		/// <summary>
		/// The row is found by reference to the item in the store itself, not through the sorted
		/// view. For the available column, the excluded list flips along with the checkbox: an
		/// excluded ID is removed, and any other ID is added.
		/// </summary>
		private void ModifyColumnCheckboxValue(int columnId, ExclusionItem item)
		{
			TreeIter iter;
            if (this.storeTypeAvailability.GetIterFirst(out iter))
            {
                do
                {
                    if ((ExclusionItem)this.storeTypeAvailability.GetValue(iter, MODEL_ITEM_COLUMN_ID) == item)
                    {
                        bool isChecked = (bool)this.storeTypeAvailability.GetValue(iter, columnId);
                        this.storeTypeAvailability.SetValue(iter, columnId, !isChecked);
                        break;
                    }
                }
                while (this.storeTypeAvailability.IterNext(ref iter));
            }
			
            if (columnId == MODEL_AVAILABLE_COLUMN_ID)
            {
                if (IsExcluded(item))
                {
                    this.excludedList.Remove(item.TypeId);
                }
                else
                {
                    this.excludedList.Add(item.TypeId);
                }				
            }
		}

		/// <summary>
		/// Toggle paths are in the sorted view's coordinates, so the top level of the sorted model
		/// is walked and paths are compared as strings. Returns null when no path matches.
		/// </summary>
		private ExclusionItem GetExclusionItemFromTreeView(string path)
		{
			TreeIter iter;
			if (this.sortedModel.GetIterFirst(out iter))
			{
				do
				{
					if (this.sortedModel.GetPath(iter).ToString() == path)
					{
						return (ExclusionItem)this.sortedModel.GetValue(iter, MODEL_ITEM_COLUMN_ID);
					}
				}
				while (this.sortedModel.IterNext(ref iter));
			}
			return null;
		}

		private void OnFilterTextChanged(object sender, EventArgs args)
		{
			this.FilterItems();
		}

		/// <summary>
		/// SaveExclusions runs before Respond, so ExcludedTypes already holds the final list when
		/// the caller reads it after the dialog returns.
		/// </summary>
		private void OnOk(object sender, EventArgs args)
		{
			this.SaveExclusions();
			this.Respond(ResponseType.Ok);
			this.Hide();
		}

		private void OnToggleAvailable(object sender, ToggledArgs args)
		{
            ExclusionItem exclusionItem = this.GetExclusionItemFromTreeView(args.Path);
            ModifyColumnCheckboxValue(MODEL_AVAILABLE_COLUMN_ID, exclusionItem);
        }

		/// <summary>
		/// Pairs a connection type's display name and ID with its default template, icon name and
		/// palette.
		/// </summary>
		private class ExclusionItem
		{
			public Connection Connection
			{
				get;
				set;
			}

			public string Name
			{
				get;
				set;
			}

			public string TypeId
			{
				get;
				private set;
			}

            public ImagePaletteType ImagePaletteType { get; set; }

            public string SvgName { get; set; }

            public ExclusionItem(IConnectionTypeDescriptor descriptor, Connection connection)
			{
				this.Name = descriptor.Name;
				this.Connection = connection;
				this.TypeId = descriptor.TypeID;
			}
		}
	}
}
