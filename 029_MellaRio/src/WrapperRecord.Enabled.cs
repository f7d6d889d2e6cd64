internal partial class WrapperRecord
{
	internal bool Enabled;

	internal CellFormat7 Source;

	/// <summary>
	/// Returns Source.Rules(); Source must be non-null, as the constructor sets it.
	/// </summary>
	internal FontFormat Snapshot()
	{
		return Source.Rules();
	}

	internal WrapperRecord(Workbook2 book)
	{
		Source = new CellFormat7(book);
	}
}
