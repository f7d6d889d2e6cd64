/*
 * Turns a byte range into Base64 once, then hands the text out in pieces of at most 76 characters
 * from a cursor that moves forward on each read. WrapBase64 puts the separator after every piece;
 * empty data gives just one separator, and 100 bytes (136 characters) give pieces of 76 and 60
 * characters.
 */
using System;
using System.Text;

internal class Base64Lines
{
    private const int LineLength = 76;

    private readonly string encoded;

    private int position;

    public Base64Lines(byte[] data, int offset, int length)
    {
        this.encoded = Convert.ToBase64String(data, offset, length);
    }

    public bool IsAtEnd()
    {
        return this.position >= this.encoded.Length;
    }

    public string ReadNextLine()
    {
        int length = Math.Min(76, this.encoded.Length - this.position);
        string text = this.encoded.Substring(this.position, length);
        this.position += length;
        return text;
    }

    public static string WrapBase64(byte[] data, string separator)
    {
        Base64Lines lines = new Base64Lines(data, 0, data.Length);
        StringBuilder stringBuilder = new StringBuilder();
        do
        {
            stringBuilder.Append(lines.ReadNextLine());
            stringBuilder.Append(separator);
        }
        while (!lines.IsAtEnd());
        return stringBuilder.ToString();
    }
}
