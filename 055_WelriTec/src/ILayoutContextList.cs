/// <summary>
/// Indexed list of layout contexts, read through Count and GetItem.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal interface ILayoutContextList : LayoutContext
{
	int Count();
	LayoutContext GetItem(int index);
}
