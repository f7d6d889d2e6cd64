// Written from its callers (PropertyList, ShapeZOrderWriter, CodeNameTables, BinarySerializer, RecordState;
// ListStr as BookmarkTable): the sorted keyed table with a (bool) constructor that
// no folder declares. The built fragments CaseInsensitiveSortedList/KeyedSortedList/SortedItemList/SortedIndexList/
// OrdinalSortedList (054, 055) held only its default constructor `: this(true)`; twins KindCatalog/ImageEncoder construct
// the name lookups (file extensions) with false, the name-keyed tables with true: true keeps keys case-sensitive, false
// ignores case (the code's own CaseInsensitiveComparer). Keys are strings or ints (BinarySerializer keys its records by code).
global using BookmarkTable = AttributeMap;

using System.Collections;

internal partial class AttributeMap : SortedList
{
	public AttributeMap() : this(true)
	{
	}

	public AttributeMap(bool caseSensitive)
		: base(caseSensitive ? Comparer.DefaultInvariant : CaseInsensitiveComparer.Instance)
	{
	}

	internal int qbx()
	{
		return this.Count;
	}

	internal object qby(object key)
	{
		return this[key];
	}

	internal void qca(object key, object value)
	{
		this[key] = value;
	}

	internal void qcb()
	{
		this.Clear();
	}

	internal object qcb(int index)
	{
		return this.GetKey(index);
	}

	internal object qce(int index)
	{
		return this.GetByIndex(index);
	}
}
