// Written from its callers (for the sheet's cell store Allocator, the sort ScreenModel, the page renderer
// ImageRenderer, the .xls writer CacheWriter and reader RecordParser4, the picture link of DrawingObject and the .xlsx reader
// WorksheetReader6): the sheet's hyperlink list (RangeCollection.cs) under the hashed names these callers give its members.
internal partial class RangeCollection
{
	// The link at an index.
	internal Hyperlink aqyr(int index)
	{
		return this[index];
	}

	// A link read from a file: the reader's AddOrFindRange (an in-book or file location, no cell text set).
	internal int aqyr(int firstX, int firstY, int countX, int countY, string address)
	{
		return AddOrFindRange(firstX, firstY, countX, countY, address);
	}

	// Drops the link at an index from the list (the cells are cleared by the caller).
	internal void aqys(int index)
	{
		RemoveRangeAt(index);
	}

	// A HLINK record's body.
	internal void aqyt(byte[] data)
	{
		ParseRecord(data);
	}
}
