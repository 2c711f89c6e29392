/*
 * Adds a dictionary entry only when its key is absent, and reports success instead of throwing on
 * a duplicate key.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Helpers
{
    public static class TryAddExtension
    {
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary is null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }

            // An existing key returns false and keeps its stored value unchanged.
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
                return true;
            }
            return false;
        }
    }
}
