/// <summary>
/// Holds the buffers, counters and engine state for one zlib-style compression or decompression
/// pass, and forwards calls to a Deflater or an Inflater. Callers fill the input and output
/// windows, initialize one direction, call Deflate or Inflate repeatedly, and then call the
/// matching End method. Each init method throws while the other direction's state is live, so one
/// instance runs one engine at a time. ReadInput and FlushPending assume a live DeflateState, and
/// they move bytes between the caller's buffers and the deflater.
/// </summary>
internal sealed class ZlibStream {
    /// <summary>
    /// The input window is the InputAvailable bytes that start at InputOffset; ReadInput advances
    /// the offset, shrinks the count and adds to TotalBytesIn together.
    /// </summary>
    public byte[] InputBuffer;
    public int InputOffset;
    public int InputAvailable;
    public long TotalBytesIn;
    /// <summary>
    /// The output window is the OutputAvailable free bytes that start at OutputOffset; FlushPending
    /// advances them together and adds to TotalBytesOut.
    /// </summary>
    public byte[] OutputBuffer;
    public int OutputOffset;
    public int OutputAvailable;
    public long TotalBytesOut;
    public string Message;
    internal Deflater DeflateState;
    internal Inflater InflateState;
    /// <summary>
    /// Running value from Adler32.Update, which ReadInput updates only when the deflater wants a
    /// header; ChecksumValue exposes it.
    /// </summary>
    internal long Checksum;
    public LanvoDex.General.Paper.Base.Zip.CompressionStrategy Strategy;
    public long ChecksumValue() {
        return Checksum;
    }
    /// <summary>
    /// Level and WindowBits are overwritten by the init overloads that take them, so a later
    /// parameterless init reuses the last values.
    /// </summary>
    public LanvoDex.General.Paper.Base.Zip.CompressionLevel Level = LanvoDex.General.Paper.Base.Zip.CompressionLevel.Default;
    public int WindowBits = 15;
    public ZlibStream() {
    }
    /// <summary>
    /// Initializes the engine for the mode straight away; a nonzero init result or any other mode
    /// throws, so construction fails rather than leaving no engine set up.
    /// </summary>
    public ZlibStream(LanvoDex.General.Paper.Base.Zip.CompressionMode mode) {
        int result;
        if (mode == LanvoDex.General.Paper.Base.Zip.CompressionMode.Compress) {
            result = InitDeflate();
            if (result != 0) {
                throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 15));
            }
        } else if (mode == LanvoDex.General.Paper.Base.Zip.CompressionMode.Decompress) {
            result = InitInflate();
            if (result != 0) {
                throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 15));
            }
        } else {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
    }
    public int InitInflate() {
        return InitInflate(WindowBits);
    }
    public int InitInflate(bool expectHeader) {
        return InitInflate(WindowBits, expectHeader);
    }
    public int InitInflate(int windowBits) {
        WindowBits = windowBits;
        return InitInflate(windowBits, true);
    }
    /// <summary>
    /// WindowBits is stored before the guard, so it changes even when the call then throws; the
    /// code from Initialize is returned as is, and 0 counts as success in the constructor.
    /// </summary>
    public int InitInflate(int windowBits, bool expectHeader) {
        WindowBits = windowBits;
        if (DeflateState != null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        InflateState = new Inflater(expectHeader);
        return InflateState.Initialize(this, windowBits);
    }
    /// <summary>
    /// Requires a prior InitInflate; the flush mode and the return code pass straight through.
    /// </summary>
    public int Inflate(LanvoDex.General.Paper.Base.Zip.FlushType flush) {
        if (InflateState == null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        return InflateState.Inflate(flush);
    }
    /// <summary>
    /// InflateState is cleared after End, so a further Inflate or EndInflate throws and InitDeflate
    /// becomes allowed.
    /// </summary>
    public int EndInflate() {
        int result;
        if (InflateState == null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        result = InflateState.End();
        InflateState = null;
        return result;
    }
    public int Sync() {
        if (InflateState == null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        return InflateState.Sync();
    }
    public int InitDeflate() {
        return InitDeflate(true);
    }
    public int InitDeflate(LanvoDex.General.Paper.Base.Zip.CompressionLevel level) {
        Level = level;
        return InitDeflate(true);
    }
    public int InitDeflate(LanvoDex.General.Paper.Base.Zip.CompressionLevel level, bool wantHeader) {
        Level = level;
        return InitDeflate(wantHeader);
    }
    public int InitDeflate(LanvoDex.General.Paper.Base.Zip.CompressionLevel level, int windowBits) {
        Level = level;
        WindowBits = windowBits;
        return InitDeflate(true);
    }
    public int InitDeflate(LanvoDex.General.Paper.Base.Zip.CompressionLevel level, int windowBits, bool wantHeader) {
        Level = level;
        WindowBits = windowBits;
        return InitDeflate(wantHeader);
    }
    /// <summary>
    /// Every public InitDeflate overload ends here; Strategy comes from its field as the caller
    /// last set it, and it is the enum's zero value if never set.
    /// </summary>
    private int InitDeflate(bool wantHeader) {
        if (InflateState != null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        DeflateState = new Deflater();
        DeflateState.SetWantHeader(wantHeader);
        return DeflateState.Initialize(this, Level, WindowBits, Strategy);
    }
    public int Deflate(LanvoDex.General.Paper.Base.Zip.FlushType flush) {
        if (DeflateState == null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        return DeflateState.Deflate(flush);
    }
    /// <summary>
    /// Mirrors EndInflate: DeflateState is cleared, so later Deflate, Reset or SetParams calls
    /// throw until InitDeflate runs again.
    /// </summary>
    public int EndDeflate() {
        int result;
        if (DeflateState == null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        result = DeflateState.End();
        DeflateState = null;
        return result;
    }
    /// <summary>
    /// Resets the existing deflater in place and keeps DeflateState, so it needs InitDeflate first.
    /// </summary>
    public void Reset() {
        if (DeflateState == null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
        DeflateState.Reset();
    }
    public int SetParams(LanvoDex.General.Paper.Base.Zip.CompressionLevel level, LanvoDex.General.Paper.Base.Zip.CompressionStrategy strategy) {
        if (DeflateState == null) {
            throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        return DeflateState.SetParams(level, strategy);
    }
    /// <summary>
    /// Passes the dictionary to whichever engine exists, checking the inflater first, and throws
    /// when neither has been initialized.
    /// </summary>
    public int SetDictionary(byte[] dictionary) {
        if (InflateState != null) {
            return InflateState.SetDictionary(dictionary);
        }
        if (DeflateState != null) {
            return DeflateState.SetDictionary(dictionary);
        }
        throw new CompressionException(LanvoDex.Actions.PdfNamedAction.b("", 11));
    }
    /// <summary>
    /// Copies as many pending deflater bytes as fit in the output window. For example, PendingCount
    /// 100 with OutputAvailable 40 copies 40 bytes and leaves 60 pending from NextPending+40, and a
    /// later call continues from there.
    /// </summary>
    internal void FlushPending() {
        int count = DeflateState.PendingCount;
        if (count > OutputAvailable) {
            count = OutputAvailable;
        }
        // Returning on zero also skips the bounds checks below, which would throw when the output
        // window sits at the very end of OutputBuffer.
        if (count == 0) {
            return;
        }
        // Rejects a start position outside either array, or a copy that would run past the end of
        // either array, before Array.Copy is reached.
        if (DeflateState.Pending.Length <= DeflateState.NextPending
            || OutputBuffer.Length <= OutputOffset
            || DeflateState.Pending.Length < DeflateState.NextPending + count
            || OutputBuffer.Length < OutputOffset + count) {
            throw new CompressionException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 16), DeflateState.Pending.Length, DeflateState.PendingCount));
        }
        System.Array.Copy(DeflateState.Pending, DeflateState.NextPending, OutputBuffer, OutputOffset, count);
        OutputOffset += count;
        DeflateState.NextPending += count;
        TotalBytesOut += count;
        OutputAvailable -= count;
        DeflateState.PendingCount -= count;
        // Once nothing is pending, NextPending goes back to 0, so the pending buffer fills again
        // from its start.
        if (DeflateState.PendingCount == 0) {
            DeflateState.NextPending = 0;
        }
    }
    /// <summary>
    /// Moves up to size bytes from the input window into buffer at start and returns the count, or
    /// 0 when no input is left or size is 0. For example, InputAvailable 10 and size 4 copy 4
    /// bytes, leave 6 available and advance InputOffset by 4.
    /// </summary>
    internal int ReadInput(byte[] buffer, int start, int size) {
        int count = InputAvailable;
        if (count > size) {
            count = size;
        }
        if (count == 0) {
            return 0;
        }
        InputAvailable -= count;
        // The checksum is taken over the same bytes being copied, read before InputOffset
        // advances, and only while the deflater wants a header.
        if (DeflateState.WantHeader()) {
            Checksum = Adler32.Update(Checksum, InputBuffer, InputOffset, count);
        }
        System.Array.Copy(InputBuffer, InputOffset, buffer, start, count);
        InputOffset += count;
        TotalBytesIn += count;
        return count;
    }
}
