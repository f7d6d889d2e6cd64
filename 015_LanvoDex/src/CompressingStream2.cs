/*
 * A write-only stream that compresses whatever is written to it and passes the output to the
 * wrapped stream. Write gives the caller's array to the Deflater. It then keeps pointing the
 * Deflater at the shared 4192-byte buffer, calls flk with mode, and writes out the part that was
 * filled. FinishCompression drains the remaining output with flk(4). Close runs FinishCompression,
 * then releases the Deflater and closes the wrapped stream, so no writes may follow it.
 */
using System.IO;

internal class CompressingStream2 : Stream
{
	public const int NoFlush = 0;
	public const int DefaultFlush = 0;
	public const int PartialFlush = 1;
	public const int FullFlush = 4;
	private const int BufferSize = 4192;
	/// <summary>
	/// Passed to flk on every Write; it starts at 0, which is the NoFlush value.
	/// </summary>
	protected int mode;
	private Deflater deflater = new Deflater();
	protected byte[] buffer = new byte[4192];
	private byte[] singleByte = new byte[1];
	protected Stream baseStream;

	public CompressingStream2(Stream stream)
		: this(stream, 6, false)
	{
	}
	public CompressingStream2(Stream stream, int level)
		: this(stream, level, false)
	{
	}
	public CompressingStream2(Stream stream, int level, bool noHeader)
	{
		baseStream = stream;
		// Only the level reaches the Deflater; the shorter constructors use level 6, and noHeader
		// is not read.
		deflater.flj(level);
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
			return true;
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

	public override void Write(byte[] data, int offset, int count)
	{
		if (count == 0)
		{
			return;
		}
		deflater.fkr = data;
		deflater.fks = offset;
		deflater.fkt = count;
		while (true)
		{
			deflater.fkv = buffer;
			deflater.fkw = 0;
			deflater.fkx = 4192;
			// Any nonzero status aborts the write with an IOException that ends with fkz.
			int num = deflater.flk(mode);
			if (num != 0)
			{
				throw new IOException(LanvoDex.Actions.PdfNamedAction.b("\\\u001edO\u000b8tbg", 12) + deflater.fkz);
			}
			// 4192 minus fkx is the number of bytes this call put into buffer, so only that prefix
			// is written; for example, fkx 4000 writes 192 bytes.
			if (deflater.fkx < 4192)
			{
				baseStream.Write(buffer, 0, 4192 - deflater.fkx);
			}
			// The loop stops once fkt is zero or below and the call left room in buffer. A
			// completely full buffer (fkx == 0) may mean more output is pending, so the loop runs
			// again.
			if (deflater.fkt <= 0 && deflater.fkx != 0)
			{
				break;
			}
		}
	}
	public override long Seek(long offset, SeekOrigin origin)
	{
		return 0L;
	}
	public override void SetLength(long value)
	{
	}
	public override int Read(byte[] data, int offset, int count)
	{
		return 0;
	}
	public override void Flush()
	{
		baseStream.Flush();
	}
	public override void WriteByte(byte value)
	{
		singleByte[0] = value;
		Write(singleByte, 0, 1);
	}
	public void FinishCompression()
	{
		while (true)
		{
			deflater.fkv = buffer;
			deflater.fkw = 0;
			deflater.fkx = 4192;
			// Unlike Write, status 1 is accepted here as well as 0.
			int num = deflater.flk(4);
			if (num != 1 && num != 0)
			{
				throw new IOException(LanvoDex.Actions.PdfNamedAction.b("\\\u001edO\u000b8tbg", 4) + deflater.fkz);
			}
			if (4192 - deflater.fkx > 0)
			{
				baseStream.Write(buffer, 0, 4192 - deflater.fkx);
			}
			if (deflater.fkt <= 0 && deflater.fkx != 0)
			{
				Flush();
				return;
			}
		}
	}
	public void ReleaseEngine()
	{
		// The null check makes repeated calls do nothing.
		if (deflater != null)
		{
			deflater.fll();
			deflater.flj();
			deflater = null;
		}
	}

	/// <summary>
	/// An IOException from finishing is swallowed, but the Deflater is still released and the
	/// wrapped stream is still closed and dropped.
	/// </summary>
	public override void Close()
	{
		try
		{
			FinishCompression();
		}
		catch (IOException)
		{
		}
		finally
		{
			ReleaseEngine();
			baseStream.Close();
			baseStream = null;
		}
	}
}
