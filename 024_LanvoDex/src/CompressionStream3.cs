/// <summary>
/// zlib-style stream state shared by a compressing engine and a decompressing worker. Callers fill
/// the input and output buffers and their positions and counts, then call the engine methods.
/// </summary>
internal sealed class CompressionStream3
{
    private const int MaxWindowBits = 15;
    private const int DefaultWindowBits = 15;
    private const int NoFlush = 0;
    private const int PartialFlush = 1;
    private const int SyncFlush = 2;
    private const int FullFlush = 3;
    private const int Finish = 4;
    private const int MaxMemoryLevel = 9;
    private const int ResultOk = 0;
    private const int ResultStreamEnd = 1;
    private const int ResultNeedDictionary = 2;
    private const int ErrorNo = -1;
    private const int StreamError = -2;
    private const int DataError = -3;
    private const int MemoryError = -4;
    private const int BufferError = -5;
    private const int VersionError = -6;
    public byte[] InputBuffer;
    public int nextIn;
    public int availIn;
    /// <summary>
    /// Total number of input bytes read so far
    /// </summary>
    public long TotalIn;
    public byte[] OutputBuffer;
    public int nextOut;
    public int availOut;
    /// <summary>
    /// Total number of bytes output so far
    /// </summary>
    public long TotalOut;
    public string Message;
    internal DeflateEngine engine;
    internal InflateEngine worker;
    internal int flags;

    /// <summary>
    /// Running checksum of the input data
    /// </summary>
    public long checksum;

    /// <summary>
    /// Checksum calculator used while reading input
    /// </summary>
    internal ChecksumCalculator checker =
        new ChecksumCalculator();

    /// <summary>
    /// Initialize the decompression worker using the default window size
    /// </summary>
    /// <returns>result code</returns>
    public int InitializeDefault()
    {
        return Initialize(DefaultWindowBits);
    }

    /// <summary>
    /// Let the decompression worker process the stream
    /// </summary>
    /// <returns>result code</returns>
    public int ProcessDeflate()
    {
        // Every worker call returns StreamError before any Initialize and after End.
        if (this.worker == null)
            return StreamError;

        return this.worker.Process(this);
    }

    /// <summary>
    /// Initialize the decompression worker using the default window size
    /// </summary>
    /// <param name="noHeader">Whether the window size is passed negated</param>
    /// <returns>result code</returns>
    public int Initialize(bool noHeader)
    {
        return this.Initialize(DefaultWindowBits, noHeader);
    }

    /// <summary>
    /// Initialize the decompression worker
    /// </summary>
    /// <param name="noHeader">Whether the window size is passed negated</param>
    /// <param name="bits">window size</param>
    /// <returns>result code</returns>
    public int Initialize(int bits, bool noHeader)
    {
        // Any earlier worker is replaced without its End being called.
        this.worker = new InflateEngine();
        // The worker takes a negative window size to mean the stream has no header.
        return this.worker.Initialize(
            this,
            (noHeader) ? -bits : bits);
    }

    /// <summary>
    /// Initialize the decompression worker
    /// </summary>
    /// <param name="bits">window size</param>
    /// <returns>result code</returns>
    public int Initialize(int bits)
    {
        this.worker = new InflateEngine();
        return this.worker.Initialize(this, bits);
    }

    /// <summary>
    /// Decompress the data in the input buffer. The result is stored in
    /// the output buffer
    /// </summary>
    /// <param name="flush">flush mode</param>
    /// <returns>result code</returns>
    public int Flush(int flush)
    {
        if (this.worker == null)
            return StreamError;

        return this.worker.Inflate(this, flush);
    }

    /// <summary>
    /// End a decompression run and release the worker
    /// </summary>
    /// <returns>result code</returns>
    public int End()
    {
        if (this.worker == null)
            return StreamError;

        int rc1 = this.worker.End(this);

        // The worker is cleared even if End failed, so later worker calls return StreamError until
        // Initialize runs again.
        this.worker = null;

        return rc1;
    }

    /// <summary>
    /// Reset the decompression worker
    /// </summary>
    /// <returns>result code</returns>
    public int Reset()
    {
        if (this.worker == null)
            return StreamError;

        return this.worker.Reset(this);
    }

    /// <summary>
    /// Pass a dictionary to the decompression worker
    /// </summary>
    /// <param name="pendingData">dictionary data</param>
    /// <param name="pendingDataPosition">dictionary length</param>
    /// <returns>result code</returns>
    public int Feed(
        byte[] pendingData,
        int pendingDataPosition)
    {
        if (this.worker == null)
            return StreamError;

        return this.worker.SetDictionary(
            this,
            pendingData,
            pendingDataPosition);
    }

