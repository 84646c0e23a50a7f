using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Client.Helpers;
using Gtk;

namespace Client.Views.Controls
{
    /// <summary>
    /// Toggle button of a UI file that shows the text of its entries while active and masks it otherwise.
    /// </summary>
    public class PasswordVisibilityButton : ToggleButton
    {
        private readonly Entry[] entries;

        public PasswordVisibilityButton(IntPtr raw, params Entry[] entries) : base(BuilderHelper.Hold(raw))
        {
            this.entries = entries;
            this.Toggled += (sender, args) => SetVisibility();
            SetVisibility();
        }

        public PasswordVisibilityButton(IntPtr raw, IntPtr entry) : this(raw, (Entry)GLib.Object.GetObject(entry))
        {
        }

        /// <summary>
        /// The entry whose secrets the button shows, unless its data source disables revealing passwords.
        /// </summary>
        public Connection Connection { get; set; }

        private void SetVisibility()
        {
            bool reveal = this.Active && !(this.Connection != null && ConnectionManager.DataSource is DaldevelOnlineDriveConnectionDataSource { DisableRevealPassword: true });
            foreach (var entry in this.entries.Where(e => e != null))
                entry.Visibility = reveal;
        }
    }
}
