using System;
using Client.Helpers;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// A dialog built from a UI file; modal over the window that is modal when it is created.
    /// </summary>
    public class BaseModalDialog : Dialog
    {
        protected BaseModalDialog(IntPtr raw) : base(BuilderHelper.Hold(raw))
        {
            this.Modal = true;
            this.TransientFor = UIManager.GetCurrentModalWindow();
        }
    }
}
