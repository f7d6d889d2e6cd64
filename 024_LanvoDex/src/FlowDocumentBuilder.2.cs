/*
 * Turns a flat ElementBuffer of positioned page elements into a tree of nested ContainerElements
 * whose orientation flag flips at each level. BuildLayout stores the buffer in layoutFactory,
 * which every neighbour query below reads, so it must be set before the other methods run.
 * LayoutItems groups each item with the neighbours chosen by GetBlock, CollectNeighbours and
 * FindNeighbours, recursing into each group. ArrangeContainer then rebuilds every container
 * bottom-up.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class FlowDocumentBuilder
{
	internal FlowDocumentBuilder()
	{
		layoutFactory = new ElementBuffer();
	}

	internal ContainerElement BuildLayout(ElementBuffer buffer)
	{
		// Replaces the buffer created by the constructor, so all later Find calls search this
		// buffer.
		layoutFactory = buffer;
		ContainerElement obj = new ContainerElement(false);
		LayoutItems(obj, layoutFactory.GetSortedItems(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false), false);
		obj.UpdateBounds();
		ArrangeContainer(obj);
		return obj;
	}

	private void LayoutItems(ContainerElement parent, ElementBlock2 items, bool vertical)
	{
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)enumerator.Current;
				ContainerElement container = null;
				ElementBlock2 block = GetBlock(item, items, vertical);
				// An item with no neighbours, or a selected FlowElement, is placed directly in the
				// parent; otherwise its neighbours get their own sub-container with the opposite
				// orientation.
				if (block.IsEmpty() || (item.GetElement() is FlowElement && ((FlowElement)item.GetElement()).IsSelected()))
				{
					parent.Add(item.GetElement());
					item.Detach();
				}
				else
				{
					container = new ContainerElement(!vertical);
					LayoutItems(container, block, !vertical);
					parent.Add(container);
				}
				// The item joins the sub-container it opened unless it is a page break, and a
				// detached item is not placed a second time.
				if (!(item.GetElement() is PageBreakElement) && container != null)
				{
					container.Add(item.GetElement());
					item.Detach();
				}
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Post-order: child containers are rebuilt before their parent.
	/// </summary>
	private void ArrangeContainer(ContainerElement container)
	{
		IEnumerator enumerator = container.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem current = (LayoutItem)enumerator.Current;
				if (current.GetElement() is ContainerElement)
				{
					ArrangeContainer((ContainerElement)current.GetElement());
				}
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		RebuildContainer(container);
	}

	/// <summary>
	/// Empties the container into a list, detaching each item, then updates bounds and re-adds the
	/// same elements in their original order.
	/// </summary>
	private void RebuildContainer(ContainerElement container)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		IEnumerator enumerator = container.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem obj = (LayoutItem)enumerator.Current;
				arrayList.Add(obj.GetElement());
				obj.Detach();
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		container.UpdateBounds();
		container.AddElements(arrayList);
	}

	/// <summary>
	/// In horizontal mode the neighbour block is grown by querying everything inside the union of
	/// its bounds and the item's bounds. A candidate is accepted only if it holds strictly more
	/// items than the block and strictly fewer than items, so the loop ends. Example: block 2,
	/// items 6, candidate 4 is accepted; a later candidate of 6 is rejected and the loop stops.
	/// </summary>
	private ElementBlock2 GetBlock(LayoutItem item, ElementBlock2 items, bool vertical)
	{
		ElementBlock2 block = CollectNeighbours(item, items, vertical);
		if (vertical || block.IsEmpty())
		{
			return block;
		}
		bool grown;
		do
		{
			grown = false;
			RectangleF bounds = block.GetBounds();
			bounds = RectangleF.Union(bounds, item.GetElement().Bounds());
			ElementBlock2 candidate = layoutFactory.FindInRectangle(bounds);
			if (candidate == null)
			{
				break;
			}
			candidate.IntersectWith(items);
			if (block.GetCount() < candidate.GetCount() && candidate.GetCount() < items.GetCount())
			{
				grown = true;
				block = candidate;
			}
		}
		while (grown);
		return block;
	}

	private ElementBlock2 CollectNeighbours(LayoutItem item, ElementBlock2 items, bool vertical)
	{
		ElementBlock2 block = new ElementBlock2();
		// Direction 0 and 1 search both sides, with the axis flipped relative to the caller.
		for (int direction = 0; direction < 2; direction++)
		{
			block.AddRange(FindNeighbours(item, items, !vertical, direction));
		}
		return block;
	}

	private void SortBlock(ElementBlock2 block, bool vertical, int direction)
	{
		// Direction 0 sorts ascending by Right or Bottom; direction 1 sorts descending by Left or
		// Top.
		bool ascending = direction == 0;
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension;
		if (vertical)
		{
			dimension = direction == 0 ? LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Right : LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left;
		}
		else
		{
			dimension = direction == 0 ? LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bottom : LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top;
		}
		block.Sort(dimension, ascending);
	}

	private ElementBlock2 FindNeighbours(LayoutItem item, ElementBlock2 items, bool vertical, int direction)
	{
		ElementBlock2 block;
		// Not vertical: searches above (direction 1) or below (direction 0), reaching to the
		// bottom of the current items' bounds; vertical: searches left or right across the full
		// buffer width.
		if (!vertical)
		{
			RectangleF bounds = items.GetBounds();
			if (direction != 0)
			{
				block = layoutFactory.FindAbove(item, Math.Abs(item.GetElement().Bounds().Top - bounds.Bottom), 0f);
			}
			else
			{
				block = layoutFactory.FindBelow(item, Math.Abs(bounds.Bottom - item.GetElement().Bounds().Bottom), 0f);
			}
		}
		else if (direction != 0)
		{
			block = layoutFactory.FindLeft(item, 0f, layoutFactory.Bounds().Width);
		}
		else
		{
			block = layoutFactory.FindRight(item, 0f, layoutFactory.Bounds().Width);
		}
		// Drops hits that do not overlap the item on the other axis, then keeps only members of
		// items.
		block.RemoveRange(GetNonOverlapping(item, vertical, block));
		block.IntersectWith(items);
		if (!block.IsEmpty())
		{
			SortBlock(block, vertical, direction);
		}
		return block;
	}

	/// <summary>
	/// Returns the items that do not overlap item vertically when vertical is true, or horizontally
	/// when it is false.
	/// </summary>
	private static ElementBlock2 GetNonOverlapping(LayoutItem item, bool vertical, ElementBlock2 items)
	{
		ElementBlock2 result = new ElementBlock2();
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem current = (LayoutItem)enumerator.Current;
				bool outside = vertical ? !ElementMath.OverlapsVertically(current.GetElement(), item.GetElement()) : !ElementMath.OverlapsHorizontally(current.GetElement(), item.GetElement());
				if (outside)
				{
					result.Add(current);
				}
			}
			return result;
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}
}
