// Members of CharClassifier (RenvoNex.2.cs) that CharSpan calls, as its left-out twin CharClassifier.cs has them: the
// whitespace test by character (flag 4: TAB, LF, VT, FF, CR, space) and ASCII lower-casing.
internal static partial class CharClassifier
{
    public static bool IsFlagValue4Char(char ch)
    {
        return HasWhitespaceFlag(GetCharFlags(ch));
    }

    public static char ToLowerAscii(char ch)
    {
        // Only 'A' to 'Z' change.
        if (!IsAsciiUpper(ch))
        {
            return ch;
        }
        return (char)(ch + (char)0x0020);
    }
}
