using System;

/// <summary>
/// Offsets always holds count + 1 entries, so entry i spans Offsets[i] to Offsets[i + 1].
/// </summary>
internal class OffsetTable
{
	readonly ushort tag;
	ushort count;
	uint[] offsets;

	public OffsetTable(ushort tag, ushort count)
	{
		this.tag = tag;
		this.count = count;
		offsets = new uint[count + 1];
	}

	public uint[] Offsets
	{
		get { return offsets; }
	}

	public ushort Tag
	{
		get { return tag; }
	}

	public ushort Count
	{
		get { return count; }
	}

	// The heap page map's cFree (read from byte 2, written after the count).
	public ushort FreeCount()
	{
		return tag;
	}

	public void AddSlot()
	{
		count++;
		// Grows by one slot and keeps the existing offsets; the new last slot starts at 0.
		var grown = new uint[count + 1];
		offsets.CopyTo(grown, 0);
		offsets = grown;
	}
}
