/*
 * Keeps one cell reference per level, each bound to the context's document; GetOrAdd creates
 * entries on demand and Find searches them linearly. MatchesOwner compares a level's current font
 * with the document's display.
 */
using System;
using System.Collections;

internal class PageCollection : CollectionBase
{
	internal PageCollection(SheetContext context)
	{
		this.context = context;
	}

	SheetContext context;

	public CellRef GetOrAdd(int level)
	{
		CellRef cellRef = this.Find(level);
		if (cellRef == null)
		{
			// New entries are appended, so list order follows first request rather than level.
			cellRef = new CellRef(context.GetDocument(), level);
			this.InnerList.Add(cellRef);
		}
		return cellRef;
	}

	internal CellRef Find(int level)
	{
		foreach (CellRef cellRef in List)
		{
			if (cellRef.Level == level)
			{
				return cellRef;
			}
		}
		return null;
	}

	internal CellRef GetAt(int index)
	{
		return (CellRef)InnerList[index];
	}

	internal bool MatchesOwner(int level)
	{
		FontInfo2 font = this.FindDetail(level);
		if (font == null)
			return false;
		// With no resolved display, any level that has a current font counts as a match.
		if (context.GetDocument().ResolveDisplay() == null)
		{
			return true;
		}
		return font.Index() == context.GetDocument().BuildDisplay().Index();
	}

	internal FontInfo2 FindDetail(int level)
	{
		CellRef cellRef = this.Find(level);
		if (cellRef == null)
		{
			return null;
		}
		else
		{
			return cellRef.FindCurrent();
		}
	}

	#region Copy PageContents

	internal void CopyFrom(PageCollection source)
	{
		// Clearing first makes this a replacement, whereas the binding collection's CopyFrom
		// merges.
		InnerList.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			CellRef cellRef = new CellRef(context.GetDocument(), source.GetOrAdd(i).Level);
			cellRef.CopyFrom(source.GetOrAdd(i));
			InnerList.Add(cellRef);
		}
	}
	#endregion
}
