using System;
using System.IO;
using System.Runtime.InteropServices;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Helpers
{
    public static partial class BuilderHelper
    {
        static BuilderHelper()
        {
            // Registers the GType of managed values, which the UI files' list stores name as "GtkSharpValue".
            _ = (GLib.GType)typeof(object);
        }

        /// <summary>
        /// A builder over the UI file embedded under <paramref name="resourceName"/> (e.g. "Windows.NewNameWindow").
        /// </summary>
        public static Builder CreateBuilder (string resourceName)
        {
            using var stream = typeof(BuilderHelper).Assembly.GetManifestResourceStream(resourceName);
            using var reader = new StreamReader(stream);
            var builder = new Builder();
            builder.AddFromString(reader.ReadToEnd());

            // A wrapper made from a raw object (base(builder.GetObject(...).Handle), GetRawObject) takes over a
            // reference of its caller, which builder.GetObject and GetRawObject do not give; each object of the
            // file gets one here, and the client's own wrappers take one with Hold.
            var objects = gtk_builder_get_objects(builder.Handle);
            for (var item = objects; item != IntPtr.Zero; item = Marshal.ReadIntPtr(item, IntPtr.Size))
                Hold(Marshal.ReadIntPtr(item));
            g_slist_free(objects);

            return builder;
        }

        /// <summary>
        /// Gives the raw object a reference for the wrapper about to be made from it (see <see cref="CreateBuilder"/>).
        /// </summary>
        public static IntPtr Hold(IntPtr raw) => g_object_ref(raw);

        [DllImport("libgobject-2.0.so.0")]
        private static extern IntPtr g_object_ref(IntPtr instance);

        [DllImport("libgtk-3.so.0")]
        private static extern IntPtr gtk_builder_get_objects(IntPtr builder);

        [DllImport("libglib-2.0.so.0")]
        private static extern void g_slist_free(IntPtr list);

        /// <summary>
        /// Replaces the text of the widget and of those inside it whose names have a translation.
        /// </summary>
        public static void Translate(this Widget widget)
        {
            var text = LocalizationManager.Source.GetTranslationWithNull(widget.Name, LocalizationManager.UICulture);
            if (text != null)
            {
                switch (widget)
                {
                    case Label label: label.Text = text; break;
                    case Button button: button.Label = text; break;
                    case Frame frame: frame.Label = text; break;
                    case Window window: window.Title = text; break;
                }
            }

            if (widget is Notebook notebook)
            {
                foreach (var page in notebook.Children)
                    notebook.GetTabLabel(page)?.Translate();
            }

            if (widget is Container container)
            {
                foreach (var child in container.Children)
                    child.Translate();
            }
        }

        /// <summary>
        /// Leaves the widget and those inside it showing their values without letting the user change them.
        /// </summary>
        public static void SetReadOnly(this Widget widget)
        {
            switch (widget)
            {
                case SpinButton _:
                case Button _:
                case ComboBox _:
                case Switch _:
                case Scale _:
                    widget.Sensitive = false;
                    return;
                case Entry entry:
                    entry.IsEditable = false;
                    return;
                case TextView textView:
                    textView.Editable = false;
                    return;
            }

            if (widget is Container container)
            {
                foreach (var child in container.Children)
                    child.SetReadOnly();
            }
        }
    }
}
