/// <summary>
/// Pairs an integer index with a LogFont value.
/// </summary>
internal struct EntryPayload
{
	public int Index;
	public LogFont Value;
}
