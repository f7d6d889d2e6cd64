/// <summary>
/// Supplies TableRecord2 with ObjectReferenceRecord children and reports a child size of 8.
/// </summary>
internal class RecordSpecFactory:TableRecord2
{
	protected override FieldRecord CreateChild()
	{
		return new ObjectReferenceRecord();
	}
	protected override ushort ChildSize()
	{
		return 8;
	}
}
