/*
 * Holds the buffers, positions and counters shared between a caller and one of two engines: a
 * ZipEngine, which the constructor starts for CompressionMode.Decompress, or a DeflateState, which
 * it starts for Compress. The caller fills inputBuffer, nextIn and availableIn, and outputBuffer,
 * nextOut and availableOut. It then drives the active engine through Flush or FlushDeflate and
 * finishes with EndZipEngine or EndDeflate, which clear it. StartZipEngine refuses to run while
 * deflateState is set, and StartDeflate refuses while zipEngine is set. FlushPendingOutput and
 * ReadInput copy bytes between the caller's buffers and the deflate state and update the totals
 * and checksum.
 */
using System;
using Spire.Compression;
using Spire.Compression.Zip;

internal sealed class ZipCompressionStream
{
    /// <summary>
    /// Input side: bytes are read from inputBuffer starting at nextIn, with availableIn of them
    /// remaining; ReadInput advances nextIn and adds to totalIn.
    /// </summary>
    public byte[] inputBuffer;
    public int nextIn;
    public int availableIn;
    public long totalIn;
    /// <summary>
    /// The output side mirrors the input side: FlushPendingOutput writes at nextOut, never past
    /// availableOut, and advances totalOut.
    /// </summary>
    public byte[] outputBuffer;
    public int nextOut;
    public int availableOut;
    public long totalOut;
    public string message;
    internal DeflateState deflateState;
    internal ZipEngine zipEngine;
    /// <summary>
    /// Updated by ReadInput only when deflateState.aakr() is true, and exposed as Checksum.
    /// </summary>
    internal long runningChecksum;
    public Spire.Compression.Zip.CompressionStrategy strategy;
    /// <summary>
    /// Defaults that the start methods read when the caller passes no level or window size; the Set
    /// methods overwrite them before starting. In zlib terms, 15 window bits means a 2^15 =
    /// 32768-byte window.
    /// </summary>
    public Spire.Compression.CompressionLevel compressionLevel = Spire.Compression.CompressionLevel.Normal;
    public int windowBits = 15;

    #region Accessors

    public long Checksum
    {
        get
        {
            return runningChecksum;
        }
    }

    #endregion

    #region Operators

    /// <summary>
    /// Leaves both engines unset, so an initialize or Set method must run before Flush,
    /// FlushDeflate or ProcessBuffer.
    /// </summary>
    public ZipCompressionStream()
    {
    }

    public ZipCompressionStream(Spire.Compression.Zip.CompressionMode mode)
    {
        // A zero status means success. A nonzero status from either initializer, or any mode other
        // than Compress and Decompress, becomes a CompressionException.
        if (mode == Spire.Compression.Zip.CompressionMode.Compress)
        {
            int deflateResult = InitializeDeflate();
            if (deflateResult == 0)
                return;
            throw new CompressionException(WelriTec.BookmarkStart.b("", 9));
        }
        else if (mode == Spire.Compression.Zip.CompressionMode.Decompress)
        {
            int inflateResult = InitializeDefault();
            if (inflateResult == 0)
                return;
            throw new CompressionException(WelriTec.BookmarkStart.b("", 9));
        }
        throw new CompressionException(WelriTec.BookmarkStart.b("", 9));
    }

    #endregion

    #region Methods

    public int InitializeDefault()
    {
        return InitializeWithWindowBits(windowBits);
    }

    /// <summary>
    /// Keeps the current windowBits and lets the caller choose whether an RFC 1950 header is
    /// expected.
    /// </summary>
    public int InitializeWithHeader(bool expectRfc1950Header)
    {
        return StartZipEngine(windowBits, expectRfc1950Header);
    }

    public int InitializeWithWindowBits(int bits)
    {
        windowBits = bits;
        return StartZipEngine(bits, true);
    }

