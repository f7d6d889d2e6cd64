/*
 * Turns a set of positioned page elements into a LayoutBlock tree of boxes along one axis. The
 * flag passed to the constructor picks the axis: when set, elements are ordered by their left edge
 * and split into columns; otherwise they are ordered by their top edge and split into rows.
 * BuildLayout first merges stray elements into their neighbours, then walks the ordered elements.
 * It adds a gap box for each positive space between neighbours, and it wraps each element in its
 * own box. The field lastBlock carries the most recent cell across calls, so a following text
 * group that overlaps it horizontally is merged into it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class FlowLayout : ContentNode
{
	internal FlowLayout(bool isRightToLeft)
	{
		this.rightToLeft = isRightToLeft;
	}

	internal bool IsRightToLeft
	{
		get
		{
			return this.rightToLeft;
		}
	}

	internal ChildCollection Columns
	{
		get
		{
			return this.columns;
		}
		set
		{
			this.columns = value;
		}
	}

	internal LayoutBlock BuildLayout()
	{
		this.UpdateBounds();
		// The root box gets the inverted flag, while gap boxes and child boxes below get
		// IsRightToLeft itself.
		LayoutBox layoutBox = FlowLayout.GetHash(this.GetBounds(), !this.IsRightToLeft);
		LayoutBlock layoutBlock = new LayoutBlock(layoutBox);
		// Merging must happen before GetElements, so that absorbed elements are already inside
		// their new parent when the ordered walk runs.
		this.SortDimension();
		RectangleF previous = RectangleF.Empty;
		ElementCollection elements;
		if (this.IsRightToLeft)
		{
			elements = base.GetElements(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			elements = base.GetElements(PageElementSortDimensionEnum.Top, false);
		}
		foreach (ContentItem current in elements)
		{
			// Skipped on the first element, whose previous is still Empty, so no gap precedes it.
			if (previous != RectangleF.Empty)
			{
				float gap;
				if (this.IsRightToLeft)
				{
					gap = current.GetElement().GetBounds().Left - previous.Right;
				}
				else
				{
					gap = current.GetElement().GetBounds().Top - previous.Bottom;
				}
				// Touching or overlapping neighbours give a gap of zero or less and get no box.
				if (gap > 0f)
				{
					RectangleF rectangleF;
					if (this.IsRightToLeft)
					{
						rectangleF = new RectangleF(previous.Right, this.GetBounds().Top, gap, this.GetBounds().Height);
					}
					else
					{
						rectangleF = new RectangleF(this.GetBounds().Left, previous.Bottom, this.GetBounds().Width, gap);
					}
					LayoutBox gapBox = FlowLayout.GetHash(rectangleF, this.IsRightToLeft);
					gapBox.SetOuterBorder(true);
					gapBox.SetInnerBorder(false);
					LayoutBlock gapBlock = new LayoutBlock(gapBox);
					layoutBox.Add(gapBox);
					layoutBlock.Add(gapBlock);
				}
			}
			previous = current.GetElement().GetBounds();
			if (current.GetElement() is LayoutBlock)
			{
				LayoutBlock child = (LayoutBlock)current.GetElement();
				// A child block with the same orientation as the root is wrapped in an extra box;
				// a cross-oriented child is attached directly.
				if (layoutBox.GetOrientation() == child.GetBox().GetOrientation())
				{
					layoutBlock.Add(this.ToGroup(child, layoutBox));
				}
				else
				{
					layoutBlock.Add(child);
					layoutBox.Add(child.GetBox());
				}
			}
			else
			{
				this.ToPageElementCell(current, layoutBlock, layoutBox);
			}
		}
		layoutBlock.SetCounts(this.GetCounts());
		return layoutBlock;
	}

	private LayoutBlock ToGroup(LayoutBlock pageelementgroup, LayoutBox parentBox)
	{
		LayoutBox layoutBox = FlowLayout.GetHash(pageelementgroup.GetBounds(), this.IsRightToLeft);
		layoutBox.SetInnerBorder(false);
		LayoutBlock layoutBlock = new LayoutBlock(layoutBox);
		parentBox.Add(layoutBox);
		layoutBlock.Add(pageelementgroup);
		layoutBox.Add(pageelementgroup.GetBox());
		return layoutBlock;
	}

	private void SortDimension()
	{
		foreach (ContentItem current in this)
		{
			if (current.GetElement() is LayoutBlock)
			{
				continue;
			}
			ElementCollection found;
			if (this.IsRightToLeft)
			{
				found = this.FindInRow(current, 0.5f, 0f);
			}
			else
			{
				found = this.FindInColumn(current, 0f, 0.5f);
			}
			// Removes the candidates that Geometry reports as aligned, so only those found but not
			// aligned are moved into the current node.
			found.RemoveItems(FlowLayout.SelectAligned(current, this.IsRightToLeft, found));
			// Nothing is merged when no candidates are left, or when the current element is not a
			// ContentNode.
			if (found.IsEmpty())
			{
				continue;
			}
			ContentNode node = current.GetElement() as ContentNode;
			if (node == null)
			{
				continue;
			}
			foreach (ContentItem other in found)
			{
				node.Add(other.GetElement());
				other.GetBounds();
			}
		}
	}

	private static ElementCollection SelectAligned(ContentItem item, bool isRightToLeft, ElementCollection candidates)
	{
		ElementCollection result = new ElementCollection();
		foreach (ContentItem candidate in candidates)
		{
			bool aligned;
			if (isRightToLeft)
			{
				aligned = Geometry.IsInRow(candidate.GetElement(), item.GetElement());
			}
			else
			{
				aligned = Geometry.IsInColumn(candidate.GetElement(), item.GetElement());
			}
			if (aligned)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Stretches rect across the cross axis to cover this node. For example, with node bounds (0,
	/// 0, 100, 50) and the flag unset, rect (20, 10, 30, 5) becomes (0, 10, 100, 5).
	/// </summary>
	private RectangleF FitToBounds(RectangleF rect)
	{
		if (this.IsRightToLeft)
		{
			rect.Height = this.GetBounds().Height;
			rect.Location = new PointF(rect.Location.X, this.GetBounds().Location.Y);
		}
		else
		{
			rect.Width = this.GetBounds().Width;
			rect.Location = new PointF(this.GetBounds().Location.X, rect.Location.Y);
		}
		return rect;
	}

	private void AddFlattened(TextGroup group, ContentNode target)
	{
		// The flattened parts are put into a temporary collection, given a layout, sorted, and
		// then copied to target in that sorted order.
		ArrayList parts = ElementFlattener.Flatten(group, false);
		ChildCollection children = new ChildCollection();
		foreach (TextGroup part in parts)
		{
			((ContentNode)children).Add(part);
		}
		CollectionView view = new CollectionView(children);
		children.SetLayout(view.GetLayout());
		ElementSorter.Sort(children);
		foreach (ContentItem child in children)
		{
			target.Add(child.GetElement());
		}
	}

	/// <summary>
	/// Measures only the x overlap, because b is given a's vertical span. For a spanning x 0–10 and
	/// b spanning x 8–20, the result is 2. Disjoint spans intersect to Empty, which has width 0.
	/// </summary>
	private static float IntersectHorizontal(RectangleF a, RectangleF b)
	{
		return RectangleF.Intersect(a, new RectangleF(b.X, a.Y, b.Width, a.Height)).Width;
	}

	private void ToPageElementCell(ContentItem pageelementgroup, LayoutBlock pageelementtable, LayoutBox pageelementbox)
	{
		if (this.lastBlock != null && pageelementgroup.GetElement() is TextGroup)
		{
			float overlap = FlowLayout.IntersectHorizontal(this.lastBlock.GetBounds(), pageelementgroup.GetElement().GetBounds());
			// An overlap of 1 unit or less counts as separate, and a new cell is made.
			if (overlap > 1f)
			{
				foreach (ContentItem child in pageelementgroup.GetElement())
				{
					this.lastBlock.Add(child.GetElement());
				}
				return;
			}
		}
		RectangleF rectangleF = this.FitToBounds(pageelementgroup.GetElement().GetBounds());
		LayoutBox layoutBox = FlowLayout.GetHash(rectangleF, this.IsRightToLeft);
		layoutBox.SetInnerBorder(false);
		LayoutBlock cell = new LayoutBlock(layoutBox);
		pageelementbox.Add(layoutBox);
		if (pageelementgroup.GetElement() is TextGroup)
		{
			this.AddFlattened((TextGroup)pageelementgroup.GetElement(), cell);
		}
		else if (pageelementgroup.GetElement() is FlowLayout)
		{
			// A nested FlowLayout is rebuilt with the flag set, and its text groups are flattened
			// on the way in.
			FlowLayout nested = new FlowLayout(true);
			nested.SetCounts(pageelementgroup.GetElement().GetCounts());
			foreach (ContentItem child in pageelementgroup.GetElement())
			{
				TextGroup textGroup = child.GetElement() as TextGroup;
				if (textGroup != null)
				{
					this.AddFlattened(textGroup, nested);
				}
				else
				{
					nested.Add(child.GetElement());
				}
				cell.Add(nested);
			}
		}
		else
		{
			cell.Add(pageelementgroup.GetElement());
		}
		pageelementtable.Add(cell);
		// Kept so that the next call can merge an overlapping text group into this cell.
		this.lastBlock = cell;
	}

	private static LayoutBox GetHash(RectangleF Location, bool IsHorizontal)
	{
		EdgeValue[] edges = new RectangleConverter(Location).GetEdges();
		// The edge order from RectangleConverter is remapped to the order the LayoutBox
		// constructor takes.
		return new LayoutBox(edges[3], edges[0], edges[1], edges[2], IsHorizontal);
	}

	internal override void Decorate(RenderContext context)
	{
		base.Decorate(context);
		Painter.DrawBorder(context, this.GetBounds(), Painter.Outline);
	}

	/// <summary>
	/// Always false when the flag is unset; otherwise true as soon as one element's aspect ratio is
	/// below 1.3.
	/// </summary>
	internal bool HasNarrowElement()
	{
		bool result = false;
		if (this.IsRightToLeft)
		{
			foreach (ContentItem current in this)
			{
				if (Geometry.GetAspectRatio(current.GetElement()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns false when the flag is unset or when any element's ratio exceeds 1.3. Otherwise it
	/// returns true, including for an empty node.
	/// </summary>
	internal bool AllElementsWide()
	{
		if (!this.IsRightToLeft)
		{
			return false;
		}
		foreach (ContentItem current in this)
		{
			if (Geometry.GetAspectRatio(current.GetElement()) > 1.3f)
			{
				return false;
			}
		}
		return true;
	}
}
