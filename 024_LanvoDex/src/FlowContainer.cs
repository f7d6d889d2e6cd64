/*
 * Builds a tree of FlowCombinationList nodes backed by CellView cells from the container's
 * children, laying them out either left to right (flow mode) or top to bottom. BuildLayout
 * arranges and groups the children, sorts them by Left or Top, and walks them in order. For each
 * positive gap between consecutive children it adds an empty cell, and it attaches every new cell
 * to the root cell through vzd. Children that are not combinations go through AppendElement, which
 * either adds a LayoutBlockList's items to the previously appended combination held in lja or
 * creates a new cell stretched across the container's cross axis. Because lja carries over between
 * AppendElement calls, the order of the children decides what gets merged.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class FlowContainer : ElementGroup
{
	/// <summary>
	/// The mode is set only here and read through IsFlowMode, so one container never switches axis.
	/// </summary>
	internal FlowContainer(bool flowMode)
	{
		this.liz = flowMode;
	}

	internal FlowCombinationList BuildLayout()
	{
		this.ArrangeChildren();
		// The root cell is given the opposite of the flow flag, while every child cell created
		// below receives the flag itself.
		CellView rootCell = CreateCellView(this.__ne7f6c011776e8db7cd330b54(), !this.IsFlowMode());
		FlowCombinationList result = new FlowCombinationList(rootCell);
		this.GroupNestedElements();
		// An empty rectangle marks the first pass, so no gap cell is added before the first child.
		RectangleF previous = RectangleF.Empty;
		ElementList3 ordered;
		if (this.IsFlowMode())
		{
			ordered = this.BuildLineLayout(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			ordered = this.BuildLineLayout(PageElementSortDimensionEnum.Top, false);
		}
		IEnumerator enumerator = ordered.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper element = (ElementWrapper)enumerator.Current;
				if (previous != RectangleF.Empty)
				{
					float gap;
					if (this.IsFlowMode())
					{
						RectangleF current = element.GetCurrent().__ne7f6c011776e8db7cd330b54();
						// Example: previous.Right = 100 and current.Left = 130 give gap = 30, so
						// the gap cell starts at x = 100, is 30 wide and spans the container's
						// full height.
						gap = current.Left - previous.Right;
					}
					else
					{
						RectangleF current = element.GetCurrent().__ne7f6c011776e8db7cd330b54();
						gap = current.Top - previous.Bottom;
					}
					// Children that touch or overlap along the sort axis give a gap of zero or
					// less and get no gap cell.
					if (gap > 0f)
					{
						RectangleF gapArea;
						if (this.IsFlowMode())
						{
							float left = previous.Right;
							float top = this.__ne7f6c011776e8db7cd330b54().Top;
							float height = this.__ne7f6c011776e8db7cd330b54().Height;
							gapArea = new RectangleF(left, top, gap, height);
						}
						else
						{
							float left = this.__ne7f6c011776e8db7cd330b54().Left;
							float top = previous.Bottom;
							float width = this.__ne7f6c011776e8db7cd330b54().Width;
							gapArea = new RectangleF(left, top, width, gap);
						}
						CellView gapCell = CreateCellView(gapArea, this.IsFlowMode());
						gapCell.vze(true);
						gapCell.vzd(false);
						FlowCombinationList gapList = new FlowCombinationList(gapCell);
						rootCell.vzd(gapCell);
						result.Add(gapList);
					}
				}
				// previous always holds the rectangle of the child just handled, whether or not a
				// gap cell was added.
				previous = element.GetCurrent().__ne7f6c011776e8db7cd330b54();
				if ((object)element.GetCurrent() is FlowCombinationList)
				{
					FlowCombinationList combination = (FlowCombinationList)(object)element.GetCurrent();
					// A combination whose vzf matches the root's is wrapped in an extra cell;
					// otherwise it is added as is and its own cell is attached to the root.
					if (rootCell.vzf() == combination.__n5feceb66ffc86f38d952786c().vzf())
					{
						result.Add(this.WrapCombination(combination, rootCell));
					}
					else
					{
						result.Add(combination);
						rootCell.vzd(combination.__n5feceb66ffc86f38d952786c());
					}
				}
				else
				{
					this.AppendElement(element, result, rootCell);
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		result.lhi(this.lhh());
		return result;
	}

	/// <summary>
	/// Adds one level: a new cell over the combination's rectangle is attached to parentCell, and
	/// the combination's own cell is attached under that new cell.
	/// </summary>
	private FlowCombinationList WrapCombination(FlowCombinationList combination, CellView parentCell)
	{
		CellView cell = CreateCellView(combination.__ne7f6c011776e8db7cd330b54(), this.IsFlowMode());
		cell.vzd(false);
		FlowCombinationList wrapper = new FlowCombinationList(cell);
		parentCell.vzd(cell);
		wrapper.Add(combination);
		cell.vzd(combination.__n5feceb66ffc86f38d952786c());
		return wrapper;
	}

	/// <summary>
	/// Uses GetWrappedLines in flow mode and LayoutFixedFlow otherwise, with the 0.5 tolerance on
	/// opposite arguments. Each candidate list is narrowed to children overlapping the current one,
	/// and the survivors are added to it when it is an ElementGroup.
	/// </summary>
	private void GroupNestedElements()
	{
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper element = (ElementWrapper)enumerator.Current;
				if ((object)element.GetCurrent() is FlowCombinationList)
				{
					// Combinations are left as they are and never absorb other children.
					continue;
				}
				ElementList3 lines;
				if (this.IsFlowMode())
				{
					lines = this.GetWrappedLines(element, 0.5f, 0f);
				}
				else
				{
					lines = this.LayoutFixedFlow(element, 0f, 0.5f);
				}
				// The candidate list is replaced by only those entries that overlap this element
				// on the mode's axis.
				lines.akdb(SelectOverlapping(element, this.IsFlowMode(), lines));
				if (lines.akdd())
				{
					continue;
				}
				ElementGroup group = (object)element.GetCurrent() as ElementGroup;
				if (group == null)
				{
					continue;
				}
				IEnumerator enumerator2 = lines.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						ElementWrapper line = (ElementWrapper)enumerator2.Current;
						group.Add(line.GetCurrent());
						// AddBlankItem is called right after the item is added to the group, for
						// every line taken.
						line.AddBlankItem();
					}
				}
				finally
				{
					if (enumerator2 is IDisposable)
					{
						((IDisposable)enumerator2).Dispose();
					}
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
	}

	/// <summary>
	/// Returns a new list and leaves candidates unchanged, keeping their order; the overlap test
	/// depends on flowMode.
	/// </summary>
	private static ElementList3 SelectOverlapping(ElementWrapper reference, bool flowMode, ElementList3 candidates)
	{
		ElementList3 selected = new ElementList3();
		IEnumerator enumerator = candidates.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper candidate = (ElementWrapper)enumerator.Current;
				bool overlaps;
				if (flowMode)
				{
					overlaps = GeometryHelper3.aocs(candidate.GetCurrent(), reference.GetCurrent());
				}
				else
				{
					overlaps = GeometryHelper3.aoct(candidate.GetCurrent(), reference.GetCurrent());
				}
				if (overlaps)
				{
					selected.Add(candidate);
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return selected;
	}

	/// <summary>
	/// RectangleF is a value type, so only the copy passed in is changed. Example in flow mode,
	/// with the container at top 50 and height 400: (10, 80, 30, 20) becomes (10, 50, 30, 400).
	/// </summary>
	private RectangleF StretchToBounds(RectangleF area)
	{
		if (this.IsFlowMode())
		{
			area.Height = this.__ne7f6c011776e8db7cd330b54().Height;
			float x = area.Location.X;
			float y = this.__ne7f6c011776e8db7cd330b54().Location.Y;
			area.Location = new PointF(x, y);
		}
		else
		{
			area.Width = this.__ne7f6c011776e8db7cd330b54().Width;
			float x = this.__ne7f6c011776e8db7cd330b54().Location.X;
			float y = area.Location.Y;
			area.Location = new PointF(x, y);
		}
		return area;
	}

	private void SplitBlockInto(LayoutBlockList block, ElementGroup target)
	{
		// The block is split by asqp, then the parts are gathered into a fresh ParagraphLayout so
		// the builder and yfe act on all of them together.
		ArrayList parts = ElementSplitter.asqp(block, false);
		ParagraphLayout layout = new ParagraphLayout();
		IEnumerator enumerator = parts.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutBlockList part = (LayoutBlockList)enumerator.Current;
				layout.Add(part);
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		GroupBuilder builder = new GroupBuilder(layout);
		// The builder's result is assigned before yfe runs, and only after both steps are the
		// items copied into target.
		layout.__n5feceb66ffc86f38d952786c(builder.aodl());
		SequenceFinisher.yfe(layout);
		IEnumerator enumerator2 = layout.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				ElementWrapper item = (ElementWrapper)enumerator2.Current;
				target.Add(item.GetCurrent());
			}
		}
		finally
		{
			if (enumerator2 is IDisposable)
			{
				((IDisposable)enumerator2).Dispose();
			}
		}
	}

	private static float GetHorizontalOverlap(RectangleF first, RectangleF second)
	{
		// Gives second the vertical band of first, so only the horizontal extents count. Example:
		// x 0–100 and x 80–150 give 20; disjoint ranges give an empty intersection and width 0.
		RectangleF val = RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height));
		return val.Width;
	}

	private void AppendElement(ElementWrapper element, FlowCombinationList target, CellView parentCell)
	{
		// lja is null until the first new combination is created, so the first block always gets
		// its own cell.
		if (this.lja != null && (object)element.GetCurrent() is LayoutBlockList)
		{
			float overlap = GetHorizontalOverlap(this.lja.__ne7f6c011776e8db7cd330b54(), element.GetCurrent().__ne7f6c011776e8db7cd330b54());
			// More than one unit of horizontal overlap with the last combination adds this block's
			// items to it instead of creating a new cell, and lja stays unchanged.
			if (overlap > 1f)
			{
				IEnumerator enumerator = element.GetCurrent().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ElementWrapper item = (ElementWrapper)enumerator.Current;
						this.lja.Add(item.GetCurrent());
					}
				}
				finally
				{
					if (enumerator is IDisposable)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
				return;
			}
		}
		// The new cell covers the element's extent along the sort axis and the container's full
		// extent across it.
		RectangleF rectangleF = this.StretchToBounds(element.GetCurrent().__ne7f6c011776e8db7cd330b54());
		CellView cell = CreateCellView(rectangleF, this.IsFlowMode());
		cell.vzd(false);
		FlowCombinationList combination = new FlowCombinationList(cell);
		parentCell.vzd(cell);
		if ((object)element.GetCurrent() is LayoutBlockList)
		{
			LayoutBlockList block = (LayoutBlockList)(object)element.GetCurrent();
			this.SplitBlockInto(block, (ElementGroup)combination);
		}
		else if ((object)element.GetCurrent() is FlowContainer)
		{
			// A nested container is always rebuilt in flow mode, whatever mode the source child
			// had; its blocks are split the same way as top-level blocks.
			FlowContainer nested = new FlowContainer(true);
			nested.lhi(element.GetCurrent().lhh());
			IEnumerator enumerator2 = element.GetCurrent().GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ElementWrapper item = (ElementWrapper)enumerator2.Current;
					LayoutBlockList block = (object)item.GetCurrent() as LayoutBlockList;
					if (block != null)
					{
						this.SplitBlockInto(block, (ElementGroup)nested);
					}
					else
					{
						nested.Add(item.GetCurrent());
					}
					combination.Add(nested);
				}
			}
			finally
			{
				if (enumerator2 is IDisposable)
				{
					((IDisposable)enumerator2).Dispose();
				}
			}
		}
		else
		{
			combination.Add(element.GetCurrent());
		}
		target.Add(combination);
		// Records this combination as the target for merging the next overlapping LayoutBlockList.
		this.lja = combination;
	}

	private static CellView CreateCellView(RectangleF area, bool flowMode)
	{
		// The fourth edge of the shape is passed first, followed by the first three in order.
		LineSegment[] array = new EditableShape(area).Edges();
		return new CellView(array[3], array[0], array[1], array[2], flowMode);
	}

	internal bool IsFlowMode()
	{
		return this.liz;
	}

	internal override void ApplyStyle(PageSizeItem page)
	{
		// Children are drawn first, and the container's outline is drawn over them.
		base.DrawElements(page);
		ShapeColors.DrawRectangle(page, this.__ne7f6c011776e8db7cd330b54(), ShapeColors.ammb);
	}

	/// <summary>
	/// Returns false outside flow mode and for an empty container; otherwise it stops at the first
	/// child whose aoca is below 1.3.
	/// </summary>
	internal bool HasNarrowElements()
	{
		bool result = false;
		if (!this.IsFlowMode())
		{
			return result;
		}
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper element = (ElementWrapper)enumerator.Current;
				if (GeometryHelper3.aoca(element.GetCurrent()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Returns false outside flow mode; in flow mode it is true unless some child's aoca exceeds
	/// 1.3, so an empty container gives true and a value of exactly 1.3 passes both this test and
	/// HasNarrowElements.
	/// </summary>
	internal bool AllWideElements()
	{
		bool result = true;
		if (!this.IsFlowMode())
		{
			result = false;
			return result;
		}
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper element = (ElementWrapper)enumerator.Current;
				if (GeometryHelper3.aoca(element.GetCurrent()) > 1.3f)
				{
					result = false;
					break;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable)
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Exposes ljb, which no other method in this class reads or writes.
	/// </summary>
	internal ParagraphLayout GetElementList()
	{
		return this.ljb;
	}

	internal void SetElementList(ParagraphLayout value)
	{
		this.ljb = value;
	}
}
