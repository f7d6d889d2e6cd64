/*
 * Passes written bytes to the bufferState object and forwards whatever it produces to a wrapped
 * base stream, through a 4096-byte internal buffer. Each Write hands the caller's bytes to
 * bufferState. It then lends bufferState the internal buffer as output space and writes the filled
 * part to the base stream, repeating until the input is used up and a step leaves space unused.
 * Close runs FinishWrite, which runs the same loop with a fixed argument, then ReleaseBuffers and
 * closes the base stream. The leaveOpen flag, set by the chosen constructor, picks which family of
 * bufferState calls every step uses.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class BufferedWriteStream : Stream
{
	/// <summary>
	/// Both constructors call this after the field initializers have run, so bufferSize is already
	/// 4096 here. Every Write and FinishWrite step reuses the array as output space.
	/// </summary>
	private void InitBuffer()
	{
		this.bufferPosition = 0;
		this.buffer = new byte[this.bufferSize];
	}

	#region Construct
    /// <summary>
    /// 构造函数
    /// </summary>
    public BufferedWriteStream(Stream A_0)
	{
		this.InitBuffer();
		this.baseStream = A_0;
		this.bufferState.Initialize();
		this.leaveOpen = false;
	}
    /// <summary>
    /// 构造函数
    /// </summary>
    public BufferedWriteStream(Stream A_0, int A_1)
	{
		this.InitBuffer();
		this.baseStream = A_0;
		// A_1 is passed on to InitializeWindow. With leaveOpen true, Write, FinishWrite and
		// ReleaseBuffers use FlushBlocks and EndBlocks instead of Flush and End.
		this.bufferState.InitializeWindow(A_1);
		this.leaveOpen = true;
	}
    #endregion

    #region Property
	public virtual int BufferOffset
	{
		get
		{
			return this.bufferPosition;
		}
		set
		{
			this.bufferPosition = value;
		}
	}

	public virtual long TotalOut
	{
		get
		{
			return this.bufferState.TotalOut;
		}
	}

	public virtual long TotalIn
	{
		get
		{
			return this.bufferState.TotalIn;
		}
	}
    #endregion

    #region Method
	public void WriteByteValue(int A_0)
	{
		// The cast keeps only the low 8 bits, so 0x1FF becomes 0xFF. The shared one-byte array
		// avoids an allocation for each byte.
		this.singleByte[0] = (byte)A_0;
		this.Write(this.singleByte, 0, 1);
	}
	#endregion

    #region Stream member

    public override void WriteByte(byte A_0)
    {
		this.WriteByteValue((int)A_0);
    }

    public override void Write(byte[] A_0, int A_1, int A_2)
    {
		int key = 16;
		// A zero count returns before bufferState is touched, so nothing reaches the base stream.
		if (A_2 == 0)
		{
			return;
		}
		// The whole source array is copied, not just the A_2 bytes from A_1. This lets WindowPos
		// stay a valid index into the copy.
		byte[] copy = new byte[A_0.Length];
		System.Buffer.BlockCopy(A_0, 0, copy, 0, A_0.Length);
		this.bufferState.Window = copy;
		this.bufferState.WindowPos = A_1;
		this.bufferState.RemainingOutput = A_2;
		do
		{
			this.bufferState.InputBuffer = this.buffer;
			this.bufferState.InputNext = 0;
			this.bufferState.AvailableIn = this.bufferSize;
			int result;
			if (this.leaveOpen)
			{
				result = this.bufferState.FlushBlocks(this.bufferPosition);
			}
			else
			{
				result = this.bufferState.Flush(this.bufferPosition);
			}
			// Any result other than 0 or 1 throws LayerException with bufferState.Message
			// appended. Chunks written in earlier iterations stay in the base stream.
			if (result != 0 && result != 1)
			{
				string text = PdfNamedAction.DecryptString("", key);
				throw new LayerException(text + PdfNamedAction.DecryptString("", key) + this.bufferState.Message);
			}
			// AvailableIn counts unused output space. With 4096 bytes and 1000 left, 3096 bytes go
			// to the base stream.
			this.baseStream.Write(this.buffer, 0, this.bufferSize - this.bufferState.AvailableIn);
		}
		while (this.bufferState.RemainingOutput > 0 || this.bufferState.AvailableIn == 0);
    }

	public virtual void FinishWrite()
	{
		int key = 14;
		do
		{
			this.bufferState.InputBuffer = this.buffer;
			this.bufferState.InputNext = 0;
			this.bufferState.AvailableIn = this.bufferSize;
			int result;
			if (this.leaveOpen)
			{
				result = this.bufferState.FlushBlocks(4);
			}
			else
			{
				result = this.bufferState.Flush(4);
			}
			if (result != 1 && result != 0)
			{
				string text = PdfNamedAction.DecryptString("", key);
				throw new LayerException(text + PdfNamedAction.DecryptString("", key) + this.bufferState.Message);
			}
			// Unlike Write, a step that produced nothing makes no call on the base stream.
			if (this.bufferSize - this.bufferState.AvailableIn > 0)
			{
				this.baseStream.Write(this.buffer, 0, this.bufferSize - this.bufferState.AvailableIn);
			}
		}
		while (this.bufferState.RemainingOutput > 0 || this.bufferState.AvailableIn == 0);
		try
		{
			this.Flush();
		}
		catch
		{
		}
	}

	public virtual void ReleaseBuffers()
	{
		if (this.leaveOpen)
		{
			this.bufferState.EndBlocks();
		}
		else
		{
			this.bufferState.End();
		}
		this.bufferState.Reset();
		this.bufferState = null;
    }

    /// <summary>
    /// 关闭输出流，并释放流内存。
    /// </summary>
    public override void Close()
    {
		try
		{
			try
			{
				this.FinishWrite();
			}
			catch
			{
			}
		}
		finally
		{
			// This runs even when FinishWrite fails. Afterwards bufferState and baseStream are
			// both null, so the instance is no longer usable.
			this.ReleaseBuffers();
			this.baseStream.Close();
			this.baseStream = null;
		}
	}

	public override void Flush()
	{
		this.baseStream.Flush();
	}

    public override int Read(byte[] A_0, int A_1, int A_2)
    {
		return 0;
    }

    public override void SetLength(long A_0)
    {
    }

    public override long Seek(long A_0, SeekOrigin A_1)
    {
		return 0L;
    }

    public override bool CanRead
    {
        get
		{
			return false;
		}
    }

    public override bool CanSeek
    {
        get
		{
			return false;
		}
    }

    public override bool CanWrite
    {
        get
		{
			return false;
		}
    }

    public override long Length
    {
        get
		{
			return 0L;
		}
    }

    public override long Position
    {
        get
		{
			return 0L;
		}
        set
		{
		}
    }

    #endregion

    #region Fields
    protected internal sprṍ bufferState = new sprṍ();
	/// <summary>
    /// streamBuffer size
    /// </summary>
    protected internal int bufferSize = 4096;
	protected internal int bufferPosition;
	/// <summary>
    /// buffer中数据
    /// </summary>
    protected internal byte[] buffer;
	protected internal bool leaveOpen;
    protected internal byte[] singleByte = new byte[1];
	/// 输出流
    private Stream baseStream = null;
    #endregion
}
