/// <summary>
/// Static helpers that treat each byte as one character. DecodeAscii decodes through the ASCII
/// encoding, so bytes above 127 become '?', and then turns form feed (12) and carriage return (13)
/// into newline, so a CR LF pair becomes two newlines. BytesToString and StringToBytes map byte to
/// char one to one, and the reverse cast keeps only the low 8 bits of each char. BytesEqual and
/// ContainsSequence both rest on MatchesAt, which returns false whenever the pattern would run past
/// the end of the source and otherwise compares byte by byte from the offset. With equal lengths,
/// that means only offset 0 can match in BytesEqual.
/// </summary>
internal class ByteArrayHelper
{
    #region Static functions

    public static string DecodeAscii(byte[] data)
    {
        string text;

        text = System.Text.Encoding.ASCII.GetString(data);
        text = text.Replace(((char)10).ToString(), "\n");
        text = System.Text.RegularExpressions.Regex.Replace(text, ((char)12).ToString(), "\n");
        text = System.Text.RegularExpressions.Regex.Replace(text, ((char)13).ToString(), "\n");

        return text;
    }

    public static string BytesToString(byte[] data)
    {
        var chars = new char[data.Length];

        for (var index = 0; index < data.Length; index++)
            chars[index] = (char)data[index];

        return new string(chars);
    }

    public static byte[] StringToBytes(string text)
    {
        var bytes = new byte[text.Length];

        for (var index = 0; index < text.Length; index++)
            bytes[index] = (byte)text[index];

        return bytes;
    }

    public static bool BytesEqual(byte[] first, byte[] second)
    {
        if (first.Length != second.Length)
            return false;

        for (var index = 0; index < first.Length; index++)
            if (MatchesAt(first, index, second))
                return true;

        return false;
    }

    public static bool ContainsSequence(byte[] source, byte[] pattern)
    {
        for (int index = 0; index < source.Length; index++)
            if (MatchesAt(source, index, pattern))
                return true;

        return false;
    }

    public static bool MatchesAt(byte[] source, int offset, byte[] pattern)
    {
        if (offset + pattern.Length > source.Length)
            return false;

        for (int index = offset; index < offset + pattern.Length; index++)
        {
            if (source[index] != pattern[index - offset])
                return false;
        }

        return true;
    }
    #endregion
}
