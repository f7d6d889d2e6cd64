/*
 * Compares two strings for equality by ordinal value, ignoring case.
 */
using System;

internal static class TextComparer
{
    public static bool EqualsIgnoreCase(string first, string second)
    {
      return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
    }
}
