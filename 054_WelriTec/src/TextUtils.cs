/*
 * Compares strings ordinally, ignoring case; two nulls compare equal.
 */
using System;

static class TextUtils
{
    public static bool EqualsIgnoreCase(string first, string second)
    {

        return String.Equals(first, second, StringComparison.OrdinalIgnoreCase);
    }
}
