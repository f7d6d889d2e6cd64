/// <summary>
/// Reports whether the invariant-lowercased text equals keyword or, when shorter, keyword's first
/// prefixLength characters; keyword itself is compared unchanged.
/// </summary>
internal static class TextMatcher
{
    public static bool MatchesPrefixIgnoreCase(string text, string keyword, int prefixLength)
    {
        var lowered = text.ToLower(System.Globalization.CultureInfo.InvariantCulture);
        if (lowered.Length > keyword.Length)
        {
            return false;
        }
        if (lowered.Length == keyword.Length)
        {
            return lowered == keyword;
        }
        return lowered == keyword.Substring(0, prefixLength);
    }
}
