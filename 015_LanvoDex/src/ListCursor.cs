/// <summary>
/// Forward-only cursor over an IndexedList. Position starts at -1 so the first MoveNext reaches 0.
/// Once position is at count − 1, MoveNext returns false and leaves position unchanged.
/// </summary>
internal class ListCursor
{
	protected IndexedList list;
	protected int position;
	public ListCursor(IndexedList source)
	{
		list = source;
		position = -1;
	}
	public bool MoveNext()
	{
		if (position < list.GetCount() - 1L)
		{
			position++;
			return true;
		}
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetPosition()
	{
		return position;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public long GetCount()
	{
		return list.GetCount();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public IndexedList GetList()
	{
		return list;
	}
}
