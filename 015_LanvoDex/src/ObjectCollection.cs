/*
 * Stores CollectionItem objects in CollectionBase's inner list, and Item casts them back on read.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal partial class ObjectCollection : CollectionBase
{
	public void Add(CollectionItem item)
	{
		base.List.Add(item);
	}

	public CollectionItem Item(int index)
	{
		return (CollectionItem)base.List[index];
	}
}
