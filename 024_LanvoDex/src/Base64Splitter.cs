/*
 * Encodes a byte range to Base64 once, at construction, and then hands the text out in chunks of
 * at most 76 characters. A read position advances with each chunk until it reaches the end of the
 * text. WrapBase64 joins the chunks and puts the given newline after each one.
 */
using System;
using System.Text;

class Base64Splitter
{
    private const int LineWidth = 76;
    private readonly string _buffer;
    private int _index;

    public Base64Splitter(byte[] buffer, int offset, int length)
    {
        _buffer = Convert.ToBase64String(buffer, offset, length);
    }

    public bool AtEnd()
    {
        return _index >= _buffer.Length;
    }

    public string NextLine()
    {
        // The last chunk may be shorter. For example, 100 Base64 characters come out as 76 and
        // then 24.
        int length = Math.Min(LineWidth, _buffer.Length - _index);
        string s = _buffer.Substring(_index, length);
        _index += length;
        return s;
    }

    public static string WrapBase64(byte[] buffer, string newline)
    {
        Base64Splitter encoder = new Base64Splitter(buffer, 0, buffer.Length);

        StringBuilder builder = new StringBuilder();
        // The do-while always emits at least one line, so an empty array yields only the newline.
        do
        {
            builder.Append(encoder.NextLine());
            builder.Append(newline);
        }
        while (!encoder.AtEnd());
        return builder.ToString();
    }
}
