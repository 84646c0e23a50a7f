using System;
using System.Reflection;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// A dialog built from a UI file; modal over the window that is modal when it is created.
    /// </summary>
    public class BaseModalDialog : Dialog
    {
        protected BaseModalDialog(IntPtr raw) : base(Release(raw))
        {
            this.Modal = true;
            this.TransientFor = UIManager.GetCurrentModalWindow();
        }

        /// <summary>
        /// Lets go of the wrapper builder.GetObject made for the dialog, without destroying the dialog, so that
        /// only this one holds it: with two, GLib aborts once the dialog is destroyed and collected.
        /// </summary>
        private static IntPtr Release(IntPtr raw)
        {
            var wrapper = GLib.Object.TryGetObject(raw);
            if (wrapper != null)
            {
                var dispose = typeof(GLib.Object).GetMethod("Dispose", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool) }, null);
                // GLib.Object's own Dispose, not the widget's, which would destroy the dialog.
                ((Action<bool>)Activator.CreateInstance(typeof(Action<bool>), wrapper, dispose.MethodHandle.GetFunctionPointer()))(true);
            }
            return raw;
        }
    }
}
