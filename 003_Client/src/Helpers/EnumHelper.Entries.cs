using System;
using Gtk;

namespace Client.Helpers
{
    public static partial class EnumHelper
    {
        /// <summary>
        /// PopulateLocalized called on the combo, with no value excluded.
        /// </summary>
        public static void PopulateLocalized<T>(this ComboBox combo, Func<T, bool> isSelected) where T : struct, Enum
        {
            PopulateLocalized(combo, isSelected, null);
        }
    }
}
