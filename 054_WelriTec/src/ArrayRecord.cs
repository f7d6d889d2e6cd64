/*
 * Stores one fixed-width array of entries as raw bytes behind a 6-byte header holding the count,
 * the allocated count and the entry size, each 16 bits. Each typed constructor packs one kind of
 * array into the buffer with a BinaryWriter, and the matching Read method unpacks it the same way.
 * Nothing records which kind was stored, so callers must pair each Read method with the layout
 * that wrote the data. ReadFrom and WriteTo move the header and buffer through a stream. Bound
 * values mark a reference by setting the top bit of the 32-bit value when the value lies in
 * 0..127.
 */
using WelriTec;
using WelriTec.Fields.Shape;
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class ArrayRecord : DataRecord
{
	private const int RawReferenceFlag = -2147483648;

	/// <summary>
	/// Number of entries in data. Every Read method sizes its result array from this.
	/// </summary>
	private int count;

	/// <summary>
	/// Written back in the header. The constructors set it equal to count.
	/// </summary>
	private int allocatedCount;

	/// <summary>
	/// Bytes per entry. data always holds count * entrySize bytes.
	/// </summary>
	private int entrySize;

	private byte[] data;

	/// <summary>
	/// Leaves the entry fields at their defaults until ReadFrom fills them.
	/// </summary>
	internal ArrayRecord(int A_0, int A_1) : base(A_0, A_1)
	{
	}

	/// <summary>
	/// With 3 entries of 8 bytes, the buffer is 24 bytes and the size given to the base is 30.
	/// </summary>
	private ArrayRecord(int A_0, int A_1, int A_2) : base(A_0, ArrayRecord.ComputeSize(A_1, A_2))
	{
		this.count = A_1;
		this.allocatedCount = A_1;
		this.entrySize = A_2;
		this.data = new byte[this.entrySize * this.count];
	}

	/// <summary>
	/// Header of 6 bytes (three 16-bit fields) plus the payload.
	/// </summary>
	private static int ComputeSize(int A_0, int A_1)
	{
		return 6 + A_0 * A_1;
	}

	/// <summary>
	/// Each 8-byte entry is the key passed through KeyConverter, followed by the value.
	/// </summary>
	internal ArrayRecord(int A_0, KeyValueRecord[] A_1) : this(A_0, A_1.Length, 8)
	{
		// A MemoryStream over an existing array cannot grow, so writing more than count *
		// entrySize bytes would throw instead of resizing the buffer.
		using (MemoryStream memoryStream = new MemoryStream(this.data))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < A_1.Length; i++)
			{
				binaryWriter.Write(KeyConverter.Convert(A_1[i].Key));
				binaryWriter.Write(A_1[i].Value);
			}
		}
	}

	/// <summary>
	/// Each 12-byte entry holds offset, length and index, in that order, matching
	/// ReadTripleRecords.
	/// </summary>
	internal ArrayRecord(int A_0, RecordLocation[] A_1) : this(A_0, A_1.Length, 12)
	{
		using (MemoryStream memoryStream = new MemoryStream(this.data))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < A_1.Length; i++)
			{
				binaryWriter.Write(A_1[i].Offset);
				binaryWriter.Write(A_1[i].Length);
				binaryWriter.Write(A_1[i].Index);
			}
		}
	}

	/// <summary>
	/// Start and end are stored as raw bound values, which gives the 8-byte layout that
	/// ReadIndexPairs decodes with FromRawValue.
	/// </summary>
	internal ArrayRecord(int A_0, ColumnBounds[] A_1) : this(A_0, A_1.Length, 8)
	{
		using (MemoryStream memoryStream = new MemoryStream(this.data))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < A_1.Length; i++)
			{
				binaryWriter.Write(ArrayRecord.ToRawValue(A_1[i].GetStart()));
				binaryWriter.Write(ArrayRecord.ToRawValue(A_1[i].GetEnd()));
			}
		}
	}

	/// <summary>
	/// Layout per entry is 1 + 1 + 2 + 2 + 2 = 8 bytes: operation byte, flags byte, then three
	/// 16-bit arguments.
	/// </summary>
	internal ArrayRecord(int A_0, ShapeEquation[] A_1) : this(A_0, A_1.Length, 8)
	{
		using (MemoryStream memoryStream = new MemoryStream(this.data))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < A_1.Length; i++)
			{
				binaryWriter.Write((byte)A_1[i].Op);
				binaryWriter.Write((byte)A_1[i].Flags);
				binaryWriter.Write((short)A_1[i].Arg1);
				binaryWriter.Write((short)A_1[i].Arg2);
				binaryWriter.Write((short)A_1[i].Arg3);
			}
		}
	}

	/// <summary>
	/// Each 36-byte entry is the flags word, two position codes and six bound values, nine 4-byte
	/// values in all. Reference state is not written per bound; ReadFlagRecords recovers it from
	/// flag bits.
	/// </summary>
	internal ArrayRecord(int A_0, FlagRecord[] A_1) : this(A_0, A_1.Length, 36)
	{
		using (MemoryStream memoryStream = new MemoryStream(this.data))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < A_1.Length; i++)
			{
				binaryWriter.Write(A_1[i].GetFlags());
				binaryWriter.Write(A_1[i].PositionX.ToCode());
				binaryWriter.Write(A_1[i].PositionY.ToCode());
				binaryWriter.Write(A_1[i].BoundA.GetValue());
				binaryWriter.Write(A_1[i].BoundB.GetValue());
				binaryWriter.Write(A_1[i].BoundC.GetValue());
				binaryWriter.Write(A_1[i].BoundD.GetValue());
				binaryWriter.Write(A_1[i].BoundE.GetValue());
				binaryWriter.Write(A_1[i].BoundF.GetValue());
			}
		}
	}

	/// <summary>
	/// Four raw bound values per entry, 16 bytes, so references keep their top-bit marker.
	/// </summary>
	internal ArrayRecord(int A_0, QuadRecord[] A_1) : this(A_0, A_1.Length, 16)
	{
		using (MemoryStream memoryStream = new MemoryStream(this.data))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < A_1.Length; i++)
			{
				QuadRecord quadRecord = A_1[i];
				binaryWriter.Write(ArrayRecord.ToRawValue(quadRecord.First));
				binaryWriter.Write(ArrayRecord.ToRawValue(quadRecord.Second));
				binaryWriter.Write(ArrayRecord.ToRawValue(quadRecord.Third));
				binaryWriter.Write(ArrayRecord.ToRawValue(quadRecord.Fourth));
			}
		}
	}

	internal ArrayRecord(int A_0, int[] A_1) : this(A_0, A_1.Length, 4)
	{
		using (MemoryStream memoryStream = new MemoryStream(this.data))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < A_1.Length; i++)
			{
				binaryWriter.Write(A_1[i]);
			}
		}
	}

	/// <summary>
	/// Each element is encoded to an int and then cut to its low 16 bits.
	/// </summary>
	internal ArrayRecord(int A_0, PathElement[] A_1) : this(A_0, A_1.Length, 2)
	{
		using (MemoryStream memoryStream = new MemoryStream(this.data))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			for (int i = 0; i < A_1.Length; i++)
			{
				int num = PathCodec.EncodePathElement(A_1[i]);
				binaryWriter.Write((ushort)num);
			}
		}
	}

	/// <summary>
	/// A record with zero data size keeps its default fields and reads nothing.
	/// </summary>
	internal override void ReadFrom(BinaryReader A_0)
	{
		if (this.GetDataSize() == 0)
		{
			return;
		}
		this.count = A_0.ReadUInt16();
		this.allocatedCount = A_0.ReadUInt16();
		this.entrySize = A_0.ReadUInt16();
		// For this header value the entry size is forced to 4 and the header count is used without
		// the consistency check.
		if (this.entrySize == 65520)
		{
			this.entrySize = 4;
		}
		else if (this.count * this.entrySize != this.GetDataSize() - 6 || !this.IsValidEntrySize(this.entrySize) || this.count == 0 || this.entrySize == 0)
		{
			// The stream is rewound to 0, so the whole record is reread as 4-byte entries with no
			// header. With a data size of 20 this gives count 5 and reads 20 bytes. The rewind
			// assumes the reader's stream starts at this record's data.
			A_0.BaseStream.Position = 0L;
			this.entrySize = 4;
			this.count = this.GetDataSize() / this.entrySize;
			this.allocatedCount = this.GetDataSize() / this.entrySize;
		}
		this.data = A_0.ReadBytes(this.count * this.entrySize);
	}

	/// <summary>
	/// When called with entrySize, as ReadFrom does, this accepts only even sizes from 2 to 36. The
	/// upper limit is tested on the field, not on the argument.
	/// </summary>
	public bool IsValidEntrySize(int A_0)
	{
		if (A_0 < 2)
		{
			return false;
		}
		if (this.entrySize > 36)
		{
			return false;
		}
		return A_0 % 2 == 0;
	}

	/// <summary>
	/// Counts are written as shorts but read as UInt16 by ReadFrom, so values up to 65535 keep
	/// their bits through a round trip.
	/// </summary>
	internal override void WriteTo(BinaryWriter A_0)
	{
		A_0.Write((short)this.count);
		A_0.Write((short)this.allocatedCount);
		A_0.Write((short)this.entrySize);
		A_0.Write(this.data);
	}

	/// <summary>
	/// An empty record yields null, not an empty array. Each entry takes 8 bytes, matching the
	/// key/value constructor.
	/// </summary>
	internal KeyValueRecord[] ReadKeyValueRecords()
	{
		if (this.count == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(this.data);
		KeyValueRecord[] result;
		try
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			KeyValueRecord[] array = new KeyValueRecord[this.count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new KeyValueRecord
				{
					Key = KeyConverter.Convert(binaryReader.ReadInt32()),
					Value = binaryReader.ReadInt32()
				};
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the 12-byte offset/length/index layout. Returns null when count is 0.
	/// </summary>
	internal RecordLocation[] ReadTripleRecords()
	{
		if (this.count == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(this.data);
		RecordLocation[] result;
		try
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			RecordLocation[] array = new RecordLocation[this.count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new RecordLocation
				{
					Offset = binaryReader.ReadInt32(),
					Length = binaryReader.ReadInt32(),
					Index = binaryReader.ReadInt32()
				};
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Two layouts are accepted. With 4-byte entries, as produced by the ReadFrom fallback, two
	/// 16-bit values are used as plain numbers. With 8-byte entries, two raw values are decoded
	/// with their reference marker.
	/// </summary>
	internal ColumnBounds[] ReadIndexPairs()
	{
		int num = 17;
		if (this.count == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(this.data);
		ColumnBounds[] result;
		try
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			ColumnBounds[] array = new ColumnBounds[this.count];
			int num2 = this.entrySize;
			if (num2 == 4)
			{
				for (int i = 0; i < array.Length; i++)
				{
					int start = binaryReader.ReadInt16();
					int end = binaryReader.ReadInt16();
					array[i] = new ColumnBounds(start, end);
				}
			}
			else if (num2 == 8)
			{
				for (int j = 0; j < array.Length; j++)
				{
					int rawStart = binaryReader.ReadInt32();
					int rawEnd = binaryReader.ReadInt32();
					array[j] = new ColumnBounds(ArrayRecord.FromRawValue(rawStart), ArrayRecord.FromRawValue(rawEnd));
				}
			}
			else
			{
				throw new InvalidOperationException(WelriTec.BookmarkStart.b("ଭ\u2b70ୱ\u2b7c\u0b7e\u0b7f\u0b69஫ந௬\u0bee௽௱఻௱\u0b7dಭ\u0c7f\u0c6f௭஻\u0c75ண\u0c7c಑\u0c70ಽढ\u0c6bఱఽ\u0c7eఱ\u0cce\u0c74ఽಫ\u0c67಩\u0c75಻ఱಱಷ", num));
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// The flags word is split into booleans. Bits 7 to 12 decide whether each of the six bounds is
	/// a reference, and both positions are always read as references. For example, flags 0x0802 set
	/// Bit1 and make BoundA a reference.
	/// </summary>
	internal FlagRecord[] ReadFlagRecords()
	{
		if (this.count == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(this.data);
		FlagRecord[] result;
		try
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			FlagRecord[] array = new FlagRecord[this.count];
			for (int i = 0; i < array.Length; i++)
			{
				FlagRecord flagRecord = new FlagRecord();
				int num = binaryReader.ReadInt32();
				flagRecord.Bit13 = ((num & 8192) != 0);
				flagRecord.Bit5 = ((num & 32) != 0);
				flagRecord.Bit4 = ((num & 16) != 0);
				flagRecord.Bit3 = ((num & 8) != 0);
				flagRecord.Bit2 = ((num & 4) != 0);
				flagRecord.Bit1 = ((num & 2) != 0);
				flagRecord.Bit0 = ((num & 1) != 0);
				flagRecord.PositionX = new ShapePosition(ArrayRecord.ReadBound(binaryReader, true).GetValue());
				flagRecord.PositionY = new ShapePosition(ArrayRecord.ReadBound(binaryReader, true).GetValue());
				flagRecord.BoundA = ArrayRecord.ReadBound(binaryReader, (num & 2048) != 0);
				flagRecord.BoundB = ArrayRecord.ReadBound(binaryReader, (num & 4096) != 0);
				flagRecord.BoundC = ArrayRecord.ReadBound(binaryReader, (num & 128) != 0);
				flagRecord.BoundD = ArrayRecord.ReadBound(binaryReader, (num & 256) != 0);
				flagRecord.BoundE = ArrayRecord.ReadBound(binaryReader, (num & 512) != 0);
				flagRecord.BoundF = ArrayRecord.ReadBound(binaryReader, (num & 1024) != 0);
				array[i] = flagRecord;
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Pairs the next 32-bit value with a reference state that the caller supplies, rather than
	/// decoding it from the value.
	/// </summary>
	private static BoundValue ReadBound(BinaryReader A_0, bool A_1)
	{
		return new BoundValue(A_0.ReadInt32(), A_1);
	}

	/// <summary>
	/// This guard tests entrySize rather than count, so a zero count with a nonzero entry size
	/// gives an empty array instead of null. The readers created in the loop share one stream, so
	/// each continues where the last stopped.
	/// </summary>
	internal QuadRecord[] ReadQuadRecords()
	{
		if (this.entrySize == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(this.data);
		QuadRecord[] result;
		try
		{
			QuadRecord[] array = new QuadRecord[this.count];
			int num = 0;
			while (num < this.count)
			{
				BinaryReader binaryReader = new BinaryReader(memoryStream);
				QuadRecord quadRecord = new QuadRecord();
				quadRecord.First = ArrayRecord.FromRawValue(binaryReader.ReadInt32());
				quadRecord.Second = ArrayRecord.FromRawValue(binaryReader.ReadInt32());
				quadRecord.Third = ArrayRecord.FromRawValue(binaryReader.ReadInt32());
				quadRecord.Fourth = ArrayRecord.FromRawValue(binaryReader.ReadInt32());
				array[num] = quadRecord;
				num++;
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// A reference 5 becomes 0x80000005. A reference of 200 or a negative reference is written
	/// unchanged, so it reads back as a non-reference.
	/// </summary>
	internal static int ToRawValue(BoundValue A_0)
	{
		int num = A_0.GetValue();
		if (!A_0.IsReference())
		{
			return num;
		}
		if (!ArrayRecord.IsInIndexRange(num))
		{
			return num;
		}
		num |= -2147483648;
		return num;
	}

	/// <summary>
	/// 0x80000005 decodes to reference 5. A value with the top bit set whose low 31 bits exceed 127
	/// stays a non-reference and keeps its full negative value.
	/// </summary>
	internal static BoundValue FromRawValue(int A_0)
	{
		if ((A_0 & -2147483648) == 0)
		{
			return new BoundValue(A_0, false);
		}
		int num = A_0 & 2147483647;
		if (!ArrayRecord.IsInIndexRange(num))
		{
			return new BoundValue(A_0, false);
		}
		return new BoundValue(num, true);
	}

	/// <summary>
	/// Only values 0..127 can carry the top-bit reference marker.
	/// </summary>
	private static bool IsInIndexRange(int A_0)
	{
		return A_0 >= 0 && A_0 <= 127;
	}

	/// <summary>
	/// Reads the 8-byte equation layout. The first byte is cast to Operation without checking its
	/// range.
	/// </summary>
	internal ShapeEquation[] ReadShapeRecords()
	{
		if (this.count == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(this.data);
		ShapeEquation[] result;
		try
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			ShapeEquation[] array = new ShapeEquation[this.count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new ShapeEquation
				{
					Op = (Operation)binaryReader.ReadByte(),
					Flags = binaryReader.ReadByte(),
					Arg1 = binaryReader.ReadInt16(),
					Arg2 = binaryReader.ReadInt16(),
					Arg3 = binaryReader.ReadInt16()
				};
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Each 16-bit value is widened without sign extension before PathCodec decodes it.
	/// </summary>
	internal PathElement[] ReadUnitRecords()
	{
		if (this.count == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(this.data);
		PathElement[] result;
		try
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			PathElement[] array = new PathElement[this.count];
			for (int i = 0; i < array.Length; i++)
			{
				int num = binaryReader.ReadUInt16();
				array[i] = PathCodec.DecodePathElement(num);
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Reads plain 32-bit integers, the layout also used by the ReadFrom fallback.
	/// </summary>
	internal int[] ReadIntArray()
	{
		if (this.count == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(this.data);
		int[] result;
		try
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			int[] array = new int[this.count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = binaryReader.ReadInt32();
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}
}
