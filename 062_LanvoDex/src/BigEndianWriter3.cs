// The big-endian stream writer 015's TrueType table code builds as `new BigEndianWriter3(stream, ownsStream)`.
// Its members are those of 062's stream-based BigEndianWriter (src/BigEndianWriter.3.cs, not compiled: the
// build's BigEndianWriter is the in-memory one) with the (Stream, bool) form of 015's BigEndianWriter4, plus
// the TrueType value forms the callers write (F2Dot14, Fixed, LONGDATETIME, tags).
using System;
using System.IO;
using System.Text;

internal class BigEndianWriter3 : IDisposable
{
	private readonly BinaryWriter writer;

	private readonly bool ownsStream;

	public BigEndianWriter3(Stream A_0)
		: this(A_0, false)
	{
	}

	public BigEndianWriter3(Stream A_0, bool A_1)
	{
		writer = new BinaryWriter(A_0);
		ownsStream = A_1;
	}

	public Stream BaseStream
	{
		get
		{
			return writer.BaseStream;
		}
	}

	// the stream position (015 CmapTable rewrites the subtable length at 2; FontTable.WriteTable pads to 4 from it)
	public long Position
	{
		get
		{
			return writer.BaseStream.Position;
		}
		set
		{
			writer.BaseStream.Position = value;
		}
	}

	public void WriteInt32(int A_0)
	{
		writer.Write(BitZalnenor.SwapBytes(A_0));
	}

	public void WriteUInt32(uint A_0)
	{
		writer.Write(BitZalnenor.SwapBytes(A_0));
	}

	public void WriteInt16(int A_0)
	{
		writer.Write(BitZalnenor.SwapBytes((short)A_0));
	}

	public void WriteUInt16(int A_0)
	{
		writer.Write(BitZalnenor.SwapBytes((ushort)A_0));
	}

	public void WriteShortValue(short A_0)
	{
		WriteInt16(A_0);
	}

	public void WriteUShortValue(ushort A_0)
	{
		WriteUInt16(A_0);
	}

	public void WriteInt64(long A_0)
	{
		writer.Write(BitZalnenor.SwapBytes(A_0));
	}

	public void WriteByte(byte A_0)
	{
		writer.Write(A_0);
	}

	// 015 GlyfTable's name (a point's flag byte) of WriteByte
	public void Write(byte A_0)
	{
		WriteByte(A_0);
	}

	public void WriteBytes(byte[] A_0, int A_1, int A_2)
	{
		writer.Write(A_0, A_1, A_2);
	}

	public void WriteBytes(byte[] A_0)
	{
		writer.Write(A_0, 0, A_0.Length);
	}

	// The first count bytes of the buffer (015 BigEndianWriter.2 WriteBytes(buffer, count); 015 GlyfTable2 copies glyphs through it).
	public void WriteBytes(byte[] A_0, int A_1)
	{
		writer.Write(A_0, 0, A_1);
	}

	// 2.14 signed fixed point.
	public void WriteF2Dot14(float A_0)
	{
		WriteInt16((short)Math.Round(A_0 * 16384f));
	}

	// 16.16 fixed point (Fixed).
	public void WriteSingle(float A_0)
	{
		WriteInt32((int)Math.Round(A_0 * 65536.0));
	}

	// LONGDATETIME: seconds since 1904-01-01.
	public void WriteMacDate(DateTime A_0)
	{
		WriteInt64((long)(A_0 - new DateTime(1904, 1, 1)).TotalSeconds);
	}

	public void WriteAscii(string A_0)
	{
		WriteBytes(Encoding.ASCII.GetBytes(A_0));
	}

	// A string in the named character set (015 NameTable3 writes its name records so; the reader's ReadEncodedString is the twin).
	public void WriteText(string A_0, string A_1)
	{
		WriteBytes(Encoding.GetEncoding(A_1).GetBytes(A_0));
	}

	public void Flush()
	{
		writer.Flush();
	}

	public void Dispose()
	{
		writer.Flush();
		if (ownsStream)
		{
			writer.BaseStream.Close();
		}
	}
}
