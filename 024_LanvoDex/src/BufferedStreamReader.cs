/*
 * Wraps a stream so that each read pulls raw bytes into a 512-byte buffer and passes them through
 * a StreamState, which inflates them or, when a level is given, deflates them into the caller's
 * array. The constructor picks the mode and points the state at the shared buffer. Read2 refills
 * that buffer whenever the state has used it up, runs one step, and repeats until some output
 * appears. Read builds on Read2, while Skip reads the underlying stream directly.
 */
using System.IO;

internal class BufferedStreamReader : BinaryReader
{
    /// <summary>
    /// Flush mode passed to every Deflate or Inflate step; it starts at 0 and is read and set
    /// through BufferOffset.
    /// </summary>
    protected int flushMode;
    protected byte[] buffer;
    protected bool compress;
    internal Stream input;
    /// <summary>
    /// Set once the source reports its end; after that Read2 stops refilling and may return -1.
    /// </summary>
    internal bool noMoreInput;

    protected StreamState state = new StreamState();
    protected int bufferSize = 512;
    protected byte[] singleByte = new byte[1];

    internal void InitBuffer()
    {
        flushMode = 0;
        buffer = new byte[bufferSize];
    }

    public virtual int BufferOffset
    {
        get { return flushMode; }
        set { flushMode = value; }
    }

    public virtual long Length
    {
        get { return state.TotalIn; }
    }

    public virtual long TotalOut
    {
        get { return state.TotalOut; }
    }

    public BufferedStreamReader(Stream stream) : base(stream)
    {
        InitBuffer();
        input = stream;
        state.InflateInit();
        compress = false;
        // The state reads from this same array, so refills in Read2 reach it without being
        // assigned again.
        state.InputBuffer = buffer;
        state.NextInIndex = 0;
        state.AvailableIn = 0;
    }

    public BufferedStreamReader(Stream stream, int level) : base(stream)
    {
        InitBuffer();
        input = stream;
        state.DeflateInit(level);
        compress = true;
        state.InputBuffer = buffer;
        state.NextInIndex = 0;
        state.AvailableIn = 0;
    }

    public override int Read()
    {
        // With a count of 1, Read2 returns -1 only when input is exhausted and nothing was
        // produced.
        if (Read2(singleByte, 0, 1) == -1)
        {
            return -1;
        }
        return singleByte[0] & 255;
    }

    public int Read2(byte[] output, int offset, int count)
    {
        int stringKey = 1;
        if (count == 0)
        {
            return 0;
        }
        state.OutputBuffer = output;
        state.NextOutIndex = offset;
        state.AvailableOut = count;
        int result;
        do
        {
            // Refill only after the state has used every buffered byte; a -1 from ReadInput marks
            // the end of the source and becomes zero available bytes.
            if (state.AvailableIn == 0 && !noMoreInput)
            {
                state.NextInIndex = 0;
                state.AvailableIn = StreamUtil.ReadInput(input, buffer, 0, bufferSize);
                if (state.AvailableIn == -1)
                {
                    state.AvailableIn = 0;
                    noMoreInput = true;
                }
            }
            result = compress ? state.Deflate(flushMode) : state.Inflate(flushMode);
            // A -5 after the source is exhausted ends the read with -1; any result other than 0 or
            // 1 raises ParseException carrying the state's message.
            if (noMoreInput && result == -5)
            {
                return -1;
            }
            if (result != 0 && result != 1)
            {
                string operation = compress
                    ? LanvoDex.Actions.PdfNamedAction.b("", stringKey)
                    : LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                throw new ParseException(operation + LanvoDex.Actions.PdfNamedAction.b("", stringKey) + state.Message);
            }
            // No output written and no input left means the data has ended.
            if (noMoreInput && state.AvailableOut == count)
            {
                return -1;
            }
        }
        while (state.AvailableOut == count && result == 0);
        return count - state.AvailableOut;
    }

    public long Skip(long count)
    {
        int size = 512;
        // Reads at most 512 bytes per call and returns ReadInput's count, so larger skips need
        // repeated calls.
        if (count < size)
        {
            size = (int)count;
        }
        byte[] skipped = new byte[size];
        return StreamUtil.ReadInput(BaseStream, skipped, 0, skipped.Length);
    }

    public override void Close()
    {
        input.Close();
    }
}
