/// <summary>
/// Exposes spreb's a and b calls as Add, Insert and an sprav indexer.
/// </summary>
internal class RecordList : spreb
{
	public RecordList(sprf9 owner)
		: base(owner)
	{
	}

	public int Add(sprav record)
	{
		return base.a(record);
	}

	public void Insert(int index, sprav record)
	{
		base.b(index, record);
	}

	public sprav this[int index]
	{
		get
		{
			// Returns null for stored items that are not sprav, since as does not throw.
			return base.a(index) as sprav;
		}
		set
		{
			base.a(index, value);
		}
	}
}
