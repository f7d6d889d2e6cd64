/*
 * Static helpers that change a char's case under the invariant culture, independent of the current
 * thread culture, and test for the Unicode private-use category.
 */
using System;
using System.Globalization;

internal class InvariantCharHelper
{
    private InvariantCharHelper()
    {
    }

    public static char ToUpperInvariant(char value)
    {
        return char.ToUpper(value, CultureInfo.InvariantCulture);
    }

    public static char ToLowerInvariant(char value)
    {
        return char.ToLower(value, CultureInfo.InvariantCulture);
    }

    public static bool IsPrivateUse(char value)
    {
        return (char.GetUnicodeCategory(value) == UnicodeCategory.PrivateUse);
    }
}
