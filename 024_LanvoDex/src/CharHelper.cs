/*
 * Wraps invariant-culture case mapping and a private-use category test for single UTF-16 chars, so
 * results never depend on the current thread culture.
 */
using System;

internal class CharHelper
{
    private CharHelper()
        : base()
    {

    }

    public static char ToUpperInvariantChar(char ch)
    {
        return Char.ToUpper(ch, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static char ToLowerInvariantChar(char ch)
    {
        return Char.ToLower(ch, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool IsPrivateUseChar(char ch)
    {
        return Char.GetUnicodeCategory(ch).Equals(System.Globalization.UnicodeCategory.PrivateUse);
    }

}
