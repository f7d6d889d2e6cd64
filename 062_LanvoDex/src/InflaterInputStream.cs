/// <summary>
/// Wraps a stream and passes its bytes through a ZStream, which inflates them by default or
/// deflates them when a compression level is given. ReadBlock refills a fixed input buffer from the
/// base stream whenever ZStream has used all of it. It then asks ZStream for output until some
/// bytes are produced or the input ends. Read goes through ReadBlock with a one-byte array. The
/// buffer, the ZStream position fields and the noMoreInput flag carry over between calls.
/// </summary>
internal class InflaterInputStream : System.IO.BinaryReader
{
    /// <summary>
    /// Passed to every Inflate or Deflate call; InitBuffer resets it to 0.
    /// </summary>
    protected int flushMode;

    protected ZStream zStream = new ZStream();

    /// <summary>
    /// Read by InitBuffer when it allocates the buffer; changing it after construction does not
    /// resize the buffer.
    /// </summary>
    protected int bufferSize = 512;

    protected byte[] buffer;

    protected byte[] singleByte = new byte[1];

    protected bool compress;

    internal System.IO.Stream baseInput;

    /// <summary>
    /// Set once the base stream reports -1. After that no refill is tried, and a call that produces
    /// nothing returns -1.
    /// </summary>
    internal bool noMoreInput;

    public virtual int FlushMode
    {
        get
        {
            return flushMode;
        }
        set
        {
            flushMode = value;
        }
    }

    public virtual long TotalIn
    {
        get
        {
            return zStream.TotalIn;
        }
    }

    public virtual long TotalOut
    {
        get
        {
            return zStream.TotalOut;
        }
    }

    internal void InitBuffer()
    {
        flushMode = 0;
        buffer = new byte[bufferSize];
    }

    public InflaterInputStream(System.IO.Stream input)
        : base(input)
    {
        InitBuffer();
        baseInput = input;
        zStream.InflateInit();
        compress = false;
        // ZStream reads its input from the shared buffer, and an AvailIn of 0 makes the first
        // ReadBlock fill it.
        zStream.NextIn = buffer;
        zStream.NextInIndex = 0;
        zStream.AvailIn = 0;
    }

    public InflaterInputStream(System.IO.Stream input, int level)
        : base(input)
    {
        InitBuffer();
        baseInput = input;
        zStream.DeflateInit(level);
        compress = true;
        zStream.NextIn = buffer;
        zStream.NextInIndex = 0;
        zStream.AvailIn = 0;
    }

    public override int Read()
    {
        if (ReadBlock(singleByte, 0, 1) == -1)
        {
            return -1;
        }
        // Masks to 0..255 so a real byte can never equal the -1 end marker.
        return singleByte[0] & 0xFF;
    }

    public int ReadBlock(byte[] destination, int offset, int count)
    {
        if (count == 0)
        {
            return 0;
        }
        int key = 7;
        zStream.NextOut = destination;
        zStream.NextOutIndex = offset;
        zStream.AvailOut = count;
        int result;
        do
        {
            if (zStream.AvailIn == 0 && !noMoreInput)
            {
                zStream.NextInIndex = 0;
                // Refills only after the previous chunk is used up. A -1 from ReadInput is turned
                // into zero available bytes and sets noMoreInput.
                zStream.AvailIn = StreamUtil.ReadInput(baseInput, buffer, 0, bufferSize);
                if (zStream.AvailIn == -1)
                {
                    zStream.AvailIn = 0;
                    noMoreInput = true;
                }
            }
            if (compress)
            {
                result = zStream.Deflate(flushMode);
            }
            else
            {
                result = zStream.Inflate(flushMode);
            }
            // A result of -5 after the input is exhausted means ZStream can make no further
            // progress, and this is reported as end of stream.
            if (noMoreInput && result == -5)
            {
                return -1;
            }
            // Only results 0 and 1 continue; any other code is thrown as a ZStreamException that
            // includes ZStream's message.
            if (result != 0 && result != 1)
            {
                string text;
                if (compress)
                {
                    text = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                }
                else
                {
                    text = LanvoDex.Actions.PdfNamedAction.DecryptString("", key);
                }
                throw new ZStreamException(text + LanvoDex.Actions.PdfNamedAction.DecryptString("", key) + zStream.Message);
            }
            // If the input has ended and nothing was written in this call, the method returns -1
            // rather than 0.
            if (noMoreInput && zStream.AvailOut == count)
            {
                return -1;
            }
        }
        while (zStream.AvailOut == count && result == 0);
        // Returns the number of bytes written. For example, a count of 100 with 40 left in
        // AvailOut returns 60.
        return count - zStream.AvailOut;
    }

    /// <summary>
    /// Reads at most 512 bytes straight from BaseStream into a scratch array without going through
    /// ZStream, and returns what ReadInput reported.
    /// </summary>
    public long Skip(long count)
    {
        int length = 512;
        if (count < length)
        {
            length = (int)count;
        }
        byte[] array = new byte[length];
        return StreamUtil.ReadInput(BaseStream, array, 0, array.Length);
    }

    /// <summary>
    /// Closes only the wrapped stream.
    /// </summary>
    public override void Close()
    {
        baseInput.Close();
    }
}