    /// <summary>
    /// Initialize the Deflate stream
    /// </summary>
    /// <param name="level">Specifies the compression level</param>
    /// <returns>result code</returns>
    public int InitializeInflate(
        int level)
    {
        return InitializeInflate(level, MaxWindowBits);
    }

    /// <summary>
    /// Initialize the Deflate stream
    /// </summary>
    /// <param name="level">Specifies the compression level</param>
    /// <param name="bits">window size</param>
    /// <returns>result code</returns>
    public int InitializeInflate(
        int level,
        int bits)
    {
        // Creates the compressing engine. Every engine-based method here returns StreamError while
        // engine is null.
        engine = new DeflateEngine();
        return engine.Initialize(this, level, bits);
    }

    /// <summary>
    /// Compress data.
    /// </summary>
    /// <param name="flush">flush mode</param>
    /// <returns>result code</returns>
    public int Inflate(
        int flush)
    {
        if (engine == null)
            return StreamError;

        return engine.Deflate(this, flush);
    }

    /// <summary>
    /// Close the deflater stream
    /// </summary>
    /// <returns>result code</returns>
    public int EndInflate()
    {
        if (engine == null)
            return StreamError;

        int result = engine.End();
        // Cleared whatever End returned.
        engine = null;

        return result;
    }

    /// <summary>
    /// Pass the given level and strategy to the deflate engine.
    /// </summary>
    /// <param name="level">compression level</param>
    /// <param name="strategy">compression strategy</param>
    /// <returns>result code</returns>
    public int Inflate(
        int level,
        int strategy)
    {
        if (engine == null)
            return StreamError;

        return engine.SetParameters(
            this,
            level,
            strategy);
    }

    /// <summary>
    /// Pass a dictionary to the deflate engine
    /// </summary>
    /// <param name="buffer">dictionary data</param>
    /// <param name="offset">dictionary length</param>
    /// <returns>result code</returns>
    public int Inflate(
        byte[] buffer,
        int offset)
    {
        if (engine == null)
            return StreamError;

        return engine.SetDictionary(
            this,
            buffer,
            offset);
    }

    /// <summary>
    /// Copy as much pending deflate output as fits into the output buffer.
    /// </summary>
    internal void FlushOutput()
    {
        // Unlike the public methods, this does not check engine for null. With 100 bytes pending
        // and availOut 40, it copies 40, leaving Pending at 60, PendingOut at 40 and availOut at
        // 0.
        var len = engine.Pending;
        if (len > availOut)
        {
            len = availOut;
        }

        if (len == 0)
            return;

        System.Buffer.BlockCopy(engine.PendingBuffer, engine.PendingOut, OutputBuffer, nextOut, len);
        nextOut += len;
        engine.PendingOut += len;
        TotalOut += len;
        availOut -= len;
        engine.Pending -= len;
        if (engine.Pending == 0)
        {
            // Once the pending data is drained, the read position returns to the start of the
            // pending buffer.
            engine.PendingOut = 0;
        }
    }

    /// <summary>
    /// Read from the input buffer, update the checksum
    /// and total number of bytes read.
    /// </summary>
    /// <param name="buf">target buffer</param>
    /// <param name="start">offset in the target buffer</param>
    /// <param name="size">maximum number of bytes to read</param>
    /// <returns>bytes read</returns>
    internal int ReadInput(
        byte[] buf,
        int start,
        int size)
    {
        // Takes at most size bytes and never more than availIn. It returns 0 when either is zero.
        // It reads engine.NoHeader, so it needs a compressing engine.
        int len = availIn;
        if (len > size)
            len = size;
        if (len == 0)
            return 0;

        availIn -= len;

        // update the checksum
        if (engine.NoHeader == 0)
            checksum = checker.Update(checksum, InputBuffer, nextIn, len);

        // The checksum above reads from nextIn before it moves, so it has to stay ahead of this
        // copy and the increment.
        System.Buffer.BlockCopy(InputBuffer, nextIn, buf, start, len);
        nextIn += len;
        TotalIn += len;

        return len;
    }

    /// <summary>
    /// Release the buffers, the message and the checksum calculator
    /// </summary>
    public void Reset2()
    {
        // After this call, ReadInput throws while a checksum is needed, because checker is null.
        this.InputBuffer = null;
        this.OutputBuffer = null;
        this.Message = null;
        this.checker = null;
    }

}
