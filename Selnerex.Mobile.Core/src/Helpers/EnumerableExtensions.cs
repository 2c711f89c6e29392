using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Helpers
{
    /// <summary>
    /// LINQ additions missing from netstandard2.0.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The first item of each key, in order.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (seen.Add(keySelector(item)))
                    yield return item;
            }
        }
    }
}
