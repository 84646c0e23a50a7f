/*
 * Modal wait dialog that pulses a progress bar once a second until a Dropbox access token becomes
 * available or the user cancels. The timer is created in the private constructor and started only
 * in the public one, so it exists before Start is called.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;
using Timer = System.Timers.Timer;

namespace Client.Windows
{
	public class WaitingForDropboxWindow : BaseModalDialog
	{
		[Builder.Object] private readonly ProgressBar progressBar;
		private readonly Timer timer;

		public WaitingForDropboxWindow() : this(BuilderHelper.CreateBuilder("Windows." + nameof(WaitingForDropboxWindow)))
		{
			progressBar.Pulse();
			this.timer.Start();
        }

		private WaitingForDropboxWindow(Builder builder) : base (builder.GetObject(nameof(WaitingForDropboxWindow)).Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.timer = new Timer(1000);
			// Its ticks run on the GTK main loop.
			this.timer.SynchronizingObject = MainLoopSynchronizer.Instance;
			this.timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Login_Tick);
		}

		private void Timer_Login_Tick(object sender, EventArgs e)
		{
			progressBar.Pulse();

			// A null or empty token means authorization has not finished, so the dialog keeps
			// waiting.
			if (string.IsNullOrEmpty(DropBoxManager.DropboxAccessToken))
				return;

			this.timer.Close();
			Respond(ResponseType.Ok);
			Hide();
		}

		private void OnCancel(object sender, EventArgs e)
		{
			this.timer.Close();
			Respond(ResponseType.Cancel);
			Hide();
		}
	}
}
