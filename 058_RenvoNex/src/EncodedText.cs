/*
 * Holds text alongside its byte form and an optional encoding, and keeps the two in step. Setting
 * Bytes re-derives Text through MimeEntity3.fbh. Setting Text or Encoding re-derives Bytes, which
 * are always encoded with MimeParser.DefaultEncoding and not with Encoding.
 */
using System;
using System.Text;

class EncodedText
{
    private byte[] bytes;
    private string text;
    private Encoding encoding;

    public EncodedText()
    {
    }

    internal EncodedText(string text)
    {
        Bytes = MimeParser.DefaultEncoding().GetBytes(text);
    }

    internal EncodedText(byte[] bytes, Encoding encoding)
    {
        // The encoding must be assigned before Bytes, because the Bytes setter decodes with it and
        // uses the default encoding when it is null.
        this.encoding = encoding;
        Bytes = bytes;
    }

    public byte[] Bytes
    {
        get { return bytes; }
        set
        {
            bytes = value;
            if (value == null || value.Length == 0)
            {
                text = string.Empty;
                return;
            }
            Encoding current = encoding;
            if (current == null)
                current = MimeParser.DefaultEncoding();
            text = MimeEntity3.fbh(value, current);
        }
    }

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            if (string.IsNullOrEmpty(value))
                bytes = null;
            else
                bytes = MimeParser.DefaultEncoding().GetBytes(MimeEntity3.fbh(value, Encoding, MimeEntity3.fbh(Encoding)));
        }
    }

    public Encoding Encoding
    {
        get { return encoding; }
        set
        {
            // This compares references, so assigning the same instance changes nothing. A new
            // encoding rebuilds only Bytes, and Text keeps its value.
            if ((object)encoding == (object)value)
                return;
            encoding = value;
            if (!string.IsNullOrEmpty(text))
                bytes = MimeParser.DefaultEncoding().GetBytes(MimeEntity3.fbh(text, Encoding, MimeEntity3.fbh(Encoding)));
        }
    }

    public override string ToString()
    {
        if (bytes == null)
            return string.Empty;
        // Text is returned only when decoding the bytes with Encoding reproduces it exactly.
        // Otherwise the bytes are decoded with the default encoding.
        if (encoding != null && encoding.GetString(bytes).Equals(text))
            return text;
        return MimeParser.DefaultEncoding().GetString(bytes);
    }

    internal EncodedText Clone()
    {
        EncodedText copy = new EncodedText();
        copy.text = text;
        copy.encoding = encoding;
        if (bytes == null)
            return copy;
        // The array is copied, so changes to one instance's bytes do not reach the clone. Text and
        // encoding references are shared.
        copy.bytes = new byte[bytes.Length];
        Buffer.BlockCopy(bytes, 0, copy.bytes, 0, copy.bytes.Length);
        return copy;
    }
}
