using System;
using System.IO;

internal class BitmapFileHeader
{
	public const int HeaderSize = 14;
	internal uint FileSize;
	internal ushort Reserved1;
	internal ushort Reserved2;
	internal uint DataOffset;
	internal ushort Signature = 19778;

	internal BitmapFileHeader()
	{

	}

	internal void Read(BinaryReader r)
	{
		Signature = r.ReadUInt16();
		DataOffset = r.ReadUInt32();
		Reserved1 = r.ReadUInt16();
		Reserved2 = r.ReadUInt16();
		FileSize = r.ReadUInt32();
	}

	internal void Write(BinaryWriter bw)
	{
		bw.Write((short)Signature);
		bw.Write((int)DataOffset);
		bw.Write((short)Reserved1);
		bw.Write((short)Reserved2);
		bw.Write((int)FileSize);
	}
}

internal class IntRange
{
	private readonly int _start;
	private readonly int _end;

	public IntRange(int start, int end)
	{
		_end = end;
		_start = start;
	}

	public int Start
	{
		get
		{
			return _start;
		}
	}

	public int End
	{
		get
		{
			return _end;
		}
	}

	public bool IsEqualTo(IntRange other)
	{
		if (ReferenceEquals(null, other)) return false;
		if (ReferenceEquals(this, other)) return true;
		if (other._end != _end) return false;
		return other._start == _start;
	}

	public override bool Equals(object obj)
	{
		if (ReferenceEquals(null, obj)) return false;
		if (ReferenceEquals(this, obj)) return true;
		if (obj.GetType() != typeof(IntRange)) return false;
		return IsEqualTo((IntRange)obj);
	}

	public override int GetHashCode()
	{
		return (_end * 397) ^ _start;
	}
}

internal class PaddedRecord
{
	internal byte Format;
	internal byte Flags;
	internal byte[] Data;

	internal static PaddedRecord ReadFrom(BigEndianReader2 r, int dataLength, int size)
	{
		if (size < PaddedLength(dataLength))
		{ throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9)); }

		PaddedRecord h = new PaddedRecord();

		h.Flags = (byte)r.ReadByteValue();
		h.Format = (byte)r.ReadByteValue();
		h.Data = r.ReadByteArray(dataLength);

		r.BaseStream.Position += size - PaddedLength(dataLength);

		return h;
	}

#if LANVODEX_062_UNNAMED_DECLS // PaddedRecord.WriteTo: called by no file (PaddedRecord is named by no other built file); its big-endian writer sprṮ is held nowhere under that name
	internal void WriteTo(sprṮ writer, int size)
	{
		if (size < PaddedLength(Data.Length))
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
		}

		writer.WriteByte(Flags);
		writer.WriteByte(Format);
		writer.WriteBytes(Data);
		writer.BaseStream.Position += size - GetSize();
	}
#endif

	internal static int PaddedLength(int dataCount)
	{
		return dataCount + 2;
	}

	internal int GetSize()
	{
		return PaddedLength(Data.Length);
	}

	public PaddedRecord()
	{
	}
}
