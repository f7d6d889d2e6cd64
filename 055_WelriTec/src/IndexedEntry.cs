/// <summary>
/// Immutable pairing of an sprᩊ item with an integer index, both fixed at construction.
/// </summary>
internal class IndexedEntry
{
	private readonly sprᩊ item;

	private readonly int index;

	internal sprᩊ Item => item;

	internal int Index => index;

	internal IndexedEntry(sprᩊ item, int index)
	{
		this.item = item;
		this.index = index;
	}
}
