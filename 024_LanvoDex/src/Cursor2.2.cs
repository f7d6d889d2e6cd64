/// <summary>
/// Tracks an Index into a PageCollection and the pages.plc value for it. Advance increments Index
/// and refetches, and HasNext compares Index with pages.plf().
/// </summary>
internal class Cursor2
{
	public int Index;

	public PageCollection pages;

	public int current;

	public Cursor2(PageCollection pageCollection, int index, int currentValue)
	{
		pages = pageCollection;
		Index = index;
		current = currentValue;
	}

	public bool HasNext()
	{
		return pages.plf() <= Index;
	}

	public void Advance()
	{
		Index++;
		current = pages.plc(Index);
	}
}
