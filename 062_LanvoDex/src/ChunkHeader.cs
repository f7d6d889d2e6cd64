/// <summary>
/// Reads and writes a 12-byte big-endian header made of a 32-bit Offset, a 16-bit Size and three
/// 16-bit fields. Read skips those three fields and Write recomputes them from Size. IsReady
/// accepts only the two constant Offset values, and only with a nonzero Size.
/// </summary>
internal class ChunkHeader
{
	private const int TrueTypeVersion = 65536;

	private const int OpenTypeVersion = 1330926671;

	public ushort Size;

	public int Offset;

	internal bool IsReady()
	{
		if (Offset != TrueTypeVersion && Offset != OpenTypeVersion)
		{
			return false;
		}
		return Size > 0;
	}

	public static ChunkHeader Read(BigEndianReader2 A_0)
	{
		ChunkHeader header = new ChunkHeader();
		header.Offset = A_0.ReadInt32();
		header.Size = A_0.ReadUInt16();
		A_0.ReadUInt16();
		A_0.ReadUInt16();
		A_0.ReadUInt16();
		return header;
	}

	public void Write(BigEndianWriter A_0)
	{
		A_0.WriteInt32(Offset);
		A_0.WriteUInt16((int)Size);
		ushort entrySelector = 0;
		ushort searchRange = 1;
		// For Size 10 the loop stops at searchRange 8 and entrySelector 3, so 128, 3 and 160 − 128
		// = 32 are written.
		while (searchRange < (Size >> 1))
		{
			entrySelector++;
			searchRange <<= 1;
		}
		searchRange <<= 4;
		ushort rangeShift = (ushort)(Size * 16 - searchRange);
		A_0.WriteUInt16((int)searchRange);
		A_0.WriteUInt16((int)entrySelector);
		A_0.WriteUInt16((int)rangeShift);
	}
}
