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

    // BufferState's plain-text run tests (assumed: no copy names the masks; its twin TokenReader calls them
    // IsLetter/StartsWord, declared nowhere). ltl: a character that stays inside a text run - any printable class (not
    // control 2, whitespace 4, no-break space 2048, nor the buffer-end sentinel), the existing printable mask. ltx: the
    // test before the whitespace branch whose run loop goes on while the no-break-space flag holds: that same flag.
    public static bool ltl(WindowStyle flags)
    {
        return HasPrintableFlags(flags);
    }

    public static bool ltx(WindowStyle flags)
    {
        return HasNoBreakSpaceFlag(flags);
    }
}
