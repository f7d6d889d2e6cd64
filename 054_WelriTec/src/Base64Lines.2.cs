/*
 * Encodes a byte range to Base64 once, then hands the text out in 76-character slices.
 * WrapWithSeparator calls NextLine until IsAtEnd and appends the separator after every slice, so
 * 100 bytes (136 characters) give a 76-character line and then a 60-character line.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class Base64Lines
{
    private const int LineLength = 76;

    private readonly string encoded;

    private int position;

    public Base64Lines(byte[] data, int offset, int length)
    {
        encoded = Convert.ToBase64String(data, offset, length);
    }

    [SpecialName]
    public bool IsAtEnd()
    {
        return position >= encoded.Length;
    }

    public string NextLine()
    {
        int length = Math.Min(76, encoded.Length - position);
        string result = encoded.Substring(position, length);
        position += length;
        return result;
    }

    public static string WrapWithSeparator(byte[] data, string separator)
    {
        Base64Lines lines = new Base64Lines(data, 0, data.Length);
        StringBuilder stringBuilder = new StringBuilder();
        // The do-while runs once even for empty data, so the result is then just the separator.
        do
        {
            stringBuilder.Append(lines.NextLine());
            stringBuilder.Append(separator);
        }
        while (!lines.IsAtEnd());
        return stringBuilder.ToString();
    }
}
