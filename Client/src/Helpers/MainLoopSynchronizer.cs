using System;
using System.ComponentModel;

namespace Client.Helpers
{
    /// <summary>
    /// Hands calls from other threads (e.g. a System.Timers.Timer's ticks) to the GTK main loop.
    /// </summary>
    public sealed class MainLoopSynchronizer : ISynchronizeInvoke
    {
        public static readonly MainLoopSynchronizer Instance = new MainLoopSynchronizer();

        public bool InvokeRequired => true;

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            Gtk.Application.Invoke((sender, e) => method.DynamicInvoke(args));
            return null;
        }

        public object EndInvoke(IAsyncResult result) => null;

        public object Invoke(Delegate method, object[] args) => throw new NotSupportedException();
    }
}
