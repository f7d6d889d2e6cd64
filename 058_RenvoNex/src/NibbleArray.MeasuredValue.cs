// NibbleArray as IMeasuredValue: its width is the page-map offset of a heap page header that carries the
// fill-level bitmap.
internal partial class NibbleArray
{
	int IMeasuredValue.Height()
	{
		return Height;
	}

	ushort IMeasuredValue.PageMapOffset()
	{
		return Width;
	}

	void IMeasuredValue.PageMapOffset(ushort value)
	{
		Width = value;
	}
}
