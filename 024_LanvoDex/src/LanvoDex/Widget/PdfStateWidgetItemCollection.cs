/*
 * Stores state widget items in the base collection's list, with a range-checked typed indexer and
 * internal lookup and add.
 */
using System;
using LanvoDex.Actions;

namespace LanvoDex.Widget
{
	public class PdfStateWidgetItemCollection : PdfCollection
	{
		public PdfStateWidgetItem this[int index]
		{
			get
			{
				int num = 7;
				// Any index outside 0 to Count minus 1 throws here instead of reaching the list.
				if (index < 0 || index >= base.Count)
				{
					throw new IndexOutOfRangeException(PdfNamedAction.DecodeString("４彏彙彂彋彭彅彋彚彅磳⹝⹓", num));
				}
				// The as cast yields null for any stored entry that is not a PdfStateWidgetItem.
				return base.List[index] as PdfStateWidgetItem;
			}
		}

		internal int FindItemIndex(PdfStateWidgetItem item)
		{
			return base.List.IndexOf(item);
		}

		internal void AddItem(PdfStateWidgetItem item)
		{
			int num = 18;
			// A null item is rejected before it is added.
			if (item == null)
			{
				throw new NullReferenceException(PdfNamedAction.DecodeString("Щ㉯㉿㉁㉏", num));
			}
			base.List.Add(item);
		}
	}
}
