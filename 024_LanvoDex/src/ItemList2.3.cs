/// <summary>
/// Holds an array of page items, starting empty rather than null.
/// </summary>
internal class ItemList2
				{
					public PageItem[] Items;
					public ItemList2()
					{
						Items = new PageItem[]{};
					}
				}
