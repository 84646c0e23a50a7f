using System;
using Client.Helpers;

namespace Client.Views.DataSources
{
    /// <summary>
    /// A data source's settings as the data source editor shows them. Save writes the controls back into
    /// the data source and returns false when they are not valid, which keeps the editor open.
    /// </summary>
    public abstract class BaseDataSourceView : Gtk.Box
    {
        /// <summary>
        /// <paramref name="raw"/> is borrowed from the builder, and the wrapper gives up one reference as
        /// if owned, so one is taken first.
        /// </summary>
        protected BaseDataSourceView(IntPtr raw) : base(BuilderHelper.Hold(raw))
        {
        }

        public abstract bool Save();

        protected void Translate()
        {
            BuilderHelper.Translate(this);
        }

        protected void SetReadOnly()
        {
            BuilderHelper.SetReadOnly(this);
        }
    }
}
