// Descriptor (the header of heap block 0) as IMeasuredValue: the value its constructor takes from the block's
// first two bytes (kept as its revision) is the page-map offset; CreateHeaderBlock starts it at 12, the header
// size, as PageSlot starts at 2 and NibbleArray at 66.
internal partial class Descriptor
{
	ushort IMeasuredValue.PageMapOffset()
	{
		return Revision();
	}

	void IMeasuredValue.PageMapOffset(ushort value)
	{
		SetRevision(value);
	}
}
