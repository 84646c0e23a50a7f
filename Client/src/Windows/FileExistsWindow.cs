/*
 * Asks what to do when a file already exists at the destination. Options listed in exclude are
 * hidden, and so is the Retry button when Retry is excluded; OK stays disabled until a radio
 * option is active. The button handlers only record the choice in result, which starts as Cancel,
 * and the caller reads it through Result once the dialog is done.
 */
using System;
using System.Linq;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Windows
{
	public class FileExistsWindow : BaseModalDialog
	{
		[Builder.Object] private readonly Label lblMessage;
		[Builder.Object] private readonly RadioButton rbOverwrite;
		[Builder.Object] private readonly RadioButton rbOverwriteAll;
		[Builder.Object] private readonly RadioButton rbOverwriteAllOlder;
		[Builder.Object] private readonly RadioButton rbOverwriteIfSizeDiffers;
		[Builder.Object] private readonly RadioButton rbSkip;
		[Builder.Object] private readonly RadioButton rbSkipAll;
		[Builder.Object] private readonly RadioButton rbRename;
		[Builder.Object] private readonly Button butRetry;
		[Builder.Object] private readonly Button butOk;

		/// <summary>
		/// Never null, because a null exclude argument is replaced by an empty array, which shows
		/// every option.
		/// </summary>
		private readonly FileExistsResult[] excludedOptions;
		/// <summary>
		/// Stays Cancel unless OK or Retry sets another value.
		/// </summary>
		private FileExistsResult result;

		public FileExistsWindow(string filename, params FileExistsResult[] exclude) : this(filename, BuilderHelper.CreateBuilder("Windows." + nameof(FileExistsWindow)), exclude)
		{
        }

		private FileExistsWindow(string filename, Builder builder, params FileExistsResult[] exclude) : base (builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

			lblMessage.Text = string.Format(MsgResources.TheFileXAlreadyExistsInTheDestinationFolderWhatWillYouDoWithIt, filename);
			this.result = FileExistsResult.Cancel;
			this.excludedOptions = exclude ?? new FileExistsResult[0];
			SetControlStates();
        }

		public FileExistsResult Result => this.result;

		private void OnCancel(object sender, EventArgs args)
		{
			this.result = FileExistsResult.Cancel;
		}

		private void OnOk(object sender, EventArgs args)
		{
			// Checks the radio buttons in a fixed order and takes the first active one; if none is
			// active, the previous value, normally Cancel, stays.
			if (this.rbOverwrite.Active)
			{
				this.result = FileExistsResult.Overwrite;
			}
			else if (this.rbOverwriteAll.Active)
			{
				this.result = FileExistsResult.OverwriteAll;
			}
			else if (this.rbOverwriteAllOlder.Active)
			{
				this.result = FileExistsResult.OverwriteAllOlders;
			}
			else if (this.rbOverwriteIfSizeDiffers.Active)
			{
				this.result = FileExistsResult.OverwriteIfSizeDiffers;
			}
			else if (this.rbSkip.Active)
			{
				this.result = FileExistsResult.Skip;
			}
			else if (this.rbSkipAll.Active)
			{
				this.result = FileExistsResult.SkipAll;
			}
			else if (this.rbRename.Active)
			{
				this.result = FileExistsResult.Rename;
			}
		}

		private void OnRetry(object sender, EventArgs args)
		{
			this.result = FileExistsResult.Retry;
		}

		/// <summary>
		/// Runs again on every toggle so that OK tracks whether any option is selected.
		/// </summary>
		private void OnRadioButtonToggled(object sender, EventArgs args)
		{
			SetControlStates();
		}

		private void SetControlStates()
		{
			// Visibility is recomputed on each call from the fixed exclude list, so it does not
			// change during the dialog's life.
			this.rbOverwrite.Visible = !this.excludedOptions.Contains(FileExistsResult.Overwrite);
			this.rbOverwriteAll.Visible = !this.excludedOptions.Contains(FileExistsResult.OverwriteAll);
			this.rbOverwriteAllOlder.Visible = !this.excludedOptions.Contains(FileExistsResult.OverwriteAllOlders);
			this.rbOverwriteIfSizeDiffers.Visible = !this.excludedOptions.Contains(FileExistsResult.OverwriteIfSizeDiffers);
			this.rbSkip.Visible = !this.excludedOptions.Contains(FileExistsResult.Skip);
			this.rbSkipAll.Visible = !this.excludedOptions.Contains(FileExistsResult.SkipAll);
			this.rbRename.Visible = !this.excludedOptions.Contains(FileExistsResult.Rename);

			// OK becomes sensitive as soon as any one of the seven options is active.
			this.butOk.Sensitive = this.rbOverwrite.Active || this.rbOverwriteAll.Active || this.rbOverwriteAllOlder.Active || this.rbOverwriteIfSizeDiffers.Active || this.rbRename.Active || this.rbSkip.Active || this.rbSkipAll.Active;

			// Retry is a separate button rather than a radio option, so excluding
			// FileExistsResult.Retry removes the button.
			this.butRetry.Visible = !this.excludedOptions.Contains(FileExistsResult.Retry);
		}
	}
}
