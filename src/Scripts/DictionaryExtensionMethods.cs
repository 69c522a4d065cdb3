/*
 * Removes every dictionary entry whose key and value match a predicate.
 */
using System.Collections.Generic;
using System.Linq;

public static class DictionaryExtensionMethods
{
    public static void RemoveAll<K, V>(this IDictionary<K, V> dict, System.Func<K, V, bool> match)
    {
        // Keys are copied first so removal doesn't break enumeration.
        foreach (var key in dict.Keys.ToArray().Where(key => match(key, dict[key])))
            dict.Remove(key);
    }
}
