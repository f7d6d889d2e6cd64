/// <summary>
/// Writes values to a wrapped stream most significant byte first. WriteUInt16 and WriteUInt162 each
/// write the high byte and then the low byte. WriteInteger writes the low A_0 bytes of A_1, so
/// A_0=3 and A_1=0x0A0B0C give 0A 0B 0C, and an A_0 of zero or less writes nothing. Position,
/// Length and Seek pass straight to the stream, and IsAtEnd is true once the position reaches the
/// length. Dispose closes the stream only when closeOnDispose is set, and the one-argument
/// constructor sets it.
/// </summary>
internal class BigEndianWriter2 : System.IDisposable
{
	private System.IO.Stream stream;

	private bool closeOnDispose;

	public BigEndianWriter2(System.IO.Stream A_0)
		: this(A_0, true)
	{
	}

	public BigEndianWriter2(System.IO.Stream A_0, bool A_1)
	{
		stream = A_0;
		closeOnDispose = A_1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long Position()
	{
		return stream.Position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long Length()
	{
		return stream.Length;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsAtEnd()
	{
		return Position() > Length() - 1;
	}

	public void Seek(long A_0)
	{
		stream.Seek(A_0, System.IO.SeekOrigin.Begin);
	}

	public void WriteByte(byte A_0)
	{
		stream.WriteByte(A_0);
	}

	public void WriteUInt162(ushort A_0)
	{
		stream.WriteByte((byte)(A_0 >> 8));
		stream.WriteByte((byte)A_0);
	}

	public void WriteUInt16(ushort A_0)
	{
		stream.WriteByte((byte)(A_0 >> 8));
		stream.WriteByte((byte)A_0);
	}

	public void WriteByte2(byte A_0)
	{
		stream.WriteByte(A_0);
	}

	public void WriteInteger(int A_0, int A_1)
	{
		for (int remaining = A_0; remaining-- > 0; )
		{
			stream.WriteByte((byte)(A_1 >> 8 * remaining));
		}
	}

	public void WriteBytes(byte[] A_0)
	{
		stream.Write(A_0, 0, A_0.Length);
	}

	void System.IDisposable.Dispose()
	{
		if (closeOnDispose)
		{
			stream.Close();
		}
	}
}
