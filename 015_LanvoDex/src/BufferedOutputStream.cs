/*
 * Sends written bytes through a StreamBufferInformation transform and writes the output to a
 * wrapped stream in chunks of up to bufferSize bytes. BufferEnabled, which the constructor fixes,
 * picks Deflate or Inflate for every call. Write feeds each caller buffer through the transform,
 * and FinishWrite drains what remains and then flushes. Close runs FinishWrite, then
 * ReleaseBuffers, then closes the wrapped stream. The read, seek and length members return
 * constants or do nothing.
 */
using System;
using System.IO;

using LanvoDex.Actions;

internal class BufferedOutputStream : Stream
{
    /// <summary>
    /// Shared transform state whose TotalIn and TotalOut counters back StreamLength and
    /// StreamPosition; ReleaseBuffers sets it to null, so no Write or FinishWrite may follow.
    /// </summary>
    protected internal StreamBufferInformation bufferState = new StreamBufferInformation();
    /// <summary>
    /// Each pass gives the transform this much output space, 4096 bytes.
    /// </summary>
    protected internal int bufferSize = 4*1024;
    /// <summary>
    /// Reused one-element array that lets WriteByteValue go through Write.
    /// </summary>
    protected internal byte[] singleByte = new byte[1];
    /// <summary>
    /// Passed to Deflate or Inflate as the argument on every Write pass; BufferPosition reads and
    /// sets it.
    /// </summary>
    protected internal int position;
    protected internal byte[] buffer;
    protected internal bool BufferEnabled;
    private Stream _stream;

    /// <summary>
    /// Only the constructors call this, so buffer exists before the first Write; a later change to
    /// bufferSize leaves the existing buffer unchanged.
    /// </summary>
    private void ClearBufferPointer()
    {
        this.position = 0;
        this.buffer = new byte[this.bufferSize];
    }

    public virtual int BufferPosition
    {
        get { return this.position; }
        set { this.position = value; }
    }

    public virtual long StreamLength
    {
        get { return this.bufferState.TotalIn; }
    }

    public virtual long StreamPosition
    {
        get { return this.bufferState.TotalOut; }
    }

    /// <summary>
    /// Uses InitToCanWrite and leaves BufferEnabled false, so writes go through Inflate.
    /// </summary>
    public BufferedOutputStream(Stream stream)
    {
        ClearBufferPointer();
        this._stream = stream;
        this.bufferState.InitToCanWrite();
        this.BufferEnabled = false;
    }

    /// <summary>
    /// Passes readCacheCapacity to InitToCanRead and sets BufferEnabled true, so writes go through
    /// Deflate.
    /// </summary>
    public BufferedOutputStream(Stream stream, int readCacheCapacity)
    {
        ClearBufferPointer();
        this._stream = stream;
        this.bufferState.InitToCanRead(readCacheCapacity);
        this.BufferEnabled = true;
    }

    public void WriteByteValue(int value)
    {
        // The cast keeps only the low 8 bits, so a value of 300 is written as 44.
        this.singleByte[0] = (byte)value;
        Write(this.singleByte, 0, 1);
    }

    public override void WriteByte(byte value)
    {
        WriteByteValue(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // Returning early skips the transform, so a zero-length write sends nothing to the wrapped
        // stream.
        if (count == 0)
            return;

        // The whole array is copied, not just count bytes, so InputOffset still points at the same
        // bytes in the copy, and later changes to the caller's array don't reach the transform.
        byte[] input = new byte[buffer.Length];
        Buffer.BlockCopy(buffer, 0, input, 0, buffer.Length);
        this.bufferState.NextInput = input;
        this.bufferState.InputOffset = offset;
        this.bufferState.InputCount = count;

        // The loop repeats while input remains or the last pass filled the whole buffer
        // (OutputCount 0), because a full buffer can mean more output is still pending.
        do
        {
            // Output space is reset on each pass, and the transform lowers OutputCount by the
            // number of bytes it produces.
            this.bufferState.NextOutput = this.buffer;
            this.bufferState.OutputOffset = 0;
            this.bufferState.OutputCount = this.bufferSize;

            int result = this.BufferEnabled
                ? this.bufferState.Deflate(this.position)
                : this.bufferState.Inflate(this.position);

            // Any result other than 0 or 1 stops the write with a ContentStreamException that
            // carries the transform's Message.
            if (result != 0 && result != 1)
            {
                string prefix = this.BufferEnabled ? PdfNamedAction.b("", 0) : PdfNamedAction.b("", 0);
                throw new ContentStreamException(prefix + PdfNamedAction.b("", 0) + this.bufferState.Message);
            }

            // The bytes produced equal bufferSize minus OutputCount; for example, 4096 - 1000
            // writes 3096 bytes, and the count may be zero.
            this._stream.Write(this.buffer, 0, this.bufferSize - this.bufferState.OutputCount);
        }
        while (this.bufferState.InputCount > 0 || this.bufferState.OutputCount == 0);
    }

    public virtual void FinishWrite()
    {
        do
        {
            this.bufferState.NextOutput = this.buffer;
            this.bufferState.OutputOffset = 0;
            this.bufferState.OutputCount = this.bufferSize;

            // Passes 4 as the argument instead of position while draining.
            int result = this.BufferEnabled
                ? this.bufferState.Deflate(4)
                : this.bufferState.Inflate(4);

            if (result != 1 && result != 0)
            {
                string prefix = this.BufferEnabled ? PdfNamedAction.b("", 4) : PdfNamedAction.b("", 4);
                throw new ContentStreamException(prefix + PdfNamedAction.b("", 4) + this.bufferState.Message);
            }

            // Unlike Write, this skips the call to the wrapped stream when a pass produced
            // nothing.
            if (this.bufferSize - this.bufferState.OutputCount > 0)
            {
                this._stream.Write(this.buffer, 0, this.bufferSize - this.bufferState.OutputCount);
            }
        }
        while (this.bufferState.InputCount > 0 || this.bufferState.OutputCount == 0);

        // Errors from Flush are swallowed, so FinishWrite returns once draining succeeds.
        try
        {
            Flush();
        }
        catch
        {
        }
    }

    public virtual void ReleaseBuffers()
    {
        if (this.BufferEnabled)
            this.bufferState.EndDeflate();
        else
            this.bufferState.EndInflate();
        this.bufferState.Free();
        this.bufferState = null;
    }

    public override void Close()
    {
        try
        {
            // Errors from FinishWrite are swallowed, and the finally block still releases the
            // transform and closes the wrapped stream.
            try
            {
                FinishWrite();
            }
            catch
            {
            }
        }
        finally
        {
            ReleaseBuffers();
            this._stream.Close();
            // With _stream cleared, nothing can reach the wrapped stream after Close.
            this._stream = null;
        }
    }

    public override void Flush()
    {
        this._stream.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {

        return 0;

    }

    public override void SetLength(long value)
    {

        return;

    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return 0L;
    }

    public override bool CanRead
    {
        get { return false; }
    }

    public override bool CanSeek
    {
        get { return false; }
    }

    public override bool CanWrite
    {
        get { return false; }
    }

    public override long Length
    {
        get { return 0L; }
    }


    public override long Position
    {
        get
        {
            return 0L;
        }
        set
        {
            return;
        }
    }


}
