/*
 * Base for text filters over connections. A subclass chooses the field to search through GetText,
 * and IsMatch runs a culture-aware, case-insensitive substring test of Text against it.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Matches entries whose text (<see cref="GetText"/>) contains <see cref="Text"/>, ignoring case.
    /// </summary>
    public abstract partial class SearchTextDescriptor
    {
        public SearchItemType SearchItemType { get; set; }

        public string Text { get; set; } = string.Empty;

        public bool IsMatch(Connection connection)
        {
            string text = this.GetText(connection);
            // A null field never matches. A null or empty Text matches every non-null field, since
            // IndexOf of an empty string returns 0.
            return text != null && text.IndexOf(this.Text ?? string.Empty, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        protected abstract string GetText(Connection connection);
    }
}
