/// <summary>
/// Groups an object reference, an unsigned offset and an array of child entries.
/// </summary>
internal struct IndexEntry
{
	public ObjectRef Header;

	public uint Offset;

	public ChildEntry[] Items;
}
