/*
 * A list of LayoutContext3 items with no members beyond the base list.
 */
using System.Collections.Generic;

internal class ItemList : List<LayoutContext3>
{
	public ItemList()
		: base()
	{
	}
}
