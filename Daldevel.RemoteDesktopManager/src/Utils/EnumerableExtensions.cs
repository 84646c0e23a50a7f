using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.Utils
{
    public static partial class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        /// <summary>
        /// The guid the text holds; <see cref="Guid.Empty"/> when it holds none.
        /// </summary>
        public static Guid ToGuid(this string text) => Guid.TryParse(text, out Guid guid) ? guid : Guid.Empty;
    }
}
