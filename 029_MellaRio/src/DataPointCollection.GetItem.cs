// Written from its callers: the other names under which GradientFill's stop list is read and filled
// (GradientFill, TrackCodec, the .xls and .xlsx gradient readers and writers): GetItem, GetAt, Get and ampd(index) are the
// indexer, Add and ampd(stop) are Append (FillStyle's copy of the list, StyleCollection3, read its stops by the indexer).
internal partial class DataPointCollection
{
	internal ColorTint GetItem(int index)
	{
		return this[index];
	}

	internal ColorTint GetAt(int index)
	{
		return this[index];
	}

	internal ColorTint Get(int index)
	{
		return this[index];
	}

	internal ColorTint ampd(int index)
	{
		return this[index];
	}

	internal void Add(ColorTint tint)
	{
		Append(tint);
	}

	internal void ampd(ColorTint tint)
	{
		Append(tint);
	}
}
