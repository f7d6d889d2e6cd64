// Written from its callers (CharStreamWriter and EncodingStreamWriter.2 WriteEscapedChars, HtmlEscapingWriter.2):
// the escaper a text writer passes characters through. It gives the table of characters to check with
// its mask (null when none), says whether characters from 127 up are checked at all and whether one of
// them is escaped, and writes a character's escape into the buffer, false when it does not fit.
// ElementWriter implements it (under the name EscapeOptions, RenamedTypes.Outlook.cs).
internal interface ICharEscaper
{
    byte[] GetCharTable(out byte mask);

    bool EscapesNonAscii();

    bool ShouldEscape(char ch);

    bool TryEscape(char ch, char[] buffer, ref int index, int limit);
}
