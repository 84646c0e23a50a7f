using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Helpers
{
    public static partial class EnumHelper
    {
        /// <summary>
        /// Fills the combo's list store with the values of <typeparamref name="T"/> but the excluded ones
        /// (text in column 0, value in column 1) and selects the first value <paramref name="isSelected"/> accepts.
        /// </summary>
        public static void PopulateLocalized<T>(this ComboBox combo, Func<T, bool> isSelected, params T[] excluded) where T : struct, Enum
        {
            var store = (ListStore)combo.Model;
            store.Clear();

            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (excluded != null && excluded.Contains(value))
                    continue;

                var text = LocalizationManager.Source.GetTranslationWithNull(typeof(T).Name + "." + value, LocalizationManager.UICulture) ?? value.ToString();
                var iter = store.AppendValues(text, value);

                if (combo.Active < 0 && isSelected(value))
                    combo.SetActiveIter(iter);
            }
        }
    }
}
