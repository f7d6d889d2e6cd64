/*
 * Presents a window onto another item list that starts at a stored offset, and also acts as a
 * content host that hands layout work to the innermost list it wraps. Index 0 returns the owning
 * host rather than a source item, and later indices map to the source index plus the offset. Count
 * is recomputed from the source on every call, so the window follows growth of the underlying
 * list. Before delegating layout, ArrangeItems packs the children of the last line in the first
 * nested slice so each one starts where its predecessor ends.
 */
using System;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Collections;

internal class ItemSlice : IItemList, ContentHost
{
	private IItemList source;
	private ContentHost owner;
	/// <summary>
	/// Number of leading source items the slice skips; only the three-argument constructor rejects
	/// negative values, and the Offset setter does not check them.
	/// </summary>
	private int offset;
	/// <summary>
	/// Holds the result of the last Count call, which is returned unchanged when source is null.
	/// </summary>
	private int count;

	public ItemSlice(IItemList list)
	{
		source = list;
		owner = null;
		// Starting at the source's current end makes the slice empty: Count gives source.Count() -
		// offset = 0 until items are appended to the source.
		offset = source.Count();
		count = 0;
	}

	public ItemSlice(IItemList list, ContentHost owner, int offset)
	{
		if (list == null)
			throw new ArgumentNullException("list");
		if (owner == null)
			throw new ArgumentNullException("owner");
		if (offset < 0)
			throw new ArgumentOutOfRangeException("offset", offset, "Offset must not be negative.");

		this.source = list;
		this.owner = owner;
		this.offset = offset;
	}

	internal ContentHost Owner()
	{
		return owner;
	}

	internal void Owner(ContentHost value)
	{
		owner = value;
	}

	public IItemList Root()
	{
		// Nested slices are unwrapped recursively, so layout calls reach the first list in the
		// chain that is not a slice.
		ItemSlice slice = source as ItemSlice;
		if (slice == null)
			return source;
		return slice.Root();
	}

	public ItemCollection ChildItems()
	{
		// The cast requires the wrapped source to implement ContentHost, otherwise an
		// InvalidCastException is thrown.
		return ((ContentHost)source).ChildItems();
	}

	public void ArrangeItems(DrawingContext2 context, LayoutItem item)
	{
		LayoutItem row;
		LayoutItem last;
		LayoutItem first;
		LayoutItem prev;
		LayoutItem cur;
		LayoutItem next;
		int tabCount;
		int i, j;

		if (item.get_Element() is ItemSlice && item.get_Children().Count > 0)
		{
			row = item.get_Children()[0];

			if (row.get_Element() is ItemSlice && row.get_Children().Count > 0)
			{
				// Find last line and save its data to perform some alignment calculations.
				last = row.get_Children()[row.get_Children().Count - 1];
				tabCount = last.get_Children().Count;

				// Packing runs only when the last line has children, its first child is not
				// Distributed-aligned, and its final child is a field box or text range.
				if ((tabCount > 0)
					&& last.get_Children()[0].get_Alignment() != Spire.Layouting.HorizontalAlignment.Distributed
					&& (last.get_Children()[tabCount - 1].get_Element() is FieldBox ||
						last.get_Children()[tabCount - 1].get_Element() is WelriTec.Fields.TextRange))
				{
					// Every child of the line is locked before any bounds are rewritten.
					for (j = 0; j < last.get_Children().Count; j++)
						last.get_Children()[j].set_IsLocked(true);

					first = last.get_Children()[0];

					// Reduce the width of the first line
					first.set_Bounds(new RectangleF(first.get_Bounds().X, first.get_Bounds().Y, first.get_Bounds().Width - Convert.ToSingle(first.get_Index() * first.get_Spacing()),
						first.get_Bounds().Height));

					for (i = 1; i < last.get_Children().Count; i++)
					{
						prev = last.get_Children()[i - 1];
						cur = last.get_Children()[i];

						// A child that floats, or one that sits next to a floating table or
						// picture, keeps its bounds and is skipped.
						if (prev.get_Element() is WelriTec.Table &&
							((WelriTec.Table)prev.get_Element()).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
							continue;
						if (cur.get_Element() is WelriTec.Table &&
							((WelriTec.Table)cur.get_Element()).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
							continue;
						if (prev.get_Element() is WelriTec.Fields.DocPicture &&
							((WelriTec.Fields.DocPicture)prev.get_Element()).TextWrappingStyle != TextWrappingStyle.Inline)
							continue;
						if (cur.get_Element() is WelriTec.Fields.DocPicture &&
							((WelriTec.Fields.DocPicture)cur.get_Element()).TextWrappingStyle != TextWrappingStyle.Inline)
							continue;

						RectangleF rc = cur.get_Bounds();
						float curT = rc.Width;
						float curL;
						if (cur.get_Padding() != 0)
							curL = Convert.ToSingle(cur.get_Index() * cur.get_Spacing());
						else
							curL = 0;

						// Example: cur has width 30, Index 2, Spacing 1.5 and nonzero Padding, so
						// delta = 30 - 3 = 27; with zero Padding the width stays 30.
						float delta = (curT) - (curL);
						next = cur;

						// Each child starts at the right edge of the previous child, for example
						// prev X 10 and width 40 give X 50, so earlier adjustments carry along the
						// line.
						next.set_Bounds(new RectangleF(prev.get_Bounds().X + prev.get_Bounds().Width, cur.get_Bounds().Y, delta, cur.get_Bounds().Height));
					}
				}
			}
		}

		((ContentHost)Root()).ArrangeItems(context, item);
	}

	public void ArrangeFromParent(DrawingContext2 context, LayoutItem item)
	{
		((ContentHost)Root()).ArrangeFromParent(context, item);
	}

	public int Count()
	{
		if (source != null)
			count = source.Count() - offset;
		return count;
	}

	public int Offset()
	{
		return offset;
	}

	internal void Offset(int value)
	{
		offset = value;
	}

	public ContentHost ItemAt(int index)
	{
		// Index 0 always yields the owner, so source items are reached only from index 1, at
		// source position index + offset.
		if (index == 0)
			return owner;
		return source.ItemAt(index + offset);
	}
}
