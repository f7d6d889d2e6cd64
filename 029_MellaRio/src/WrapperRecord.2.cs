internal partial class WrapperRecord
{
	internal bool Enabled;

	internal SheetShape Source;

	internal FontFormat Snapshot()
	{
		return Source.ChildShapes();
	}

	internal WrapperRecord(Workbook2 book)
	{
		Source = new SheetShape(book);
	}
}
