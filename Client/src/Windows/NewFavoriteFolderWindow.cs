/*
 * Prompts for a new favorite folder name under a given parent folder and refuses names that
 * already exist there. On OK, the parent path gets a trailing slash through EnsureTraillingSlash
 * and the entered name is appended. If FavoriteManager reports that folder exists, a validation
 * message is shown and the dialog stays open.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Gtk;

namespace Client.Windows
{
	public class NewFavoriteFolderWindow : BaseModalDialog
	{
		[Builder.Object] private readonly Entry txtFolderName;
		/// <summary>
		/// Parent folder path used to build the full path checked for duplicates.
		/// </summary>
		private readonly string currentCustomFolder;

		public NewFavoriteFolderWindow(string currentCustomFolder) : this(currentCustomFolder, BuilderHelper.CreateBuilder("Windows." + nameof(NewFavoriteFolderWindow)))
		{
		}

		private NewFavoriteFolderWindow(string currentCustomFolder, Builder builder) : base (builder.GetObject("FavoriteWindow").Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

			this.currentCustomFolder = currentCustomFolder;
		}

		public string Folder => this.txtFolderName.Text;

		private void OnOk(object sender, EventArgs args)
		{
			if(FavoriteManager.FolderExists(currentCustomFolder.EnsureTraillingSlash() + Folder))
			{
				UIManager.ShowValidationMessage(MsgResources.FavoriteFolderNameAlreadyExists);
				return;
			}

			Respond(ResponseType.Ok);
		}

		private void OnCancel(object sender, EventArgs args)
		{
			Respond(ResponseType.Cancel);
		}
	}
}
