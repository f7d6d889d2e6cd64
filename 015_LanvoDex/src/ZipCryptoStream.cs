/*
 * Wraps a stream and passes data through a ZipCipher in one direction, fixed at construction.
 * Decrypt mode allows only Read, which pulls bytes from the wrapped stream and transforms them.
 * Encrypt mode allows only Write, which transforms bytes before pushing them to the wrapped
 * stream. The stream can't seek or report its length or position.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipCryptoStream : Stream
{
    private readonly ZipCipher _roStrCrypt;
    private readonly CryptoMode _roMode;
    private readonly Stream _ro_stream_base;
    public ZipCryptoStream(Stream stream, ZipCipher cipher, CryptoMode mode)
    {
        _roStrCrypt = cipher;
        _ro_stream_base = stream;
        _roMode = mode;
    }

    public override bool CanRead
    {
        get { return _roMode == CryptoMode.Decrypt; }
    }

    public override bool CanSeek
    {
        get { return false; }
    }

    public override bool CanWrite
    {
        get { return _roMode == CryptoMode.Encrypt; }
    }

    public override long Length
    {
        get { throw new NotImplementedException(); }
    }

    public override long Position
    {
        get
        {
            throw new NotImplementedException();
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        var len = 0;
        byte[] decBytes = null;

        if (_roMode == CryptoMode.Decrypt)
        {
            // A temporary buffer of count bytes keeps the caller's buffer out of the cipher call.
            // Only the len bytes actually read are transformed and copied into buffer starting at
            // offset, so a read of 0 at the end of the stream returns 0.
            var tmpBuf = new byte[count];

            len = _ro_stream_base.Read(tmpBuf, 0, count);
            decBytes = _roStrCrypt.Encrypt(tmpBuf, len);
        }
        else
        {
            throw new NotImplementedException();
        }

        for (int i = 0; i < len; i++)
            buffer[offset + i] = decBytes[i];
        return len;
    }

    public override void Write(byte[] sourceBuff, int offset, int count)
    {
        byte[] newSourceBuff = null;
        byte[] encBuffer;

        if (_roMode == CryptoMode.Decrypt)
            throw new NotImplementedException();

        if (count == 0)
            return;

        // The cipher call takes no offset, so a segment starting past index 0 is first copied into
        // a new array. With offset 0 the caller's array is passed as is.
        if (offset != 0)
        {
            newSourceBuff = new byte[count];

            var index = 0;
            while (index < count)
            {
                newSourceBuff[index] = sourceBuff[offset + index];
                index++;
            }
        }
        else
            newSourceBuff = sourceBuff;

        encBuffer = _roStrCrypt.Decrypt(newSourceBuff, count);
        // write the encrypted buffer into the underlying stream
        _ro_stream_base.Write(encBuffer, 0, encBuffer.Length);
    }

    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotImplementedException();
    }

    public override void SetLength(long value)
    {
        throw new NotImplementedException();
    }
}
