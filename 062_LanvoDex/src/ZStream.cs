/*
 * Holds the buffers, positions, counters and checksum state shared by an inflate engine (Codes)
 * and a deflate engine (Blocks). Each engine is created by its own init method. Every other call
 * for that engine returns -2 until then, and again after End or EndBlocks clears it. The engines
 * receive this object and read or advance its fields. CopyStored and WriteOutput move bytes
 * between the engine buffers and the caller's arrays, and keep the position and total counters in
 * step.
 */
using System;

internal sealed class ZStream
{
    // Fields
    private const int MaxWindowBits = 15;
    private const int DefaultWindowBits = 15;
    private const int NoFlush = 0;
    private const int PartialFlush = 1;
    private const int SyncFlush = 2;
    private const int FullFlush = 3;
    private const int Finish = 4;
    /// <summary>
    /// Source for WriteOutput: bytes are read from Window starting at WindowPos, and the position
    /// then moves forward.
    /// </summary>
    public byte[] Window;
    public int WindowPos;
    internal int DataType;
    public long CheckValue;
    private const int MaxMemoryLevel = 9;
    private const int Ok = 0;
    private const int StreamEnd = 1;
    private const int NeedDictionary = 2;
    private const int ErrNo = -1;
    private const int StreamError = -2;
    private const int DataError = -3;
    private const int MemoryError = -4;
    private const int BufferError = -5;
    private const int VersionError = -6;
    internal Adler32 Checksum;
    /// <summary>
    /// Caps how many bytes WriteOutput may still hand out, and is reduced by each copy.
    /// </summary>
    public int RemainingOutput;
    public long TotalOut;
    /// <summary>
    /// CopyStored writes into this array at InputNext, bounded by AvailableIn, and advances
    /// TotalIn.
    /// </summary>
    public byte[] InputBuffer;
    public int InputNext;
    public int AvailableIn;
    public long TotalIn;
    public string Message;
    internal Deflater Blocks;
    internal InflateCodes Codes;

    // Methods
    public ZStream()
    {
        this.Checksum = new Adler32();
    }

    public int Initialize()
    {
        // Uses the maximum window size of 15 bits.
        return this.InitInflate(15);
    }

    public int Inflate()
    {
        if (this.Codes == null)
        {
            // -2 matches the StreamError code and means no inflater has been initialized.
            return -2;
        }
        return this.Codes.Synchronize(this);
    }

    public int InitInflate(int windowBits)
    {
        this.Codes = new InflateCodes();
        return this.Codes.Initialize(this, windowBits);
    }

    public int Flush(int flush)
    {
        if (this.Codes == null)
        {
            return -2;
        }
        return this.Codes.Inflate(this, flush);
    }

    public int End()
    {
        if (this.Codes == null)
        {
            return -2;
        }
        int num = this.Codes.End(this);
        // Clearing Codes makes later inflate calls return -2 until InitInflate runs again.
        this.Codes = null;
        return num;
    }

    public int Process()
    {
        if (this.Codes == null)
        {
            return -2;
        }
        return this.Codes.SyncPoint(this);
    }

    public int Read(byte[] dictionary, int length)
    {
        if (this.Codes == null)
        {
            return -2;
        }
        return this.Codes.SetDictionary(this, dictionary, length);
    }

    public int InitializeWindow(int level)
    {
        // Same 15-bit window as the inflate default, with a caller-chosen level.
        return this.InitBlocks(level, 15);
    }

    public int InitBlocks(int level, int bits)
    {
        this.Blocks = new Deflater();
        return this.Blocks.Initialize(this, level, bits);
    }

    public int FlushBlocks(int flush)
    {
        if (this.Blocks == null)
        {
            return -2;
        }
        return this.Blocks.Deflate(this, flush);
    }

    public int EndBlocks()
    {
        if (this.Blocks == null)
        {
            return -2;
        }
        int num = this.Blocks.End();
        this.Blocks = null;
        return num;
    }

    public int SyncBlocks(int level, int strategy)
    {
        if (this.Blocks == null)
        {
            return -2;
        }
        return this.Blocks.SetParameters(this, level, strategy);
    }

    public int WriteBlocks(byte[] dictionary, int length)
    {
        if (this.Blocks == null)
        {
            return -2;
        }
        return this.Blocks.SetDictionary(this, dictionary, length);
    }

    internal void CopyStored()
    {
        // Copies the smaller of the Blocks pending count and AvailableIn. With 10 pending and 4
        // available, 4 bytes move and 6 stay pending.
        int a = this.Blocks.Pending;
        if (a > this.AvailableIn)
        {
            a = this.AvailableIn;
        }
        if (a == 0)
        {
            return;
        }
        System.Buffer.BlockCopy(this.Blocks.PendingBuffer, this.Blocks.PendingOut, this.InputBuffer, this.InputNext, a);
        this.InputNext += a;
        this.Blocks.PendingOut += a;
        this.TotalIn += a;
        this.AvailableIn -= a;
        this.Blocks.Pending -= a;
        if (this.Blocks.Pending == 0)
        {
            // Once the pending data is drained, the read offset returns to 0, so the next pending
            // data starts at the front of PendingBuffer.
            this.Blocks.PendingOut = 0;
        }
    }

    internal int WriteOutput(byte[] buffer, int start, int size)
    {
        // Copies min(RemainingOutput, size) bytes. With 100 remaining and size 30, it copies 30
        // and leaves 70. It returns 0 and changes nothing when either is zero.
        int num = this.RemainingOutput;
        if (num > size)
        {
            num = size;
        }
        if (num == 0)
        {
            return 0;
        }
        this.RemainingOutput -= num;
        // The running Adler-32 value is updated over the copied bytes only when Blocks.NoHeader is
        // zero, before WindowPos advances, so it covers exactly the bytes returned.
        if (this.Blocks.NoHeader == 0)
        {
            this.CheckValue = this.Checksum.Update(this.CheckValue, this.Window, this.WindowPos, num);
        }
        System.Buffer.BlockCopy(this.Window, this.WindowPos, buffer, start, num);
        this.WindowPos += num;
        this.TotalOut += num;
        return num;
    }

    public void Reset()
    {
        // Drops the buffers, message and checksum object, while Codes and Blocks are left as they
        // are.
        this.Window = null;
        this.InputBuffer = null;
        this.Message = null;
        this.Checksum = null;
    }
}
