/*
 * Lets a KeyValuePair be split with tuple syntax, as in foreach (var (key, value) in dictionary).
 */
using System.Collections.Generic;
namespace System.Collections.Generic
{
    internal static class DeconstructionExtensions
    {
        public static void Deconstruct<TKey, TValue>(
            this KeyValuePair<TKey, TValue> pair,
            out TKey key,
            out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
