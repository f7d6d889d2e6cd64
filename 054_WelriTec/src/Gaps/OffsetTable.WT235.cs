// Written from its callers for WT235 (session 28): RecordEntry names OffsetTable for the counted Int32 array after its 34-byte
// header (firstCount entries of 4 bytes, read from and written back to bytes, sized by oyz), as twin 055 FontEntryRecord's
// EntryList (EntryItemSize 4). The other classes of this name (the 64-step constants, 055's Escher offset/length table,
// OffsetTable.2's LayoutCell CP table) are out.
using System;

internal class OffsetTable
{
	private int[] items = new int[0];

	internal int oyz()
	{
		return items.Length * 4;
	}

	internal void __n5feceb66ffc86f38d952786c(byte[] data)
	{
		items = new int[data.Length / 4];
		Buffer.BlockCopy(data, 0, items, 0, items.Length * 4);
	}

	internal int __n5feceb66ffc86f38d952786c(byte[] target, int offset)
	{
		int size = items.Length * 4;
		Buffer.BlockCopy(items, 0, target, offset, size);
		return size;
	}
}
