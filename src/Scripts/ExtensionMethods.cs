/*
 * String helpers: Clear empties a StringBuilder in place and Truncate shortens a string to a
 * maximum length.
 */
using System.Text;
using UnityEngine;

public static class ExtensionMethods
{
    public static void Clear(this StringBuilder sb)
    {
        if (sb == null)
        {
            sb = new StringBuilder();
        }
        else
        {
            sb.Remove(0, sb.Length);
            sb.Length = 0;
        }
    }

    public static string Truncate(this string value, int maxLen)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // A negative maxLen makes Substring throw for any non-empty string.
        return value.Length > maxLen ? value.Substring(0, maxLen) : value;
    }
}
