// Written from its callers (MailPart's encoded words, MimeBodyPart.CreateDecodingStream): the base64 transfer-encoding
// stream of a MIME part. Writing encodes to the inner stream with encoded lines of at most lineLength characters
// (76 when not given, -1 for no line breaks); the last one or two bytes are padded when the stream is closed.
// The encoding step (__n5feceb66ffc86f38d952786c) collects the encoded text in foh() (fpm() bytes, fpo() length);
// foi decodes base64 in place and returns the decoded length.
using System;
using System.IO;

internal class Base64DecodeStream : Stream
{
    private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    private readonly Stream inner;
    private readonly int lineLength;
    private readonly EncodedText encoded = new EncodedText();
    private readonly byte[] carry = new byte[2];
    private int carryCount;
    private int column;

    internal Base64DecodeStream(int lineLength)
    {
        this.lineLength = lineLength;
    }

    internal Base64DecodeStream() : this(76)
    {
    }

    internal Base64DecodeStream(Stream stream) : this(76)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        this.inner = stream;
    }

    internal EncodedText foh()
    {
        return this.encoded;
    }

    /// <summary>
    /// Encodes count bytes completely, padding included, into foh().
    /// </summary>
    internal int __n5feceb66ffc86f38d952786c(byte[] buffer, int offset, int count)
    {
        this.Encode(buffer, offset, count);
        this.FinishEncoding();
        return count;
    }

    /// <summary>
    /// Decodes the base64 text in buffer in place (white space and other characters outside the alphabet are skipped,
    /// '=' ends the data) and returns the number of decoded bytes.
    /// </summary>
    internal int foi(byte[] buffer, int offset, int count)
    {
        int bits = 0;
        int bitCount = 0;
        int output = offset;
        for (int i = offset; i < offset + count; i++)
        {
            byte b = buffer[i];
            if (b == '=')
                break;
            int value = b < 128 ? Alphabet.IndexOf((char)b) : -1;
            if (value < 0)
                continue;
            bits = (bits << 6) | value;
            bitCount += 6;
            if (bitCount >= 8)
            {
                bitCount -= 8;
                buffer[output++] = (byte)(bits >> bitCount);
                bits &= (1 << bitCount) - 1;
            }
        }
        return output - offset;
    }

    private void Encode(byte[] buffer, int offset, int count)
    {
        int i = offset;
        int end = offset + count;
        while (i < end)
        {
            if (this.carryCount < 2 && end - i + this.carryCount < 3)
            {
                // Fewer than three bytes: kept for the next write or for the padding at the end.
                while (i < end)
                    this.carry[this.carryCount++] = buffer[i++];
                return;
            }
            int b0 = this.carryCount > 0 ? this.carry[0] : buffer[i++];
            int b1 = this.carryCount > 1 ? this.carry[1] : buffer[i++];
            int b2 = buffer[i++];
            this.carryCount = 0;
            this.Append(Alphabet[b0 >> 2], Alphabet[((b0 & 3) << 4) | (b1 >> 4)], Alphabet[((b1 & 15) << 2) | (b2 >> 6)], Alphabet[b2 & 63]);
        }
    }

    private void FinishEncoding()
    {
        if (this.carryCount == 1)
        {
            int b0 = this.carry[0];
            this.Append(Alphabet[b0 >> 2], Alphabet[(b0 & 3) << 4], '=', '=');
        }
        else if (this.carryCount == 2)
        {
            int b0 = this.carry[0];
            int b1 = this.carry[1];
            this.Append(Alphabet[b0 >> 2], Alphabet[((b0 & 3) << 4) | (b1 >> 4)], Alphabet[(b1 & 15) << 2], '=');
        }
        this.carryCount = 0;
    }

    private void Append(char c0, char c1, char c2, char c3)
    {
        if (this.lineLength > 0 && this.column + 4 > this.lineLength)
        {
            this.encoded.Append((byte)'\r');
            this.encoded.Append((byte)'\n');
            this.column = 0;
        }
        this.encoded.Append((byte)c0);
        this.encoded.Append((byte)c1);
        this.encoded.Append((byte)c2);
        this.encoded.Append((byte)c3);
        this.column += 4;
    }

    private void WriteEncoded()
    {
        if (this.encoded.fpo() > 0)
        {
            this.inner.Write(this.encoded.fpm(), 0, this.encoded.fpo());
            this.encoded.Clear();
        }
    }

    public override bool CanRead { get { return false; } }

    public override bool CanSeek { get { return false; } }

    public override bool CanWrite { get { return this.inner != null && this.inner.CanWrite; } }

    public override long Length { get { throw new NotSupportedException(); } }

    public override long Position
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (offset < 0 || offset > buffer.Length)
            throw new ArgumentOutOfRangeException("offset");
        if (count < 0 || offset + count > buffer.Length)
            throw new ArgumentOutOfRangeException("count");
        this.Encode(buffer, offset, count);
        this.WriteEncoded();
    }

    public override void Flush()
    {
        this.WriteEncoded();
        if (this.inner != null)
            this.inner.Flush();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.inner != null)
        {
            // The padding of the last group goes out before the part's content stream is closed (the writer puts
            // the line end before the next boundary).
            this.FinishEncoding();
            this.WriteEncoded();
            this.inner.Dispose();
        }
        base.Dispose(disposing);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The encoded text collected so far: fpm() the bytes (at least fpo() long), fpo() their number.
    /// </summary>
    internal sealed class EncodedText
    {
        private byte[] bytes = new byte[256];
        private int length;

        internal byte[] fpm()
        {
            return this.bytes;
        }

        internal int fpo()
        {
            return this.length;
        }

        internal void Append(byte value)
        {
            if (this.length == this.bytes.Length)
                Array.Resize(ref this.bytes, this.bytes.Length * 2);
            this.bytes[this.length++] = value;
        }

        internal void Clear()
        {
            this.length = 0;
        }
    }
}
