/*
 * Static char helpers that change case by invariant culture rules and test for the Unicode
 * private-use category.
 */
using System;
using System.Globalization;


internal class CharCaseHelper
{
    private CharCaseHelper()
    {
    }

    public static char ToUpperInvariant(char character)
    {
        // Invariant culture gives the same result whatever the current thread culture is.
        return Char.ToUpper(character, CultureInfo.InvariantCulture);
    }

    public static char ToLowerInvariant(char character)
    {
        return Char.ToLower(character, CultureInfo.InvariantCulture);
    }

    public static bool IsPrivateUse(char character)
    {
        return Char.GetUnicodeCategory(character) == UnicodeCategory.PrivateUse;
    }
}
