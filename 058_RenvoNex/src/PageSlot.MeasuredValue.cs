// PageSlot as IMeasuredValue: its value is the page-map offset of a plain heap page header.
internal partial class PageSlot
{
	int IMeasuredValue.Height()
	{
		return Height;
	}

	ushort IMeasuredValue.PageMapOffset()
	{
		return Value;
	}

	void IMeasuredValue.PageMapOffset(ushort value)
	{
		Value = value;
	}
}