    public int StartZipEngine(int bits, bool expectRfc1950Header)
    {
        windowBits = bits;
        // Only an active DeflateState blocks this; an existing zipEngine is replaced by the new
        // one.
        if (deflateState != null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 15));
        }
        zipEngine = new ZipEngine(expectRfc1950Header);
        return zipEngine.oqg(this, bits);
    }

    /// <summary>
    /// Throws unless a ZipEngine was started; otherwise returns the engine's status code.
    /// </summary>
    public int Flush(Spire.Compression.Zip.FlushType flush)
    {
        if (zipEngine == null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 6));
        }
        return zipEngine.oqg(flush);
    }

    /// <summary>
    /// Clearing zipEngine afterwards allows StartDeflate to be called on this object later.
    /// </summary>
    public int EndZipEngine()
    {
        int result;
        if (zipEngine == null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 7));
        }
        result = zipEngine.oqg();
        zipEngine = null;
        return result;
    }

    public int GetCheckValue()
    {
        if (zipEngine == null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 2));
        }
        return zipEngine.oqi();
    }

    /// <summary>
    /// Starts a DeflateState with the current compressionLevel and windowBits and requests an RFC
    /// 1950 header.
    /// </summary>
    public int InitializeDeflate()
    {
        return StartDeflate(true);
    }

    /// <summary>
    /// Each Set variant stores its arguments into the fields first, so they persist for later
    /// starts, then starts a new DeflateState; variants without a header argument request a header.
    /// </summary>
    public int SetCompressionLevel(Spire.Compression.CompressionLevel level)
    {
        compressionLevel = level;
        return StartDeflate(true);
    }

    public int SetCompressionLevelAndHeader(Spire.Compression.CompressionLevel level, bool wantRfc1950Header)
    {
        compressionLevel = level;
        return StartDeflate(wantRfc1950Header);
    }

    public int SetLevelAndWindowBits(Spire.Compression.CompressionLevel level, int bits)
    {
        compressionLevel = level;
        windowBits = bits;
        return StartDeflate(true);
    }

    public int SetLevelWindowBitsAndHeader(Spire.Compression.CompressionLevel level, int bits, bool wantRfc1950Header)
    {
        compressionLevel = level;
        windowBits = bits;
        return StartDeflate(wantRfc1950Header);
    }

    private int StartDeflate(bool wantRfc1950Header)
    {
        // Only an active ZipEngine blocks this; an existing deflateState is replaced by a new one.
        if (zipEngine != null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 0));
        }
        deflateState = new DeflateState();
        // The header flag is passed to the state before the initialization call that receives this
        // stream, the level, the window bits and the strategy.
        deflateState.aaks(wantRfc1950Header);
        return deflateState.aaks(this, compressionLevel, windowBits, strategy);
    }

    public int FlushDeflate(Spire.Compression.Zip.FlushType flush)
    {
        if (deflateState == null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 2));
        }
        return deflateState.aaks(flush);
    }

    /// <summary>
    /// Clearing deflateState afterwards allows StartZipEngine to be called on this object later.
    /// </summary>
    public int EndDeflate()
    {
        int result;
        if (deflateState == null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 7));
        }
        result = deflateState.aalc();
        deflateState = null;
        return result;
    }

    public void ResetDeflate()
    {
        if (deflateState == null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 13));
        }
        deflateState.aalb();
    }

    /// <summary>
    /// Unlike the Set methods, this passes level and strategy to the running state without storing
    /// them in the fields.
    /// </summary>
    public int SetLevelAndStrategy(Spire.Compression.CompressionLevel level, Spire.Compression.Zip.CompressionStrategy compressionStrategy)
    {
        if (deflateState == null)
        {
            throw new CompressionException(WelriTec.BookmarkStart.b("", 14));
        }
        return deflateState.aaks(level, compressionStrategy);
    }

    /// <summary>
    /// Dispatches to whichever engine is active, checking ZipEngine first, and throws when neither
    /// has been started.
    /// </summary>
    public int ProcessBuffer(byte[] dictionary)
    {
        if (zipEngine != null)
        {
            return zipEngine.oqg(dictionary);
        }
        if (deflateState != null)
        {
            return deflateState.aaks(dictionary);
        }
        throw new CompressionException(WelriTec.BookmarkStart.b("", 1));
    }

    #endregion

    internal void FlushPendingOutput()
    {
        // Copies the smaller of deflateState.aakf and availableOut. For example, with aakf at 100
        // and 60 bytes free, 60 bytes are copied and aakf drops to 40. Requires deflateState to be
        // set.
        int length = deflateState.aakf;
        if (length > availableOut)
        {
            length = availableOut;
        }
        if (length == 0)
        {
            return;
        }
        // Both arrays are bounds-checked before Array.Copy, so a bad offset surfaces as a
        // CompressionException rather than an ArgumentException.
        if (deflateState.aake.Length <= deflateState.aakc
            || outputBuffer.Length <= nextOut
            || deflateState.aake.Length < deflateState.aakc + length
            || outputBuffer.Length < nextOut + length)
        {
            throw new CompressionException(string.Format(WelriTec.BookmarkStart.b("", 10), deflateState.aake.Length, deflateState.aakf));
        }
        Array.Copy(deflateState.aake, deflateState.aakc, outputBuffer, nextOut, length);
        nextOut += length;
        deflateState.aakc += length;
        totalOut += length;
        availableOut -= length;
        deflateState.aakf -= length;
        // Once aakf reaches 0, aakc returns to 0, so the next copy starts at the beginning of
        // aake.
        if (deflateState.aakf == 0)
        {
            deflateState.aakc = 0;
        }
    }

    internal int ReadInput(byte[] buffer, int offset, int count)
    {
        // Takes up to count bytes, limited by availableIn, and returns 0 without touching any
        // state when none remain. Requires deflateState to be set because aakr() is called on it.
        int length = availableIn;
        if (length > count)
        {
            length = count;
        }
        if (length == 0)
        {
            return 0;
        }
        availableIn -= length;
        if (deflateState.aakr())
        {
            // The checksum covers the same bytes that are copied next, starting at nextIn before
            // nextIn advances.
            runningChecksum = global::Checksum.old(runningChecksum, inputBuffer, nextIn, length);
        }
        // Example: with nextIn 10, availableIn 50 and count 20, inputBuffer[10..29] is copied to
        // buffer at offset, leaving nextIn at 30 and availableIn at 30.
        Array.Copy(inputBuffer, nextIn, buffer, offset, length);
        nextIn += length;
        totalIn += length;
        return length;
    }
}
