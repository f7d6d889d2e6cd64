/*
 * Holds one compression session that runs either as a compressor (nativeState) or as a
 * decompressor (inflateState). Each initializer throws if the other kind of state already exists.
 * The caller sets the input and output buffers, their next indexes and available counts, then
 * calls FlushNative or FlushStream. The cores then pull input through ReadOutput and push results
 * through CopyPendingOutput, which advance those indexes and the running totals. EndNative and
 * EndStream clear their state, so the object can be initialized again.
 */
using System;
using LanvoDex.General.Paper.Base.Zip;

internal sealed class Deflater
{
    public byte[] inputBuffer;
    public int inputNext;
    public int inputAvail;
    public long totalIn;
    public byte[] outputBuffer;
    public int outputNext;
    public int outputAvail;
    public long totalOut;
    public string message;
    internal DeflateCore nativeState;
    internal InflateCore inflateState;
    /// <summary>
    /// Updated by ReadOutput with Adler-32 over the consumed input, but only when the deflate state
    /// wants an RFC 1950 header. The Checksum property exposes it.
    /// </summary>
    internal long runningChecksum;
    public CompressionStrategy Strategy;

    public long Checksum
    {
        get { return this.runningChecksum; }
    }

    public CompressionLevel Level = CompressionLevel.Default;
    /// <summary>
    /// This is the default window size. SetWindowBits, InitializeStream and the SetLevel*Window
    /// methods overwrite it before initializing.
    /// </summary>
    public int WindowBits = 15;

    public Deflater()
    {
    }

    /// <summary>
    /// Compress sets up deflating with the current Level and WindowBits. Decompress calls
    /// Deflate(), which builds an InflateCore that expects a zlib header. Any nonzero return code
    /// becomes a ZlibException.
    /// </summary>
    public Deflater(CompressionMode mode)
    {
        if (mode == CompressionMode.Compress)
        {
            int err = InitializeDefault();
            if (err != 0)
                throw new ZlibException("Cannot initialize for deflate.");
        }
        else if (mode == CompressionMode.Decompress)
        {
            int err = Deflate();
            if (err != 0)
                throw new ZlibException("Cannot initialize for inflate.");
        }
        else
        {
            throw new ZlibException("Invalid ZlibStream mode.");
        }
    }

    public int Deflate()
    {
        return SetWindowBits(this.WindowBits);
    }

    /// <summary>
    /// Uses the current WindowBits and lets the caller decide whether a zlib header is expected.
    /// </summary>
    public int DeflateNoWrap(bool expectRfc1950Header)
    {
        return InitializeStream(this.WindowBits, expectRfc1950Header);
    }

    public int SetWindowBits(int windowBits)
    {
        this.WindowBits = windowBits;
        return InitializeStream(windowBits, true);
    }

    public int InitializeStream(int windowBits, bool expectRfc1950Header)
    {
        // WindowBits is stored before the check below, so it changes even when the call then
        // throws.
        this.WindowBits = windowBits;
        if (this.nativeState != null)
            throw new ZlibException("You may not call InitializeInflate() after calling InitializeDeflate().");
        // A new InflateCore replaces any earlier inflate state, so calling this again restarts
        // decompression.
        this.inflateState = new InflateCore(expectRfc1950Header);
        return this.inflateState.Initialize(this, windowBits);
    }

    public int FlushStream(FlushType flush)
    {
        if (this.inflateState == null)
            throw new ZlibException("No Inflate State!");
        return inflateState.Inflate(flush);
    }

    public int EndStream()
    {
        if (this.inflateState == null)
            throw new ZlibException("No Inflate State!");
        int ret = inflateState.End();
        // Clearing the state makes FlushStream and ReadChecksum throw until the stream is
        // initialized again, and lets deflate be initialized instead.
        this.inflateState = null;
        return ret;
    }

    public int ReadChecksum()
    {
        if (this.inflateState == null)
            throw new ZlibException("No Inflate State!");
        return inflateState.Sync();
    }

    public int InitializeDefault()
    {
        return InitializeDeflater(true);
    }

    public int SetLevel(CompressionLevel level)
    {
        this.Level = level;
        return InitializeDeflater(true);
    }

    public int SetLevelNoWrap(CompressionLevel level, bool wantRfc1950Header)
    {
        this.Level = level;
        return InitializeDeflater(wantRfc1950Header);
    }

    public int SetLevelAndWindow(CompressionLevel level, int bits)
    {
        this.Level = level;
        this.WindowBits = bits;
        return InitializeDeflater(true);
    }

    public int SetLevelWindowNoWrap(CompressionLevel level, int bits, bool wantRfc1950Header)
    {
        this.Level = level;
        this.WindowBits = bits;
        return InitializeDeflater(wantRfc1950Header);
    }


