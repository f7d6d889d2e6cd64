/// <summary>
/// Holds a count alongside a single Entry value.
/// </summary>
internal struct TaggedValue
{
	public int Count;

	public Entry Entries;
}
