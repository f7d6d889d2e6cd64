/*
 * Lowercases value invariantly, then matches it against expected when the lengths are equal, or
 * against expected's first prefixLength characters when value is shorter; longer values fail.
 */
using System.Globalization;

internal static class StringMatcher
{
    public static bool MatchesLowerCase(string value, string expected, int prefixLength)
    {
        string lowered = value.ToLower(CultureInfo.InvariantCulture);
        if (lowered.Length > expected.Length)
        {
            return false;
        }

        if (lowered.Length == expected.Length)
        {
            return lowered == expected;
        }

        return lowered == expected.Substring(0, prefixLength);
    }
}
