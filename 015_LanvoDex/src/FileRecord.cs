using System.IO;

#if LANVODEX_015_FILERECORD_COPY
// Out: no compiled user; the compiled FileRecord is 024 FileRecord.cs (A's, : RecordBase2). BinaryHelper below stays.
internal class FileRecord : SerializableBase
{
	internal Header2 header = new Header2();

	internal int kind = 0;

	private long offset = 0L;

	/// <summary>
	/// Field order here must match the writer below: header, 16-bit kind, a skipped 32-bit word,
	/// offset, another skipped word.
	/// </summary>
	protected override void SerializeBody(BinaryReader A_0)
	{
		header.Read(A_0);
		kind = BinaryHelper.ReadUInt16Value(A_0);
		BinaryHelper.ReadUInt32AsLong(A_0);
		offset = BinaryHelper.ReadUInt32AsLong(A_0);
		BinaryHelper.ReadUInt32AsLong(A_0);
	}

	protected override void SerializeBody(BinaryWriter A_0)
	{
		header.Write(A_0);
		BinaryHelper.WriteInt16FromInt(A_0, kind);
		// The two words skipped on read are always written as zero.
		BinaryHelper.WriteInt32FromLong(A_0, 0L);
		BinaryHelper.WriteInt32FromLong(A_0, offset);
		BinaryHelper.WriteInt32FromLong(A_0, 0L);
	}

	internal class Header2 : SerializableBase
	{
		private long firstValue;

		private long secondValue;

		protected override void SerializeBody(BinaryReader A_0)
		{
			// Both 32-bit values are read unsigned, so they stay non-negative in a long.
			firstValue = BinaryHelper.ReadUInt32AsLong(A_0);
			secondValue = BinaryHelper.ReadUInt32AsLong(A_0);
		}

		protected override void SerializeBody(BinaryWriter A_0)
		{
			BinaryHelper.WriteInt32FromLong(A_0, firstValue);
			BinaryHelper.WriteInt32FromLong(A_0, secondValue);
		}
	}
}

#endif

internal partial class BinaryHelper
{
	internal enum ByteOrder
	{
		LittleEndian = 1,
		BigEndian
	}

	private BinaryHelper()
	{
	}

	/// <summary>
	/// Sets the bits of A_1 in A_0 when A_2 is true, otherwise clears them.
	/// </summary>
	public static int MaskBits(int A_0, int A_1, bool A_2)
	{
		if (A_2)
		{
			return A_0 | A_1;
		}
		return A_0 & ~A_1;
	}

	/// <summary>
	/// Parallel bit count: sums adjacent 1, 2, 4, 8, 16, then 32-bit groups. Example: 0b1011 gives
	/// 3. The arithmetic shift carries the sign bit of a negative input.
	/// </summary>
	public static int CountBits(long A_0)
	{
		A_0 = (A_0 & 6148914691236517205L) + ((A_0 >> 1) & 6148914691236517205L);
		A_0 = (A_0 & 3689348814741910323L) + ((A_0 >> 2) & 3689348814741910323L);
		A_0 = (A_0 & 1085102592571150095L) + ((A_0 >> 4) & 1085102592571150095L);
		A_0 = (A_0 & 71777214294589695L) + ((A_0 >> 8) & 71777214294589695L);
		A_0 = (A_0 & 281470681808895L) + ((A_0 >> 16) & 281470681808895L);
		A_0 = (A_0 & 0xFFFFFFFFu) + ((A_0 >> 32) & 0xFFFFFFFFu);
		return (int)A_0;
	}

	public static long ReadUInt32AsLong(BinaryReader A_0)
	{
		// Masking turns a negative int into its unsigned value, e.g. -1 becomes 4294967295.
		return A_0.ReadInt32() & 0xFFFFFFFFu;
	}

	public static int ReadUInt16Value(BinaryReader A_0)
	{
		return A_0.ReadInt16() & 0xFFFF;
	}

	public static short ReadByteAsShort(BinaryReader A_0)
	{
		return (short)(A_0.ReadByte() & 0xFF);
	}

	/// <summary>
	/// Keeps only the low 32 bits; values above int range wrap.
	/// </summary>
	public static void WriteInt32FromLong(BinaryWriter A_0, long A_1)
	{
		A_0.Write((int)A_1);
	}

	public static void WriteInt16FromInt(BinaryWriter A_0, int A_1)
	{
		A_0.Write((short)A_1);
	}

	public static void WriteByteFromShort(BinaryWriter A_0, short A_1)
	{
		A_0.Write((byte)A_1);
	}

	/// <summary>
	/// Little-endian byte order, lowest byte first.
	/// </summary>
	public static byte[] ToUInt32Bytes(uint A_0)
	{
		return new byte[4]
		{
			(byte)(A_0 & 0xFFu),
			(byte)((A_0 >> 8) & 0xFFu),
			(byte)((A_0 >> 16) & 0xFFu),
			(byte)((A_0 >> 24) & 0xFFu)
		};
	}

	public static byte[] ToInt16Bytes(short A_0)
	{
		return new byte[2]
		{
			(byte)(A_0 & 0xFF),
			(byte)((A_0 >> 8) & 0xFF)
		};
	}

	public static byte[] SingleToBytes(float A_0)
	{
		// Casts the number to an integer, dropping the fraction, rather than taking its IEEE bit
		// pattern.
		uint a = (uint)A_0;
		return ToUInt32Bytes(a);
	}
}
