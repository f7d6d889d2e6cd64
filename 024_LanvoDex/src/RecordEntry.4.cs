/// <summary>
/// Passes two integers to the base record and keeps the owning RecordStore for GetStore.
/// </summary>
internal class RecordEntry : BaseRecord,IRecordSource
{
	private RecordStore store;

	public RecordEntry(int first, int second, RecordStore owner) : base(first,second)
	{
		this.store = owner;
	}

	public RecordStore GetStore() 
	{
		return this.store;
	}
}
