/// <summary>
/// Forward-only index over a FontData source: it starts at -1, before the first item, and MoveNext
/// advances while Position is below aiqz() minus one.
/// </summary>
internal class ItemCursor
{
	protected FontData Items;

	protected int Position;

	public ItemCursor(FontData source)
	{
		Items = source;
		Position = -1;
	}

	public bool MoveNext()
	{
		if (Position < Items.aiqz() - 1L)
		{
			Position++;
			return true;
		}
		return false;
	}

	public int Index
	{
		get { return Position; }
	}

	public long Count
	{
		get { return Items.aiqz(); }
	}

	public FontData Source
	{
		get { return Items; }
	}
}
