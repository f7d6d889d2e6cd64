/*
 * Turns a byte range into Base64 once, then hands it out in slices of at most 76 characters, with
 * position tracking how far NextChunk has read. InsertLineBreaks joins the slices with a separator
 * and also ends the result with one.
 */
using System;
using System.Linq;

internal class Base64Chunker
{
    const int LineLength = 76;

    readonly string base64Text;
    int position;

    public Base64Chunker(byte[] data, int offset, int count)
    {
        base64Text = System.Convert.ToBase64String(data, offset, count);
    }

    public bool IsAtEnd()
    {
        return position >= base64Text.Length;
    }

    public string NextChunk()
    {
        int length = System.Math.Min(LineLength, base64Text.Length - position);
        string chunk = base64Text.Substring(position, length);
        position += length;
        return chunk;
    }

    public static string InsertLineBreaks(byte[] data, string separator)
    {
        var chunker = new Base64Chunker(data, 0, data.Length);
        var builder = new System.Text.StringBuilder();
        // The first chunk is taken before the loop, so empty data still produces a single
        // separator.
        builder.Append(chunker.NextChunk());
        while (!chunker.IsAtEnd())
        {
            builder.Append(separator);
            builder.Append(chunker.NextChunk());
        }
        builder.Append(separator);
        return builder.ToString();
    }

}
