// Stands in for Syncfusion.Data.Extensions' enumerable helpers that ColorModel3dTypeSelectorPopupPage
// calls: ToList<T> on an untyped list (a selection) and ForEach.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Data.Extensions
{
    /// <summary>
    /// Helpers on enumerables.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>The items, each cast to T.</summary>
        public static List<T> ToList<T>(this IEnumerable source)
        {
            return source.Cast<T>().ToList();
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }
}
