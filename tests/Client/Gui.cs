using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Gtk;

namespace Tests.Client
{
    /// <summary>
    /// GTK set up once, as the Client's start does, and ways to act on a running dialog.
    /// </summary>
    internal static class Gui
    {
        static Gui()
        {
            Application.Init();
            global::Client.Kernel.UIService.Register();
        }

        /// <summary>
        /// Initialises GTK (once) and points the data folder at a fresh temporary one.
        /// </summary>
        public static void Start()
        {
            // The wrappers earlier tests left are let go here, on the thread that runs GTK now.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            while (Application.EventsPending())
                Application.RunIteration();
            Environment.SetEnvironmentVariable("DALDEVEL_RDM_DATA", Path.Combine(Path.GetTempPath(), "rdm-client-" + Guid.NewGuid().ToString("N")));
        }

        public static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        public static void Call(object owner, string handler) => owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { null, EventArgs.Empty });

        /// <summary>
        /// Runs the dialog; <paramref name="act"/> is done once its loop runs (answer it there). Hides it after.
        /// </summary>
        public static ResponseType Run(Dialog dialog, System.Action act)
        {
            GLib.Idle.Add(() => { act(); return false; });
            var response = (ResponseType)dialog.Run();
            dialog.Hide();
            return response;
        }

        /// <summary>
        /// Does <paramref name="act"/> answering every message box it shows with <paramref name="answer"/>;
        /// returns the messages shown.
        /// </summary>
        public static List<string> Messages(System.Action act, ResponseType answer = ResponseType.Ok)
        {
            var messages = new List<string>();
            var source = GLib.Timeout.Add(20, () =>
            {
                foreach (var box in Window.ListToplevels().OfType<MessageDialog>().Where(m => m.Visible))
                {
                    messages.Add(box.Text);
                    box.Respond(answer);
                }
                return true;
            });
            try
            {
                act();
            }
            finally
            {
                GLib.Source.Remove(source);
            }
            return messages;
        }

        /// <summary>
        /// The open dialog of type <typeparamref name="T"/>.
        /// </summary>
        public static T Open<T>() where T : Window => Window.ListToplevels().OfType<T>().First(w => w.Visible);
    }
}
