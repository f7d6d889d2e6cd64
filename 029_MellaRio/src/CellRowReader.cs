/// <summary>
/// Forwards its four constructor arguments to BiffRecordBase3 and adds no members of its own.
/// </summary>
internal class CellRowReader : BiffRecordBase3
{
	internal CellRowReader(NativeHandle book, object parent, ExternNameRecord record, int iPosition)
		:base(book,parent, record,iPosition)
	{
	}
}
