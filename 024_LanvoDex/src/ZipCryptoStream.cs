/*
 * Wraps another stream as a one-way cipher layer whose mode is fixed at construction. In Decrypt
 * mode, reads pass base-stream bytes through aqvr. In Encrypt mode, writes pass caller bytes
 * through aqvs and forward the result, and the direction not chosen throws NotSupportedException.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Base.Zip;

class ZipCryptoStream : Stream
{
    private readonly ZipCipher _TransformBlock;
    private readonly CryptoMode _Mode;

    private readonly Stream _BaseStream;

    public ZipCryptoStream(Stream stream, ZipCipher transformBlock, CryptoMode mode)
    {
        _TransformBlock = transformBlock;
        _BaseStream = stream;
        _Mode = mode;
    }

    public override bool CanRead
    {
        get { return _Mode == CryptoMode.Decrypt; }
    }

    public override bool CanSeek
    {
        get { return false; }
    }

    public override bool CanWrite
    {
        get { return _Mode == CryptoMode.Encrypt; }
    }

    /// <summary>
    /// Length, Position, Seek and SetLength all throw, so callers must treat the stream as
    /// forward-only.
    /// </summary>
    public override long Length
    {
        get { throw new NotSupportedException(); }
    }

    public override long Position
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (_Mode == CryptoMode.Decrypt)
        {
            // Reads up to count bytes into a scratch array and copies back only as many as the
            // base stream returned, so asking for 512 when 100 remain yields 100.
            var buff = new byte[count];
            var noOfBytes = _BaseStream.Read(buff, 0, count);
            var blockBytes = _TransformBlock.aqvr(buff, noOfBytes);

            for (int i = 0; i < noOfBytes; i++)
                buffer[offset + i] = blockBytes[i];
            return noOfBytes;
        }
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (_Mode == CryptoMode.Decrypt)
        {
            throw new NotSupportedException();
        }

        if (count == 0) return;
        byte[] buff;

        // With a zero offset the caller's array goes straight through; otherwise count bytes are
        // first copied to a fresh array starting at index zero.
        if (offset == 0)
            buff = buffer;
        else
        {
            buff = new byte[count];
            for (int i = 0; i < count; i++)
                buff[i] = buffer[offset + i];
        }

        var blockBytes = _TransformBlock.aqvs(buff, count);
        // Writes the full length of what aqvs returns, not count.
        _BaseStream.Write(blockBytes, 0, blockBytes.Length);
    }

    /// <summary>
    /// Does nothing and does not flush the base stream.
    /// </summary>
    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

}
