/*
 * Lets the user review items to import in a checkbox list and choose which ones to keep. LoadItems
 * fills the store with items whose tag is a connection of a valid type, each selected by default.
 * Buttons select all, none, or only items with no existing sessions, and a row can be edited
 * through the connection editor. The caller reads SelectedImportItems and ChangeID after the
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Gtk;
using RemoteDesktopManager.AddOn;


namespace Client.Windows
{
	public class ImportItemsWindow : BaseModalDialog
	{
		/// <summary>
		/// Indexes into storeImports; index 7 holds the ImportItem object itself and has no
		/// matching tree column.
		/// </summary>
		private const int MODEL_COLUMN_NAME = 0;
		private const int MODEL_COLUMN_ENTRYTYPE = 1;
		private const int MODEL_COLUMN_HOST = 2;
		private const int MODEL_COLUMN_FOLDER = 3;
		private const int MODEL_COLUMN_EXISTINGSESSIONS = 4;
		private const int MODEL_COLUMN_SOURCE = 5;
		private const int MODEL_COLUMN_SELECTED = 6;
		private const int MODEL_COLUMN_IMPORTITEM = 7;

		/// <summary>
		/// Indexes into treeImports; the checkbox is column 0 here but column 6 in the store, so
		/// the two sets are not interchangeable.
		/// </summary>
		private const int TREE_COLUMN_SELECTED = 0;
		private const int TREE_COLUMN_NAME = 1;
		private const int TREE_COLUMN_ENTRYTYPE = 2;
		private const int TREE_COLUMN_HOST = 3;
		private const int TREE_COLUMN_FOLDER = 4;
		private const int TREE_COLUMN_EXISTINGSESSIONS = 5;
		private const int TREE_COLUMN_SOURCE = 6;

		[Builder.Object] private readonly TreeView treeImports;
		[Builder.Object] private readonly ListStore storeImports;
		[Builder.Object] private readonly Button butSelectAll;
		[Builder.Object] private readonly CheckButton chkChangeID;

		public ImportItemsWindow() : this(BuilderHelper.CreateBuilder("Windows." + nameof(ImportItemsWindow)))
		{
		}

		private ImportItemsWindow(Builder builder) : base (builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

			this.treeImports.Columns[TREE_COLUMN_NAME].Title = UIResources.gbName;
			this.treeImports.Columns[TREE_COLUMN_ENTRYTYPE].Title = UIResources.gbEntryType;
			this.treeImports.Columns[TREE_COLUMN_HOST].Title = UIResources.gbHost;
			this.treeImports.Columns[TREE_COLUMN_FOLDER].Title = UIResources.gbFolder;
			this.treeImports.Columns[TREE_COLUMN_EXISTINGSESSIONS].Title = UIResources.gbExistingSessions;
			this.treeImports.Columns[TREE_COLUMN_SOURCE].Title = UIResources.gbSource;
			// Skips the checkbox column and limits every text cell in the rest to about 30
			// characters, ellipsized at the end.
			this.treeImports.Columns.Skip(1).ForEach(column =>
			{
				column.Cells.ForEach(cell =>
				{
					if (cell is CellRendererText text)
					{
						text.WidthChars = 30;
						text.Ellipsize = Pango.EllipsizeMode.End;
					}
				});
			});
        }

		public ImportItem[] SelectedImportItems
		{
			get
			{
				var result = new List<ImportItem>();
				// Returning false from the callback keeps the walk going over every row.
				this.storeImports.Foreach((model, path, iter) =>
				{
					if ((bool)model.GetValue(iter, MODEL_COLUMN_SELECTED))
					{
						result.Add((ImportItem)model.GetValue(iter, MODEL_COLUMN_IMPORTITEM));
					}
					return false;
				});
				return result.ToArray();
			}
		}

		public bool ChangeID => this.chkChangeID.Active;

		public void LoadItems(ImportItem[] items)
		{
			// Sorts the caller's array in place by group, then by name within a group, both
			// ordinal; for example, (B, a) and (A, z) come out as (A, z), (B, a).
			Array.Sort(items, (item1, item2) => item1.Group == item2.Group ? String.CompareOrdinal(item1.Name, item2.Name) : String.CompareOrdinal(item1.Group, item2.Group));

			foreach (var item in items)
			{
				// Items without a connection tag, or whose connection type the descriptor rejects,
				// are left out of the list without notice.
				if (item.Tag is Connection connection && ApplicationManager.Descriptor.IsValidConnectionType(connection.ConnectionType))
				{
					item.ExistList = ImportExportService.ExistList(connection.Host, connection.Host);

					this.storeImports.AppendValues(item.Name, connection.ConnectionTypeName, item.Host, connection.Group, item.ExistList, connection.ImportSource, true, item);
				}
			}
		}

		private void OnEdit(object sender, EventArgs args)
		{
			if (!treeImports.Selection.GetSelected(out var model, out var iter))
				return;

			if (!(model.GetValue(iter, MODEL_COLUMN_IMPORTITEM) is ImportItem item))
				return;

			if (!(item.Tag is Connection connection))
				return;

			var parameters = new ConnectionEditorParameters
			{
				Connection = connection
			};

			if (!(UIService.ShowConnectionEditor(parameters) is ConnectionEditorResult result))
				return;

			if (!result.Edited)
				return;

			item.Group = connection.Group;
			item.Name = connection.Name;
			// Browser connections show their URL in the host column, and others show their host.
			item.Host = connection.ConnectionType == ConnectionType.Browser ? connection.DataEntry.Url : connection.Host;
			item.ExistList = ImportExportService.ExistList(connection.Host, connection.Host);
			item.Tag = connection;

			// Rewrites the row in place and keeps its current checkbox state.
			this.storeImports.SetValues(iter, item.Name, connection.ConnectionTypeName, item.Host, connection.Group, item.ExistList, connection.ImportSource, (bool)model.GetValue(iter, MODEL_COLUMN_SELECTED), item);
		}

		private void OnSelectAll(object sender, EventArgs args)
		{
			this.storeImports.Foreach((model, path, iter) =>
			{
				// Shared handler: the value is true when the select-all button raised it and false
				// for any other sender, so a second button can clear every row.
				model.SetValue(iter, MODEL_COLUMN_SELECTED, sender == this.butSelectAll);
				return false;
			});
		}

		private void OnSelectNew(object sender, EventArgs args)
		{
			this.storeImports.Foreach((model, path, iter) =>
			{
				// A row counts as new when its existing-sessions text is null, empty or
				// whitespace.
				model.SetValue(iter, MODEL_COLUMN_SELECTED, String.IsNullOrWhiteSpace((string)model.GetValue(iter, MODEL_COLUMN_EXISTINGSESSIONS)));
				return false;
			});
		}

		private void OnSelectItem(object sender, ToggledArgs args)
		{
			if (!this.storeImports.GetIterFromString(out var iter, args.Path))
				return;

			// Flips the checkbox of the toggled row, found from the path string in the event.
			this.storeImports.SetValue(iter, MODEL_COLUMN_SELECTED, !(bool) this.storeImports.GetValue(iter, MODEL_COLUMN_SELECTED));
		}
	}
}
