/*
 * Keeps a header text and its byte form in step. Setting the bytes decodes them to text; setting
 * the text, or assigning a different encoding, re-encodes the text through MailPart's header
 * encoding. When no encoding is assigned, MimeReader's default encoding is used for decoding.
 * ToString chooses between the stored text and a fresh decode, and Clone gives the copy its own
 * byte array.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class EncodedText
{
    private byte[] rawBytes;
    private string text;
    private Encoding encoding;

    public EncodedText()
    {
    }

    internal EncodedText(string value)
    {
        this.SetRawBytes(MimeReader.GetDefaultEncoding().GetBytes(value));
    }

    internal EncodedText(byte[] bytes, Encoding textEncoding)
    {
        // The encoding must be assigned before SetRawBytes, because SetRawBytes reads it to decode
        // the bytes.
        this.encoding = textEncoding;
        this.SetRawBytes(bytes);
    }

    [SpecialName]
    public byte[] GetRawBytes()
    {
        return this.rawBytes;
    }

    [SpecialName]
    public void SetRawBytes(byte[] bytes)
    {
        this.rawBytes = bytes;
        // Null or empty bytes give an empty text rather than a null one.
        if ((bytes == null) || (bytes.Length == 0))
        {
            this.text = string.Empty;
        }
        else
        {
            this.text = MailPart.DecodeBytesToText(bytes, (this.encoding == null) ? MimeReader.GetDefaultEncoding() : this.encoding);
        }
    }

    [SpecialName]
    public string GetText()
    {
        return this.text;
    }

    [SpecialName]
    public void SetText(string value)
    {
        this.text = value;
        if (string.IsNullOrEmpty(value))
        {
            this.rawBytes = null;
        }
        else
        {
            // The assigned encoding, which may be null, only steers EncodeHeaderText; the
            // resulting header string is always turned into bytes with the default encoding.
            this.rawBytes = MimeReader.GetDefaultEncoding().GetBytes(MailPart.EncodeHeaderText(value, this.GetEncoding(), MailPart.IsUnicodeEncoding(this.GetEncoding())));
        }
    }

    [SpecialName]
    public Encoding GetEncoding()
    {
        return this.encoding;
    }

    [SpecialName]
    public void SetEncoding(Encoding value)
    {
        // Only a different encoding object triggers re-encoding. If the text is null or empty, the
        // stored bytes are left as they were.
        if (this.encoding != value)
        {
            this.encoding = value;
            if (!string.IsNullOrEmpty(this.text))
            {
                this.rawBytes = MimeReader.GetDefaultEncoding().GetBytes(MailPart.EncodeHeaderText(this.text, this.GetEncoding(), MailPart.IsUnicodeEncoding(this.GetEncoding())));
            }
        }
    }

    public override string ToString()
    {
        // Without raw bytes the text (or an empty string) comes back. Otherwise the text comes back
        // only when decoding the raw bytes with the assigned encoding gives the same string;
        // otherwise the bytes are decoded with the default encoding.
        if (this.rawBytes == null)
        {
            return this.text ?? string.Empty;
        }
        if ((this.encoding != null) && this.encoding.GetString(this.rawBytes).Equals(this.text))
        {
            return this.text;
        }
        return MimeReader.GetDefaultEncoding().GetString(this.rawBytes);
    }

    internal EncodedText Clone()
    {
        EncodedText copy = new EncodedText();
        copy.text = this.text;
        copy.encoding = this.encoding;
        if (this.rawBytes == null)
        {
            return copy;
        }
        copy.rawBytes = new byte[this.rawBytes.Length];
        Buffer.BlockCopy(this.rawBytes, 0, copy.rawBytes, 0, copy.rawBytes.Length);
        return copy;
    }
}
