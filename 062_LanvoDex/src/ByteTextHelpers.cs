/*
 * Static helpers that move between bytes and text and search byte arrays. BytesToString and
 * StringToBytes map each byte to the char with the same code and back. NormalizeAsciiText decodes
 * the bytes as ASCII and then applies three replacements in turn, each on the previous result.
 * BytesEqual and ContainsSequence both test positions through MatchesAt.
 */
using System.Text;
using System.Text.RegularExpressions;

internal class ByteTextHelpers
{
    public static string NormalizeAsciiText(byte[] bytes)
    {
        string script = Encoding.ASCII.GetString(bytes);
        script = script.Replace("\u00a1", "/!");
        script = Regex.Replace(script, "'\u00b2", "/n/r/n");
        script = Regex.Replace(script, "'\u00b3", "/n");
        return script;
    }

    public static string BytesToString(byte[] bytes)
    {
        char[] chars = new char[bytes.Length];
        for (int i = 0; i < bytes.Length; i++)
        {
            chars[i] = (char)bytes[i];
        }
        return new string(chars);
    }

    public static byte[] StringToBytes(string text)
    {
        byte[] bytes = new byte[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            // The cast keeps only the low 8 bits, so a char of 0x141 becomes 0x41, while text made
            // by BytesToString round-trips exactly.
            bytes[i] = (byte)text[i];
        }
        return bytes;
    }

    public static bool BytesEqual(byte[] source, byte[] pattern)
    {
        if (source.Length != pattern.Length)
        {
            return false;
        }
        for (int i = 0; i < source.Length; i++)
        {
            // The lengths are equal here, so only i = 0 can pass MatchesAt's bounds check, and
            // that makes this an element-by-element comparison; two empty arrays give false
            // because the loop never runs.
            if (MatchesAt(source, i, pattern))
            {
                return true;
            }
        }

        return false;
    }

    public static bool ContainsSequence(byte[] source, byte[] pattern)
    {
        // An empty pattern matches at index 0 of any non-empty source, while an empty source
        // always gives false.
        for (int i = 0; i < source.Length; i++)
        {
            if (MatchesAt(source, i, pattern))
            {
                return true;
            }
        }
        return false;
    }

    public static bool MatchesAt(byte[] source, int matchIndex, byte[] match)
    {
        // Rejects a match that would run past the end: index 2 with a 3-byte match in a 4-byte
        // source fails because 5 > 4.
        if (matchIndex + match.Length > source.Length)
        {
            return false;
        }
        for (int i = matchIndex; i < matchIndex + match.Length; i++)
        {
            if (source[i] != match[i - matchIndex])
            {
                return false;
            }
        }
        return true;
    }
}
