/*
 * Turns this group's child elements into a tree of rows and cells that stack along one axis: left
 * to right when AllowOverflow is set, otherwise top to bottom. BuildRows is the entry point. It
 * merges neighbouring children, sorts them along the axis, and inserts a gap cell wherever
 * consecutive elements leave empty space. Each child is then passed to WrapRow or PlaceElement.
 * PlaceElement keeps the last row it built in lastRow, so a later paragraph that overlaps that row
 * horizontally joins it instead of getting its own cell.
 */
using System.Collections;

internal class LayoutBuilder : ElementGroup
{
	private readonly bool allowOverflow;

	private LayoutPage target;

	private LayoutRow lastRow;

	internal LayoutBuilder(bool allowOverflow)
	{
		this.allowOverflow = allowOverflow;
	}

	/// <summary>
	/// The root cell is vertical when overflow is off, so cells stack by Top; with overflow on,
	/// cells run by Left. MergeAdjacent must run before sorting so that detached neighbours are no
	/// longer iterated.
	/// </summary>
	internal LayoutRow BuildRows()
	{
		Normalize();
		LayoutCell cell = CreateCell(GetBounds(), !AllowOverflow);
		LayoutRow row = new LayoutRow(cell);
		MergeAdjacent();
		System.Drawing.RectangleF previous = System.Drawing.RectangleF.Empty;
		NodeList sorted = AllowOverflow
			? base.SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
			: base.SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		foreach (ElementNode node in sorted)
		{
			if (previous != System.Drawing.RectangleF.Empty)
			{
				System.Drawing.RectangleF bounds = node.GetElement().GetBounds();
				// Gap is measured between the previous element's far edge and this one's near
				// edge. Example: previous Bottom 40, next Top 55 gives a gap of 15; touching or
				// overlapping elements give 0 or less and get no gap cell.
				float gap = AllowOverflow ? (bounds.Left - previous.Right) : (bounds.Top - previous.Bottom);
				if (gap > 0f)
				{
					System.Drawing.RectangleF gapBounds;
					if (AllowOverflow)
					{
						float top = GetBounds().Top;
						float height = GetBounds().Height;
						gapBounds = new System.Drawing.RectangleF(previous.Right, top, gap, height);
					}
					else
					{
						float left = GetBounds().Left;
						float width = GetBounds().Width;
						gapBounds = new System.Drawing.RectangleF(left, previous.Bottom, width, gap);
					}
					LayoutCell gapCell = CreateCell(gapBounds, AllowOverflow);
					gapCell.SetGap(true);
					gapCell.SetLocked(false);
					LayoutRow gapRow = new LayoutRow(gapCell);
					cell.AddChild(gapCell);
					row.Add((ElementEnumerator)gapRow);
				}
			}
			previous = node.GetElement().GetBounds();
			if (node.GetElement() is LayoutRow)
			{
				LayoutRow nested = (LayoutRow)node.GetElement();
				// A nested row with the same orientation as the root gets an extra wrapping cell
				// so that directions alternate; a crosswise row is attached as is.
				if (cell.IsVertical() == nested.GetCell().IsVertical())
				{
					row.Add((ElementEnumerator)WrapRow(nested, cell));
				}
				else
				{
					row.Add((ElementEnumerator)nested);
					cell.AddChild(nested.GetCell());
				}
			}
			else
			{
				PlaceElement(node, row, cell);
			}
		}
		row.SetOrigin(GetOrigin());
		return row;
	}

	private LayoutRow WrapRow(LayoutRow nested, LayoutCell parentCell)
	{
		LayoutCell cell = CreateCell(nested.GetBounds(), AllowOverflow);
		cell.SetLocked(false);
		LayoutRow row = new LayoutRow(cell);
		parentCell.AddChild(cell);
		row.Add((ElementEnumerator)nested);
		cell.AddChild(nested.GetCell());
		return row;
	}

	private void MergeAdjacent()
	{
		foreach (ElementNode node in this)
		{
			if (node.GetElement() is LayoutRow)
			{
				continue;
			}
			NodeList neighbours = AllowOverflow
				? FindHorizontalNeighbours(node, 0.5f, 0f)
				: FindVerticalNeighbours(node, 0f, 0.5f);
			// Neighbours that SelectAligned reports as sharing this node's row or column are
			// dropped. Only the rest are moved into the node, and only when the node's element is
			// itself a group.
			neighbours.RemoveRange(SelectAligned(node, AllowOverflow, neighbours));
			if (neighbours.IsEmpty())
			{
				continue;
			}
			ElementGroup group = node.GetElement() as ElementGroup;
			if (group == null)
			{
				continue;
			}
			foreach (ElementNode neighbour in neighbours)
			{
				group.Add(neighbour.GetElement());
				neighbour.Detach();
			}
		}
	}