    /// <summary>
    /// All the SetLevel* methods arrive here after they set Level and WindowBits.
    /// DeflateCore.Initialize reads those fields and Strategy, so they must be set first.
    /// </summary>
    private int InitializeDeflater(bool wantRfc1950Header)
    {
        if (this.inflateState != null)
            throw new ZlibException("You may not call InitializeDeflate() after calling InitializeInflate().");
        this.nativeState = new DeflateCore();
        this.nativeState.SetRfc1950Header(wantRfc1950Header);
        return this.nativeState.Initialize(this, this.Level, this.WindowBits, this.Strategy);
    }

    public int FlushNative(FlushType flush)
    {
        if (this.nativeState == null)
            throw new ZlibException("No Deflate State!");
        return this.nativeState.Deflate(flush);
    }

    public int EndNative()
    {
        if (this.nativeState == null)
            throw new ZlibException("No Deflate State!");
        int ret = this.nativeState.End();
        this.nativeState = null;
        return ret;
    }

    public void ResetNative()
    {
        if (this.nativeState == null)
            throw new ZlibException("generic error");
        this.nativeState.Reset();
    }

    public int SetParameters(CompressionLevel level, CompressionStrategy strategy)
    {
        if (this.nativeState == null)
            throw new ZlibException("No Deflate State!");
        return this.nativeState.SetParams(level, strategy);
    }

    /// <summary>
    /// The dictionary goes to whichever state exists, and inflate is checked first.
    /// </summary>
    public int SetInput(byte[] dictionary)
    {
        int ret = 0;
        if (this.inflateState != null)
            ret = this.inflateState.SetDictionary(dictionary);
        else if (this.nativeState != null)
            ret = this.nativeState.SetDictionary(dictionary);
        else
            throw new ZlibException("No Inflate or Deflate state!");
        return ret;
    }

    /// <summary>
    /// Moves as much pending compressed output as fits in outputAvail. For example, with 100 bytes
    /// pending and 60 bytes of room, 60 bytes are copied and 40 stay pending, with nextPending
    /// advanced by 60.
    /// </summary>
    internal void CopyPendingOutput()
    {
        int len = this.nativeState.pendingCount;

        if (len > this.outputAvail) len = this.outputAvail;
        if (len == 0)
            return;

        // These checks throw before Array.Copy can read or write past either buffer.
        if (this.nativeState.pending.Length <= this.nativeState.nextPending)
            throw new ZlibException(String.Format("Bug: slen ({0}) <= q->head ({1})", this.nativeState.pending.Length, this.nativeState.pendingCount));
        if (this.outputBuffer.Length <= this.outputNext)
            throw new ZlibException(String.Format("Bug: slen ({0}) <= q->head ({1})", this.nativeState.pending.Length, this.nativeState.pendingCount));
        if (this.nativeState.pending.Length < this.nativeState.nextPending + len)
            throw new ZlibException(String.Format("Bug: slen ({0}) <= q->head ({1})", this.nativeState.pending.Length, this.nativeState.pendingCount));
        if (this.outputBuffer.Length < this.outputNext + len)
            throw new ZlibException(String.Format("Bug: slen ({0}) <= q->head ({1})", this.nativeState.pending.Length, this.nativeState.pendingCount));

        Array.Copy(this.nativeState.pending, this.nativeState.nextPending, this.outputBuffer, outputNext, len);
        this.outputNext += len;
        this.nativeState.nextPending += len;
        this.totalOut += len;
        this.outputAvail -= len;
        this.nativeState.pendingCount -= len;
        // Once everything pending has been copied, the read index goes back to 0, so the next
        // batch starts at the front of the pending buffer.
        if (this.nativeState.pendingCount == 0)
            this.nativeState.nextPending = 0;
    }

    /// <summary>
    /// Copies at most inputAvail bytes. For example, a request for 16 bytes with 10 available
    /// copies 10 and returns 10, and 0 is returned when nothing is available. nativeState is read
    /// here, so a deflate state must exist.
    /// </summary>
    internal int ReadOutput(byte[] buf, int start, int len)
    {
        if (len > this.inputAvail)
            len = this.inputAvail;
        if (len == 0)
            return 0;
        this.inputAvail -= len;

        // The checksum runs over inputNext before that index advances, so it covers exactly the
        // bytes being copied.
        if (nativeState.WantRfc1950Header())
            runningChecksum = Checksums.Adler32(runningChecksum, this.inputBuffer, this.inputNext, len);

        Array.Copy(this.inputBuffer, this.inputNext, buf, start, len);
        this.inputNext += len;
        this.totalIn += len;
        return len;
    }
}
