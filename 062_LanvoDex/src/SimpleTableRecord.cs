/// <summary>
/// Table whose children are PathSegmentRecord items, with a declared child size of 2.
/// </summary>
internal class SimpleTableRecord : TableRecord2
{
	#region  Methods 

	protected override BinaryRecord CreateChild()
	{
		return new PathSegmentRecord();
	}

	protected override ushort ChildSize()
	{
		return 2;
	}

	#endregion
}
