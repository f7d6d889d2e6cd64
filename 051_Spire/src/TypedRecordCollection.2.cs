/// <summary>
/// Wraps spreb's base calls as IndexOf, Insert, GetItem and SetItem typed to sprfh; GetItem returns
/// null for any stored object that is not sprfh.
/// </summary>
internal class TypedRecordCollection : spreb
{
	public TypedRecordCollection(sprf9 owner) : base(owner)
	{
	}

	public int IndexOf(sprfh record)
	{
		return base.a(record);
	}

	public void Insert(int index, sprfh record)
	{
		base.b(index, record);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprfh GetItem(int index)
	{
		return base.a(index) as sprfh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetItem(int index, sprfh record)
	{
		base.a(index, record);
	}
}
