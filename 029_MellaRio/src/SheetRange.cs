internal partial class SheetRange
{
	internal int SheetIndex;

	internal int FirstRow;

	internal int LastRow;

	/// <summary>
	/// Overwrites the sheet index and both row bounds with the values from source.
	/// </summary>
	internal void CopyFrom(SheetRange source)
	{
		SheetIndex = source.SheetIndex;
		FirstRow = source.FirstRow;
		LastRow = source.LastRow;
	}
}
