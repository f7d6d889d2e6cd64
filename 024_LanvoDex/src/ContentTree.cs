/// <summary>
/// Holds one replaceable ContentItemList, created empty by the constructor and swapped wholesale
/// through SetState.
/// </summary>
internal class ContentTree
{
	private ContentItemList state;

	public ContentTree()
	{
		SetState(new ContentItemList());
	}

	public ContentItemList GetState()
	{
		return state;
	}

	public void SetState(ContentItemList value)
	{
		state = value;
	}
}
