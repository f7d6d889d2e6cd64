/*
 * Reports whether lowercased text equals expected exactly, or equals expected's first prefixLength
 * characters when text is shorter. For example, "Ab" matches "abc" with a prefix length of 2.
 */
using System.Globalization;

internal static class TextHelpers {
    public static bool EqualsIgnoreCasePrefix (string text, string expected, int prefixLength) {
        string lowered = text.ToLower (CultureInfo.InvariantCulture);
        if (lowered.Length > expected.Length)
            return false;
        if (lowered.Length == expected.Length)
            return lowered == expected;
        return lowered == expected.Substring (0, prefixLength);
    }
}
