// Written from its callers (MailPart's encoded words, MimeBodyPart.CreateDecodingStream): the quoted-printable
// transfer-encoding stream of a MIME part. Writing encodes to the inner stream: bytes 33..126 other than '=' as they
// are, space and tab as they are unless they end the data or a line, everything else as =XX; encoded lines are kept
// to lineLength characters (76 when not given, -1 for none) with "=" CRLF soft breaks; CR and LF are encoded too when
// encodeCRLF is set, else a CRLF pair passes as a line end. The encoding step nrx collects the text in nrw()
// (nsg() bytes, nsi() length); nrv decodes quoted-printable in place and returns the decoded length.
using System;
using System.IO;

internal class LineLengthStream : Stream
{
    private const string HexDigits = "0123456789ABCDEF";
    private readonly Stream inner;
    private readonly int lineLength;
    private readonly bool encodeCRLF;
    private readonly EncodedText encoded = new EncodedText();
    private int column;

    internal LineLengthStream(int lineLength)
    {
        this.lineLength = lineLength;
    }

    internal LineLengthStream() : this(76)
    {
    }

    internal LineLengthStream(Stream stream, bool encodeCRLF) : this(76)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        this.inner = stream;
        this.encodeCRLF = encodeCRLF;
    }

    internal EncodedText nrw()
    {
        return this.encoded;
    }

    internal int nrx(byte[] buffer, int offset, int count)
    {
        int end = offset + count;
        for (int i = offset; i < end; i++)
        {
            byte b = buffer[i];
            if (!this.encodeCRLF && b == '\r' && i + 1 < end && buffer[i + 1] == '\n')
            {
                this.encoded.Append((byte)'\r');
                this.encoded.Append((byte)'\n');
                this.column = 0;
                i++;
                continue;
            }
            bool literal = b >= 33 && b <= 126 && b != '=';
            if (b == ' ' || b == '\t')
            {
                // White space at the end of the data or of a line would be lost in transport.
                literal = i + 1 < end && buffer[i + 1] != '\r' && buffer[i + 1] != '\n';
            }
            int size = literal ? 1 : 3;
            if (this.lineLength > 0 && this.column + size > this.lineLength - 1)
            {
                this.encoded.Append((byte)'=');
                this.encoded.Append((byte)'\r');
                this.encoded.Append((byte)'\n');
                this.column = 0;
            }
            if (literal)
            {
                this.encoded.Append(b);
            }
            else
            {
                this.encoded.Append((byte)'=');
                this.encoded.Append((byte)HexDigits[b >> 4]);
                this.encoded.Append((byte)HexDigits[b & 15]);
            }
            this.column += size;
        }
        return count;
    }

    /// <summary>
    /// Decodes in place: =XX becomes the byte, "=" before a line end (soft break) is dropped with the line end, other
    /// bytes stay. Returns the number of decoded bytes.
    /// </summary>
    internal int nrv(byte[] buffer, int offset, int count)
    {
        int end = offset + count;
        int output = offset;
        for (int i = offset; i < end; i++)
        {
            byte b = buffer[i];
            if (b == '=')
            {
                if (i + 1 < end && buffer[i + 1] == '\n')
                {
                    i += 1;
                    continue;
                }
                if (i + 2 < end && buffer[i + 1] == '\r' && buffer[i + 2] == '\n')
                {
                    i += 2;
                    continue;
                }
                if (i + 2 < end)
                {
                    int high = HexValue(buffer[i + 1]);
                    int low = HexValue(buffer[i + 2]);
                    if (high >= 0 && low >= 0)
                    {
                        buffer[output++] = (byte)((high << 4) | low);
                        i += 2;
                        continue;
                    }
                }
            }
            buffer[output++] = b;
        }
        return output - offset;
    }

    private static int HexValue(byte b)
    {
        if (b >= '0' && b <= '9')
            return b - '0';
        if (b >= 'A' && b <= 'F')
            return b - 'A' + 10;
        if (b >= 'a' && b <= 'f')
            return b - 'a' + 10;
        return -1;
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
        this.nrx(buffer, offset, count);
        if (this.encoded.nsi() > 0)
        {
            this.inner.Write(this.encoded.nsg(), 0, this.encoded.nsi());
            this.encoded.Clear();
        }
    }

    public override void Flush()
    {
        if (this.inner != null)
            this.inner.Flush();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.inner != null)
            this.inner.Dispose();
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
    /// The encoded text collected so far: nsg() the bytes (at least nsi() long), nsi() their number.
    /// </summary>
    internal sealed class EncodedText
    {
        private byte[] bytes = new byte[256];
        private int length;

        internal byte[] nsg()
        {
            return this.bytes;
        }

        internal int nsi()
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
