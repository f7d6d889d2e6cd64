/*
 * Wraps a stream in a BinaryReader that pulls raw bytes into a 512-byte buffer and passes them
 * through a state object, which writes its output into the caller's array. The constructor chosen
 * decides how the state is initialised (jwu, or jwy with a level) and whether each read steps it
 * with jwv or jwz. ReadBuffered shares the buffer with the state through jwg/jwh/jwi, so the
 * buffer must exist before those fields are set.
 */
using System.IO;
using LanvoDex.Actions;
internal class BufferedBinaryReader : BinaryReader
{
    protected int bufferPosition;
    protected byte[] buffer;
    /// <summary>
    /// Only read by ResetBuffer, so changing it later has no effect until ResetBuffer runs again.
    /// </summary>
    protected int bufferSize = 512;
    protected byte[] singleByte = new byte[1];
    protected BufferState state = new BufferState();
    /// <summary>
    /// True only for the level constructor, and makes ReadBuffered step the state with jwz instead
    /// of jwv.
    /// </summary>
    protected bool customInit;
    internal Stream stream;
    internal bool endOfInput;
    internal void ResetBuffer()
    {
        bufferPosition = 0;
        buffer = new byte[bufferSize];
    }
    public BufferedBinaryReader(Stream input)
        : base(input)
    {
        // Must run before state.jwg is assigned, or the state would be handed a null buffer.
        ResetBuffer();
        stream = input;
        state.jwu();
        customInit = false;
        state.jwg = buffer;
        state.jwh = 0;
        state.jwi = 0;
    }

    public BufferedBinaryReader(Stream input, int level)
        : base(input)
    {
        ResetBuffer();
        stream = input;
        state.jwy(level);
        customInit = true;
        state.jwg = buffer;
        state.jwh = 0;
        state.jwi = 0;
    }

    public override int Read()
    {
        if (ReadBuffered(singleByte, 0, 1) == -1)
        {
            return -1;
        }
        return singleByte[0] & 0xff;
    }

    public int ReadBuffered(byte[] destination, int offset, int count)
    {
        int status = 0;
        if (count == 0)
        {
            return 0;
        }
        // The state holds the output window, and jwm is the number of bytes still to write: the
        // loop tests it against count and the result is count minus it.
        state.jwk = destination;
        state.jwl = offset;
        state.jwm = count;
        do
        {
            // The buffer is refilled from the start only when the state has no input left (jwi is
            // zero); a -1 from adrf is stored as zero available bytes and sets endOfInput.
            if (state.jwi == 0 && !endOfInput)
            {
                state.jwh = 0;
                state.jwi = StreamHelper.adrf(stream, buffer, 0, bufferSize);
                if (state.jwi == -1)
                {
                    state.jwi = 0;
                    endOfInput = true;
                }
            }
            status = customInit ? state.jwz(bufferPosition) : state.jwv(bufferPosition);
            // Status -5 after the input has ended means end of data rather than an error.
            if (endOfInput && status == -5)
            {
                return -1;
            }
            if (status != 0 && status != 1)
            {
                string message = customInit ? PdfNamedAction.b("", 1) : PdfNamedAction.b("", 1);
                throw new ParseException2(message + PdfNamedAction.b("", 1) + state.jwo);
            }
            // If input has ended and no byte has been written, -1 is returned so callers can
            // detect the end.
            if (endOfInput && state.jwm == count)
            {
                return -1;
            }
        }
        while (state.jwm == count && status == 0);
        // For example, count 10 with jwm left at 4 returns 6.
        return count - state.jwm;
    }

    public virtual int BufferPosition()
    {
        return bufferPosition;
    }

    public virtual void SetBufferPosition(int position)
    {
        bufferPosition = position;
    }

    public virtual long Length()
    {
        return state.jwj;
    }

    public virtual long OutputLength()
    {
        return state.jwn;
    }

    /// <summary>
    /// Reads at most 512 bytes into a throwaway array and returns adrf's result: count 100 reads up
    /// to 100 bytes, count 2000 reads up to 512.
    /// </summary>
    public long SeekTo(long count)
    {
        var length = 512;
        if (count < length)
        {
            length = (int)count;
        }
        var ar = new byte[length];
        return StreamHelper.adrf(base.BaseStream, ar, 0, ar.Length);
    }

    public override void Close()
    {
        // Closes only the wrapped stream and does not call the base Close.
        stream.Close();
    }
}
