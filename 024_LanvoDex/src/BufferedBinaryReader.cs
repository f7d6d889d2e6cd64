/*
 * Reads bytes from a stream through a 512-byte input buffer and a CompressionState that turns
 * those bytes into output. The constructor picks the mode: jwb sets up the plain path and jwf the
 * compressing path. Both bind the state to the same input buffer, with an empty window.
 * ReadDecoded refills the buffer only when the state has used up its bytes. It loops on the
 * state's step until some output appears. Read and ReadAhead are built on the same refill helper.
 */
using System.IO;
using LanvoDex.Actions;
#pragma warning disable
internal class BufferedBinaryReader : BinaryReader
{
	protected int bufferOffset = 0;
	protected byte[] inputBuffer;
	protected CompressionState compressionState = new CompressionState();
	protected int bufferSize = 512;
	protected bool isCompressing = false;
	internal Stream inputStream;
	internal bool endOfInput;
	protected byte[] singleByte = new byte[1];
	internal void ResetBuffer()
	{
		bufferOffset = 0;
		inputBuffer = new byte[bufferSize];
	}
	public virtual int GetBufferOffset()
	{
		return bufferOffset;
	}
	public virtual void SetBufferOffset(int value)
	{
		bufferOffset = value;
	}
	public virtual long GetTotalInput()
	{
		return compressionState.jvq;
	}
	public virtual long GetTotalOutput()
	{
		return compressionState.jvu;
	}
	public BufferedBinaryReader(Stream stream) : base(stream)
	{
		ResetBuffer();
		inputStream = stream;
		compressionState.jwb();
		isCompressing = false;
		compressionState.jvn = inputBuffer;
		compressionState.jvo = 0;
		compressionState.jvp = 0;
	}
	/// <summary>
	/// The bufferSize argument goes only to jwf; ResetBuffer still sizes inputBuffer from the
	/// field, which is 512.
	/// </summary>
	public BufferedBinaryReader(Stream stream, int bufferSize) : base(stream)
	{
		ResetBuffer();
		inputStream = stream;
		compressionState.jwf(bufferSize);
		isCompressing = true;
		compressionState.jvn = inputBuffer;
		compressionState.jvo = 0;
		compressionState.jvp = 0;
	}
	public override int Read()
	{
		if (ReadDecoded(singleByte, 0, 1) == -1)
		{
			return -1;
		}
		return singleByte[0] & 0xFF;
	}
	/// <summary>
	/// Returns the count of bytes written into buffer. It returns -1 once input has ended and
	/// nothing was produced. For example, with length 10 and jvt left at 4, it returns 6.
	/// </summary>
	public int ReadDecoded(byte[] buffer, int offset, int length)
	{
		if (length == 0)
		{
			return 0;
		}
		int result;
		compressionState.jvr = buffer;
		compressionState.jvs = offset;
		compressionState.jvt = length;
		do
		{
			// Refill only when every buffered input byte has been used. A -1 from adqo means end
			// of stream, so the count is set to 0 and no further reads are tried.
			if (compressionState.jvp == 0 && !endOfInput)
			{
				compressionState.jvo = 0;
				compressionState.jvp = RandomSource.adqo(inputStream, inputBuffer, 0, bufferSize);
				if (compressionState.jvp == -1)
				{
					compressionState.jvp = 0;
					endOfInput = true;
				}
			}
			if (isCompressing)
			{
				result = compressionState.jwg(bufferOffset);
			}
			else
			{
				result = compressionState.jwc(bufferOffset);
			}
			// A -5 result after input has ended means there is nothing more to decode, so it
			// counts as end of data rather than an error.
			if (endOfInput && result == -5)
			{
				return -1;
			}
			// Any result other than 0 or 1 raises a DecodeException whose message ends with jvv
			// from the state.
			if (result != 0 && result != 1)
			{
				string prefix = isCompressing ? PdfNamedAction.b("", 4) : PdfNamedAction.b("", 4);
				throw new DecodeException(prefix + PdfNamedAction.b("", 4) + compressionState.jvv);
			}
			if (endOfInput && compressionState.jvt == length)
			{
				return -1;
			}
		}
		while (compressionState.jvt == length && result == 0);
		return length - compressionState.jvt;
	}
	/// <summary>
	/// Reads at most min(count, 512) bytes straight from BaseStream into a throwaway array and
	/// returns adqo's count. For example, count 100 reads up to 100 bytes.
	/// </summary>
	public long ReadAhead(long count)
	{
		int size = 512;
		if (count < size)
		{
			size = (int)count;
		}
		byte[] buffer = new byte[size];
		return RandomSource.adqo(BaseStream, buffer, 0, buffer.Length);
	}
	public override void Close()
	{
		inputStream.Close();
	}
}
