using System;
using System.Runtime.InteropServices;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// A dialog built from a UI file; modal over the window that is modal when it is created.
    /// </summary>
    public class BaseModalDialog : Dialog
    {
        protected BaseModalDialog(IntPtr raw) : base(raw)
        {
            // builder.GetObject made a first wrapper of the dialog, so two wrappers hold it; GLib aborts when
            // its last references go with both there, so the dialog keeps one reference for good.
            g_object_ref(raw);

            this.Modal = true;
            this.TransientFor = UIManager.GetCurrentModalWindow();
        }

        [DllImport("libgobject-2.0.so.0")]
        private static extern IntPtr g_object_ref(IntPtr instance);
    }
}