	private static NodeList SelectAligned(ElementNode node, bool horizontal, NodeList candidates)
	{
		NodeList result = new NodeList();
		foreach (ElementNode candidate in candidates)
		{
			bool aligned = horizontal
				? GeometryHelper.SharesRow(candidate.GetElement(), node.GetElement())
				: GeometryHelper.SharesColumn(candidate.GetElement(), node.GetElement());
			if (aligned)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Widens a rectangle to the group's full extent across the stacking axis. Example: group
	/// (0,0,100,50), rect (10,5,20,10) gives (10,0,20,50) with overflow on, or (0,5,100,10) with it
	/// off.
	/// </summary>
	private System.Drawing.RectangleF StretchToBounds(System.Drawing.RectangleF rect)
	{
		if (AllowOverflow)
		{
			rect.Height = GetBounds().Height;
			rect.Location = new System.Drawing.PointF(rect.Location.X, GetBounds().Location.Y);
		}
		else
		{
			rect.Width = GetBounds().Width;
			rect.Location = new System.Drawing.PointF(GetBounds().Location.X, rect.Location.Y);
		}
		return rect;
	}

	/// <summary>
	/// Splits the paragraph into a scratch page, runs the page wrapper and arranging on it, then
	/// moves the resulting elements into the container.
	/// </summary>
	private void LayoutParagraph(ParagraphLayout paragraph, ElementGroup container)
	{
		ArrayList parts = ParagraphSplitter.Split(paragraph, false);
		LayoutPage page = new LayoutPage();
		foreach (ParagraphLayout item in parts)
		{
			((ElementGroup)page).Add((ElementEnumerator)item);
		}
		page.Apply(new PageWrapper(page).GetResult());
		PageHelper.Arrange(page);
		foreach (ElementNode node in page)
		{
			container.Add(node.GetElement());
		}
	}

	/// <summary>
	/// Projects second onto first's vertical span, so only the x-ranges matter. Example: X 0..100
	/// against X 80..150 gives 20. Disjoint ranges intersect to an empty rectangle and give 0.
	/// </summary>
	private static float HorizontalOverlap(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
	{
		return System.Drawing.RectangleF.Intersect(first, new System.Drawing.RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceElement(ElementNode node, LayoutRow parentRow, LayoutCell parentCell)
	{
		// lastRow persists across calls, so a paragraph overlapping the previous row by more than
		// one unit has its children appended there and creates no new cell.
		if (lastRow != null && node.GetElement() is ParagraphLayout)
		{
			float overlap = HorizontalOverlap(lastRow.GetBounds(), node.GetElement().GetBounds());
			if (overlap > 1f)
			{
				foreach (ElementNode child in node.GetElement())
				{
					lastRow.Add(child.GetElement());
				}
				return;
			}
		}
		System.Drawing.RectangleF bounds = StretchToBounds(node.GetElement().GetBounds());
		LayoutCell cell = CreateCell(bounds, AllowOverflow);
		cell.SetLocked(false);
		LayoutRow row = new LayoutRow(cell);
		parentCell.AddChild(cell);
		if (node.GetElement() is ParagraphLayout)
		{
			ParagraphLayout paragraph = (ParagraphLayout)node.GetElement();
			LayoutParagraph(paragraph, row);
		}
		else if (node.GetElement() is LayoutBuilder)
		{
			// A nested builder is rebuilt with overflow on, keeping the source's origin. Its
			// paragraphs are laid out through LayoutParagraph and other children are copied
			// directly.
			LayoutBuilder builder = new LayoutBuilder(true);
			builder.SetOrigin(node.GetElement().GetOrigin());
			foreach (ElementNode child in node.GetElement())
			{
				ParagraphLayout childParagraph = child.GetElement() as ParagraphLayout;
				if (childParagraph != null)
				{
					LayoutParagraph(childParagraph, builder);
				}
				else
				{
					builder.Add(child.GetElement());
				}
				row.Add((ElementEnumerator)builder);
			}
		}
		else
		{
			row.Add(node.GetElement());
		}
		parentRow.Add((ElementEnumerator)row);
		lastRow = row;
	}

	/// <summary>
	/// The splitter's edges are passed to LayoutCell in the order 3, 0, 1, 2.
	/// </summary>
	private static LayoutCell CreateCell(System.Drawing.RectangleF bounds, bool vertical)
	{
		Segment[] segments = new RectangleSplitter(bounds).GetEdges();
		return new LayoutCell(segments[3], segments[0], segments[1], segments[2], vertical);
	}

	internal bool AllowOverflow
	{
		get
		{
			return allowOverflow;
		}
	}

	internal override void ApplyStyle(RenderTarget context)
	{
		base.ApplyStyle(context);
		PaintHelper.DrawFrame(context, GetBounds(), PaintHelper.FramePen);
	}

	/// <summary>
	/// Always false when overflow is off. Otherwise true as soon as any child's aspect ratio is
	/// below 1.3.
	/// </summary>
	internal bool HasNarrowItems()
	{
		bool result = false;
		if (AllowOverflow)
		{
			foreach (ElementNode item in this)
			{
				if (GeometryHelper.AspectRatio(item.GetElement()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// False when overflow is off. Otherwise true unless some child's aspect ratio exceeds 1.3, so
	/// an empty group returns true.
	/// </summary>
	internal bool HasWideItems()
	{
		bool result = true;
		if (!AllowOverflow)
		{
			result = false;
		}
		else
		{
			foreach (ElementNode item in this)
			{
				if (GeometryHelper.AspectRatio(item.GetElement()) > 1.3f)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	internal LayoutPage Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}
}
