/*
 * Base64-encodes a byte range once in the constructor and hands the text back in pieces of at most
 * 76 characters, which EncodeWrapped joins with a separator into wrapped text.
 */
using System;
using System.Text;

internal class Base64LineReader
{
    private const int LineLength = 76;
    private readonly string text;
    private int position;

    public Base64LineReader(byte[] data, int offset, int length)
    {
        text = Convert.ToBase64String(data, offset, length);
    }

    public string NextLine()
    {
        // The last piece is shorter when the text length is not a multiple of 76, and past the end
        // the piece is empty.
        int length = Math.Min(LineLength, text.Length - position);
        string result = text.Substring(position, length);
        position += length;
        return result;
    }

    public bool IsAtEnd
    {
        get
        {
            return position >= text.Length;
        }
    }

    public static string EncodeWrapped(byte[] data, string separator)
    {
        Base64LineReader reader = new Base64LineReader(data, 0, data.Length);
        StringBuilder builder = new StringBuilder();
        // The separator goes only between pieces, so empty input yields an empty string. E.g. 100
        // bytes encode to 136 characters: 76, separator, 60.
        while (true)
        {
            builder.Append(reader.NextLine());
            if (reader.IsAtEnd)
            {
                break;
            }
            builder.Append(separator);
        }
        return builder.ToString();
    }
}
