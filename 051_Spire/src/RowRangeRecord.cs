/// <summary>
/// Pairs two ushort values in a record; the names of the pair are kept exactly as the base takes
/// them.
/// </summary>
internal class RowRangeRecord : UShortPairRecord
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RowRangeRecord"/> class.
	/// </summary>
	public RowRangeRecord(ushort indexTableID, ushort platformID)
		: base(indexTableID, platformID)
	{}
}
