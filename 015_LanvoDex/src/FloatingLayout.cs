/*
 * Turns the child elements of a layout into a tree of BoxElement nodes laid out along one axis:
 * left to right when floating, top to bottom otherwise. Build calls Prepare and creates the root
 * box. GroupOverlapping then moves overlapping neighbours into their containers. The children are
 * sorted along the axis, and a gap box is inserted wherever consecutive items leave positive space
 * between them. Each item is then placed through AddItem or Wrap, or added directly. AddItem keeps
 * LastNode between calls, so a later column layout can merge into the node before it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class FloatingLayout : CompositeElement
{
	internal FloatingLayout(bool floating)
	{
		isFloating = floating;
	}

	/// <summary>
	/// Gap example, floating case: if the previous item's right edge is 50 and the current item's
	/// left edge is 70, the gap is 20. A gap box then covers x 50 to 70 over the full layout
	/// height.
	/// </summary>
	internal BoxElement Build()
	{
		Prepare();
		// The root box gets the opposite orientation flag from the per-item boxes, which are
		// created with IsFloating().
		LayoutBox line = CreateBox(Bounds(), !IsFloating());
		BoxElement result = new BoxElement(line);
		// Runs before Sort, so neighbours already moved into containers and detached are not
		// sorted as separate items.
		GroupOverlapping();
		RectangleF previous = RectangleF.Empty;
		ElementList sorted = Sort(IsFloating() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top, false);
		foreach (IFlowItem item in sorted)
		{
			// The first item has no predecessor, so no gap is measured for it.
			if (previous != RectangleF.Empty)
			{
				RectangleF current = item.Element().Bounds();
				float gap = IsFloating() ? (current.Left - previous.Right) : (current.Top - previous.Bottom);
				// Touching or overlapping items, where the gap is zero or less, get no gap box.
				if (gap > 0f)
				{
					RectangleF gapRect;
					if (IsFloating())
					{
						gapRect = new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height);
					}
					else
					{
						RectangleF bounds = Bounds();
						gapRect = new RectangleF(bounds.Left, previous.Bottom, Bounds().Width, gap);
					}
					LayoutBox gapBox = CreateBox(gapRect, IsFloating());
					gapBox.SetGap(true);
					gapBox.SetFixed(false);
					BoxElement gapNode = new BoxElement(gapBox);
					line.Add(gapBox);
					result.Add(gapNode);
				}
			}
			previous = item.Element().Bounds();
			// There are three cases: a non-box item goes through AddItem; a box whose orientation
			// matches the line gets wrapped; a box with the other orientation is attached as is.
			BoxElement node = item.Element() as BoxElement;
			if (node == null)
			{
				AddItem(item, result, line);
			}
			else if (line.IsVertical() == node.Container().IsVertical())
			{
				result.Add(Wrap(node, line));
			}
			else
			{
				result.Add(node);
				line.Add(node.Container());
			}
		}
		result.SetRotation(Rotation());
		return result;
	}

	/// <summary>
	/// Puts an existing box node inside a new non-fixed box with the same bounds and registers that
	/// box on the line.
	/// </summary>
	private BoxElement Wrap(BoxElement element, LayoutBox line)
	{
		LayoutBox box = CreateBox(element.Bounds(), IsFloating());
		box.SetFixed(false);
		BoxElement node = new BoxElement(box);
		line.Add(box);
		node.Add(element);
		box.Add(element.Container());
		return node;
	}

	/// <summary>
	/// Box elements are skipped. For any other item, same-row candidates (floating) or same-column
	/// candidates (otherwise) are filtered down to those overlapping it. They are added to the
	/// item's element, if it is composite, and then detached.
	/// </summary>
	private void GroupOverlapping()
	{
		foreach (IFlowItem item in this)
		{
			if (item.Element() is BoxElement)
			{
				continue;
			}
			ElementList neighbors = IsFloating() ? CollectRow(item, 0.5f, 0f) : CollectColumn(item, 0f, 0.5f);
			neighbors.Retain(SelectOverlapping(item, IsFloating(), neighbors));
			if (neighbors.IsEmpty())
			{
				continue;
			}
			CompositeElement container = item.Element() as CompositeElement;
			if (container == null)
			{
				continue;
			}
			foreach (IFlowItem neighbor in neighbors)
			{
				container.Add(neighbor.Element());
				neighbor.Detach();
			}
		}
	}

	private static ElementList SelectOverlapping(IFlowItem item, bool floating, ElementList candidates)
	{
		ElementList selected = new ElementList();
		foreach (IFlowItem candidate in candidates)
		{
			bool overlaps = floating ? LayoutMath.OverlapsVertically(candidate.Element(), item.Element()) : LayoutMath.OverlapsHorizontally(candidate.Element(), item.Element());
			if (overlaps)
			{
				selected.Add(candidate);
			}
		}
		return selected;
	}

	/// <summary>
	/// Stretches the rectangle across the layout's cross axis. Example, floating: layout top 10,
	/// height 200, rect (40,30,20,50) becomes (40,10,20,200).
	/// </summary>
	private RectangleF Stretch(RectangleF rect)
	{
		if (IsFloating())
		{
			rect.Height = Bounds().Height;
			rect.Location = new PointF(rect.Location.X, Bounds().Location.Y);
		}
		else
		{
			rect.Width = Bounds().Width;
			rect.Location = new PointF(Bounds().Location.X, rect.Location.Y);
		}
		return rect;
	}

	/// <summary>
	/// Collects the child column layouts into a group, arranges that group, and moves the arranged
	/// elements into target.
	/// </summary>
	private void AddColumns(ColumnLayout layout, CompositeElement target)
	{
		ArrayList children = ChildCollector.Collect(layout, false);
		ElementGroup group = new ElementGroup();
		foreach (ColumnLayout child in children)
		{
			group.Add(child);
		}
		ElementWrapper wrapper = new ElementWrapper(group);
		group.SetArrangement(wrapper.Arrangement());
		LayoutHelper.Arrange(group);
		foreach (IFlowItem item in group)
		{
			target.Add(item.Element());
		}
	}

	/// <summary>
	/// Places the second rectangle's x-range in the first's vertical band, so only horizontal
	/// extents count. Example: x 0–100 and 80–150 give 20.
	/// </summary>
	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	/// <summary>
	/// A column layout that overlaps LastNode horizontally by more than 1 unit has its children
	/// merged into LastNode, and no new box is made for it.
	/// </summary>
	private void AddItem(IFlowItem item, BoxElement parent, LayoutBox line)
	{
		if (LastNode != null && item.Element() is ColumnLayout)
		{
			float overlap = HorizontalOverlap(LastNode.Bounds(), item.Element().Bounds());
			if (overlap > 1f)
			{
				foreach (IFlowItem child in item.Element())
				{
					LastNode.Add(child.Element());
				}
				return;
			}
		}
		RectangleF rect = Stretch(item.Element().Bounds());
		LayoutBox box = CreateBox(rect, IsFloating());
		box.SetFixed(false);
		BoxElement node = new BoxElement(box);
		line.Add(box);
		if (item.Element() is ColumnLayout)
		{
			AddColumns((ColumnLayout)item.Element(), node);
		}
		else if (item.Element() is FloatingLayout)
		{
			FloatingLayout floating = new FloatingLayout(true);
			floating.SetRotation(item.Element().Rotation());
			foreach (IFlowItem child in item.Element())
			{
				ColumnLayout column = child.Element() as ColumnLayout;
				if (column != null)
				{
					AddColumns(column, floating);
				}
				else
				{
					floating.Add(child.Element());
				}
				node.Add(floating);
			}
		}
		else
		{
			node.Add(item.Element());
		}
		parent.Add(node);
		LastNode = node;
	}

	/// <summary>
	/// Splits the rectangle into edges and passes the fourth edge first, followed by the first
	/// three.
	/// </summary>
	private static LayoutBox CreateBox(RectangleF rect, bool vertical)
	{
		BoxEdge[] edges = new RectangleSplitter(rect).GetEdges();
		return new LayoutBox(edges[3], edges[0], edges[1], edges[2], vertical);
	}

	internal bool IsFloating()
	{
		return isFloating;
	}

	/// <summary>
	/// Draws the children first, then the frame over this layout's bounds.
	/// </summary>
	internal override void Draw(ElementVisitor visitor)
	{
		base.Draw(visitor);
		LayoutRenderer.DrawFrame(visitor, Bounds(), LayoutRenderer.FramePen);
	}

	/// <summary>
	/// Returns true as soon as one item has a ratio below 1.3. It returns false for a non-floating
	/// layout, or when no item is below 1.3.
	/// </summary>
	internal bool AllWithinTolerance()
	{
		if (!IsFloating())
		{
			return false;
		}
		foreach (IFlowItem item in this)
		{
			if (LayoutMath.Ratio(item.Element()) < 1.3f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true only for a floating layout in which no item's ratio exceeds 1.3, so an empty
	/// floating layout yields true.
	/// </summary>
	internal bool AnyBeyondTolerance()
	{
		if (!IsFloating())
		{
			return false;
		}
		foreach (IFlowItem item in this)
		{
			if (LayoutMath.Ratio(item.Element()) > 1.3f)
			{
				return false;
			}
		}
		return true;
	}

	internal ElementGroup GetBuffer()
	{
		return buffer;
	}

	internal void SetBuffer(ElementGroup value)
	{
		buffer = value;
	}
}
