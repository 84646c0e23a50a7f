/*
 * Generic name prompt whose title, image, label and masking are set by the caller through
 * write-only properties. OK is enabled only when the entry is non-empty and differs from OldName.
 */
using System;
using Client.Helpers;
using Gdk;
using Gtk;

namespace Client.Windows
{
	public class NewNameWindow : BaseModalDialog
	{
		[Builder.Object] private readonly Image imgTitle;
		[Builder.Object] private readonly Label lblTitle;
		[Builder.Object] private readonly Label lblName;
		[Builder.Object] private readonly Entry txtName;
		[Builder.Object] private readonly Button butOk;

		public NewNameWindow() : this(BuilderHelper.CreateBuilder("Windows." + nameof(NewNameWindow)))
		{
        }

		private string oldName = String.Empty;

		private NewNameWindow(Builder builder) : base (builder.GetObject(nameof(NewNameWindow)).Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

			SetControlStates();
        }

        public string HeaderTitle { set => this.lblTitle.Text = value; }

		public Pixbuf HeaderImage { set => this.imgTitle.Pixbuf = value; }

		/// <summary>
		/// True masks the typed characters, as for a password.
		/// </summary>
		public bool HideText { set => this.txtName.Visibility = !value; }

		public string Label { set => this.lblName.Text = value; }

		public string NewName => this.txtName.Text;

		/// <summary>
		/// Setting it also fills the entry, and SetControlStates compares against it, so text left
		/// as "Server1" when OldName is "Server1" keeps OK disabled.
		/// </summary>
		public string OldName
		{
			get => this.oldName;
			set
			{
				this.oldName = value;
				this.txtName.Text = value;
			}
		}

		private void SetControlStates()
		{
			this.butOk.Sensitive = !string.IsNullOrEmpty(this.txtName.Text) && this.txtName.Text != this.oldName;
		}

		private void OnTextChanged(object sender, EventArgs args)
		{
			SetControlStates();
		}
	}
}
