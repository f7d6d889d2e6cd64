/*
 * Passes bytes through a CryptoTransform in one direction only. A Decrypt instance is read-only
 * and transforms bytes pulled from the base stream, while an Encrypt instance is write-only and
 * transforms bytes before writing them on. Length, position and seeking are unsupported.
 */
using LanvoDex.General.Paper.Base.Zip;
using System;
using System.IO;

internal class ZipCryptoStream : Stream
{
    private readonly CryptoTransform transform;
    private readonly CryptoMode mode;
    private readonly Stream baseStream;

    public ZipCryptoStream(Stream baseStream, CryptoTransform transform, CryptoMode mode)
    {
        this.transform = transform;
        this.baseStream = baseStream;
        this.mode = mode;
    }

    public override bool CanRead =>
        (this.mode == CryptoMode.Decrypt);

    public override bool CanSeek =>
        false;

    public override bool CanWrite =>
        (this.mode == CryptoMode.Encrypt);

    public override long Length =>
        throw new NotSupportedException();

    public override long Position
    {
        get =>
            throw new NotSupportedException();
        set =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// Issues a single Read on the base stream, so it may return fewer than count bytes. Only the
    /// num bytes actually read are transformed and copied, and a return of 0 means the base stream
    /// has ended.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        switch (this.mode)
        {
            case CryptoMode.Encrypt:
                throw new NotSupportedException();

            default:
            {
                byte[] input = new byte[count];
                int num = this.baseStream.Read(input, 0, count);
                byte[] output = this.transform.aqky(input, num);
                for (int i = 0; i < num; i++)
                {
                    buffer[offset + i] = output[i];
                }
                return num;
            }
        }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        byte[] input;
        if (this.mode == CryptoMode.Decrypt)
        {
            throw new NotSupportedException();
        }
        // A zero-length write returns before the transform is called.
        if (count == 0)
        {
            return;
        }
        // At offset 0 the caller's array is passed straight through with count, which avoids a
        // copy. Otherwise the slice is first copied into a new array of count bytes.
        if (offset == 0)
        {
            input = buffer;
        }
        else
        {
            input = new byte[count];
            for (int i = 0; i < count; i++)
            {
                input[i] = buffer[offset + i];
            }
        }
        byte[] output = this.transform.aqkx(input, count);
        // Writes the whole transform output, whose length may differ from count.
        this.baseStream.Write(output, 0, output.Length);
    }

    /// <summary>
    /// Does nothing, and does not flush the base stream.
    /// </summary>
    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin) =>
        throw new NotSupportedException();

    public override void SetLength(long value) =>
        throw new NotSupportedException();
}
