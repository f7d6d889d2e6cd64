/*
 * Entries are read as 32-bit integers; an entry times 512 gives an offset, so 3 gives 1536.
 */
using System.IO;

internal class SectorRecord : RecordBase2
{
	private const int RecordSize = 4;

	internal SectorRecord()
		: base(4)
	{
	}

	internal int GetSectorOffset(int index)
	{
		return (int)dlr(index) * 512;
	}

	protected override object afcv(BinaryReader reader)
	{
		return reader.ReadInt32();
	}
}
