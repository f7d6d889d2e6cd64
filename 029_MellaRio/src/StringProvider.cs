// Written from its caller: TextLayout.Render measures the text of one character, given by its
// code point (0x25B2), to get the line height of its font.
internal static class StringProvider
{
    internal static string getCodeString(int code)
    {
        return char.ConvertFromUtf32(code);
    }
}
