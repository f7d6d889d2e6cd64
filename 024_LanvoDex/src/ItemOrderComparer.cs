/*
 * Orders SortableItem objects by their rfv values; a null or non-SortableItem argument leaves a
 * null reference and throws NullReferenceException.
 */
using System.Collections;
using System.Collections.Generic;
using System;


class ItemOrderComparer : IComparer
{
	public int Compare(object first, object second)
	{
		SortableItem obj = first as SortableItem;
		SortableItem obj2 = second as SortableItem;
		return obj.rfv.CompareTo(obj2.rfv);
	}
}
