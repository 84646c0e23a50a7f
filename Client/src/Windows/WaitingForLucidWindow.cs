/*
 * Follows the same wait pattern, driven by web authentication state: each one-second tick pulses
 * the progress bar, then ends the dialog with Ok once authentication completes or with Cancel once
 * the device timeout is hit.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business.WebAuthentication;
using Gtk;
using Timer = System.Timers.Timer;

namespace Client.Windows
{
	public class WaitingForLucidWindow : BaseModalDialog
	{
		[Builder.Object] private readonly ProgressBar progressBar;
		private readonly Timer timer;

		public WaitingForLucidWindow() : this(BuilderHelper.CreateBuilder("Windows." + nameof(WaitingForLucidWindow)))
		{
			progressBar.Pulse();
			this.timer.Start();
        }

		private WaitingForLucidWindow(Builder builder) : base (builder.GetObject(nameof(WaitingForLucidWindow)).Handle)
		{
			builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.timer = new Timer(1000);
			this.timer.SynchronizingObject = MainLoopSynchronizer.Instance;
			this.timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Login_Tick);
		}

		private void Timer_Login_Tick(object sender, EventArgs e)
		{
			progressBar.Pulse();

			// Completion is checked before the timeout, so if both are set on the same tick the
			// dialog answers Ok.
			if (WebAuthentication.AuthenticationComplete)
			{
				this.timer.Close();
				Respond(ResponseType.Ok);
				Hide();
				return;
			}

			if (WebAuthentication.DeviceTimeoutHit)
			{
				this.timer.Close();
				Respond(ResponseType.Cancel);
				Hide();
			}
		}

		private void OnCancel(object sender, EventArgs e)
		{
			// Closing the timer here stops later ticks from responding after the user has
			// cancelled.
			this.timer.Close();
			Respond(ResponseType.Cancel);
			Hide();
		}
	}
}
