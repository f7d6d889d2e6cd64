/*
 * Gathers page elements into ordered groups held in a ShapeLayout and presents the whole
 * collection as one composite Element3. Adding or removing elements sets their parent and
 * invalidates cached metrics. Centroid, mean width, anchor point, coverage and font style are then
 * rebuilt lazily by Recalculate on the next getter call. The container is its own enumerator over
 * the layout's shared cursor and yields one CellCursor per element, so code that walks it from
 * inside another walk saves and restores that cursor. Rectangle queries and neighbour searches
 * step through groups and items to return CellCursor sets for cells, rows and columns.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementContainer : Element3, IElementContainer, IEnumerator, IEnumerable
{
	private static int unassignedIndex;

	private static float unlimitedSize;

	private bool needsLayout;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

	private PointF location;

	private float meanValue;

	private PointF anchorPoint;

	private float coverage;

	private ElementGroup2 rows;

	private ShapeLayout layout;

	static ElementContainer()
	{
		unassignedIndex = -1;
		unlimitedSize = float.PositiveInfinity;
	}

	internal ElementContainer()
	{
		needsLayout = true;
		layout = new ShapeLayout();
	}

	/// <summary>
	/// Each element goes through Add, so every one gets this container as parent and the cached
	/// metrics start out invalid.
	/// </summary>
	internal ElementContainer(ArrayList elements)
	{
		needsLayout = true;
		layout = new ShapeLayout();
		foreach (Element3 element in elements)
		{
			Add(element);
		}
	}

	/// <summary>
	/// The getter wraps one layout group in a new ElementCollection. The setter replaces that group
	/// with the collection's ArrayList form.
	/// </summary>
	internal ElementCollection this[int index]
	{
		get
		{
			return new ElementCollection(layout.GetGroup(index));
		}
		set
		{
			layout.SetGroup(index, value.ToArrayList());
		}
	}

	/// <summary>
	/// Registers the element with the layout, makes this its parent, and invalidates the cached
	/// metrics. The return value is true for every call.
	/// </summary>
	internal virtual bool Add(Element3 element)
	{
		layout.AddElement(element);
		element.SetParent(this);
		InvalidateLayout();
		return true;
	}

	/// <summary>
	/// Walks the other container through its own cursor and re-adds each element here, so each
	/// one's parent becomes this container.
	/// </summary>
	internal void AppendFrom(ElementContainer other)
	{
		foreach (CellCursor cursor in other)
		{
			Add(cursor.Current());
		}
	}

	/// <summary>
	/// Flattens the groups in group order, then item order, into one new list without touching the
	/// enumeration cursor.
	/// </summary>
	internal ArrayList CollectItems()
	{
		ArrayList items = new ArrayList();
		for (int group = 0; group < layout.GroupCount(); group++)
		{
			for (int item = 0; item < layout.GetGroup(group).Count; item++)
			{
				items.Add(layout.GetGroup(group)[item]);
			}
		}
		return items;
	}

	/// <summary>
	/// Resetting fontStyle together with the flag means the next FontStyle call recomputes it
	/// instead of returning a stale value.
	/// </summary>
	internal override void InvalidateLayout()
	{
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		needsLayout = true;
		base.InvalidateLayout();
	}

	/// <summary>
	/// Draws a 2-unit horizontal highlight stroke starting at StartPoint, then asks each child
	/// element to draw itself onto the same canvas.
	/// </summary>
	internal override void Paint(Canvas4 canvas)
	{
		float endX = StartPoint().X + 2f;
		PointF end = new PointF(endX, StartPoint().Y);
		ChartPath path = ChartPath.FromPoints(StartPoint(), end);
		path.SetPen(new Pen2(ColorValue.Highlight));
		canvas.AddShape(path);
		foreach (CellCursor cursor in this)
		{
			cursor.Current().Draw(canvas);
		}
	}

	/// <summary>
	/// Reuses the cached rows group when one exists: it is cleared and its sort key set before
	/// refilling. It receives one CellCursor per element and is sorted again once every cursor is
	/// in.
	/// </summary>
	internal ElementGroup2 BuildRows(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (rows != null)
		{
			rows.Clear();
			rows.SortBy(dimension, ascending);
		}
		else
		{
			rows = new ElementGroup2(dimension, ascending);
		}
		for (int group = 0; group < Count(); group++)
		{
			for (int item = 0; item < layout.GetGroup(group).Count; item++)
			{
				rows.Add(new CellCursor(group, item, layout));
			}
		}
		rows.SortBy(dimension, ascending);
		return rows;
	}

	/// <summary>
	/// Adds the whole list to the layout first, then sets each element's parent, so the layout is
	/// invalidated once rather than once per element.
	/// </summary>
	internal virtual void AddRange(ArrayList elements)
	{
		layout.AddElements(elements);
		foreach (Element3 element in elements)
		{
			element.SetParent(this);
		}
		InvalidateLayout();
	}

	/// <summary>
	/// Stops at the first child that is an ElementLayout. An empty container returns false.
	/// </summary>
	internal bool ContainsSpecialElement()
	{
		bool found = false;
		foreach (CellCursor cursor in this)
		{
			if (cursor.Current() is ElementLayout)
			{
				found = true;
				break;
			}
		}
		return found;
	}

	internal void RemoveElement(Element3 element)
	{
		layout.RemoveElement(element);
		InvalidateLayout();
	}

	void IElementContainer.ResetCursor()
	{
		layout.ResetCursor();
	}

	/// <summary>
	/// Only rewinds the layout cursor. The stored elements and groups stay in place.
	/// </summary>
	public override void Clear()
	{
		layout.ResetCursor();
	}

	bool IElementContainer.MoveToNextGroup()
	{
		return layout.MoveToNextGroup();
	}

	bool IElementContainer.AdvanceCursor()
	{
		return layout.AdvanceCursor();
	}

	/// <summary>
	/// Acts as the enumerator's step: it advances within the current group and, when that group is
	/// exhausted, moves to later groups until one yields an item. It returns false once no group is
	/// left.
	/// </summary>
	public override bool IsValidated()
	{
		bool advanced = layout.AdvanceCursor();
		while (!advanced && layout.MoveToNextGroup())
		{
			advanced = layout.AdvanceCursor();
		}
		return advanced;
	}

	/// <summary>
	/// Rewinds the shared cursor so the caller starts iterating from the first group.
	/// </summary>
	internal IElementContainer AsContainer()
	{
		IElementContainer container = this;
		container.ResetCursor();
		return container;
	}

	/// <summary>
	/// Returns this object after a reset. Every foreach over the container therefore shares one
	/// cursor, and a nested walk moves the outer walk's position.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	internal bool IsFinalized()
	{
		return layout.RemoveKeyedElements();
	}

	internal ElementGroup2 LayoutInRect(RectangleF area)
	{
		return FilterByRect(area, true);
	}

	/// <summary>
	/// Uses loose matching with a size of 2: an element qualifies only if its overlap with the area
	/// is wider and taller than 2 units. AddDefaultItem is called on each collected cursor before
	/// ResolveNested runs over this container.
	/// </summary>
	internal ElementBuffer CollectIntersecting(RectangleF area)
	{
		ElementGroup2 group = BuildGroups(area, 2f, false);
		ElementBuffer buffer = new ElementBuffer();
		foreach (CellCursor cursor in group)
		{
			buffer.Add(cursor.Current());
			cursor.AddDefaultItem();
		}
		ResolveNested();
		return buffer;
	}

	/// <summary>
	/// Returns null for an empty area (zero or negative width or height). The cursor state is saved
	/// and restored because the scan below reuses the shared cursor.
	/// </summary>
	internal ElementGroup2 FilterByRect(RectangleF area, bool requireFullOverlap)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementGroup2 result = new ElementGroup2();
		layout.SaveState();
		foreach (CellCursor cursor in this)
		{
			RectangleF overlap = RectangleF.Intersect(cursor.Current().GetBounds(), area);
			if (overlap.IsEmpty)
			{
				continue;
			}
			// Without the full-overlap flag any non-empty intersection is enough. With it,
			// BoxRelations must also report overlap on both axes.
			if (!requireFullOverlap || BoxRelations.OverlapsBothAxesBounds(cursor.Current().GetBounds(), area))
			{
				result.Add(cursor);
			}
		}
		layout.RestoreState();
		return result;
	}

	internal ElementGroup2 GroupByRect(RectangleF area, float threshold)
	{
		return BuildGroups(area, threshold, true);
	}

	/// <summary>
	/// Descends into nested containers and adds their matches in place of the container itself, so
	/// the result lists leaf elements only.
	/// </summary>
	internal ElementGroup2 IntersectingGroups(RectangleF area, float threshold)
	{
		ElementGroup2 result = new ElementGroup2();
		ElementGroup2 groups = GroupByRect(area, threshold);
		foreach (CellCursor cursor in groups)
		{
			if (cursor.Current() is ElementContainer)
			{
				result.AddRange(((ElementContainer)cursor.Current()).IntersectingGroups(area, threshold));
			}
			else
			{
				result.Add(cursor);
			}
		}
		return result;
	}

	/// <summary>
	/// The strict flag chooses between ratio checks (IsSufficientOverlap) and the absolute size
	/// check (ExceedsSize) for each element whose bounds intersect the area.
	/// </summary>
	internal ElementGroup2 BuildGroups(RectangleF area, float threshold, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementGroup2 result = new ElementGroup2();
		layout.SaveState();
		foreach (CellCursor cursor in this)
		{
			RectangleF overlap = RectangleF.Intersect(cursor.Current().GetBounds(), area);
			if (overlap.IsEmpty)
			{
				continue;
			}
			if (strict)
			{
				if (IsSufficientOverlap(cursor, threshold, overlap, area))
				{
					result.Add(cursor);
				}
			}
			else if (ExceedsSize(threshold, overlap))
			{
				result.Add(cursor);
			}
		}
		layout.RestoreState();
		return result;
	}

	/// <summary>
	/// Any one of three tests passes. First: overlap area divided by query area above the
	/// threshold, e.g. 5x4 over 10x4 gives 20/40 = 0.5, which passes at 0.4. Second: the element's
	/// horizontal ratio against the area is exactly 1 and its vertical ratio exceeds the threshold.
	/// Third: the same pair of tests with the two rectangles swapped.
	/// </summary>
	private static bool IsSufficientOverlap(CellCursor cursor, float threshold, RectangleF overlap, RectangleF area)
	{
		if (BoxRelations.RectangleArea(overlap) / BoxRelations.RectangleArea(area) > threshold)
		{
			return true;
		}
		if (BoxRelations.HorizontalOverlapRatio(cursor.Current().GetBounds(), area) == 1f
			&& BoxRelations.VerticalOverlapRatio(cursor.Current().GetBounds(), area) > threshold)
		{
			return true;
		}
		if (BoxRelations.HorizontalOverlapRatio(area, cursor.Current().GetBounds()) != 1f)
		{
			return false;
		}
		return BoxRelations.VerticalOverlapRatio(area, cursor.Current().GetBounds()) > threshold;
	}

	/// <summary>
	/// Both dimensions must be strictly greater than size. A 3x2 overlap fails at size 2 because
	/// its height is not above 2.
	/// </summary>
	private static bool ExceedsSize(float size, RectangleF area)
	{
		if (area.Width > size)
		{
			return area.Height > size;
		}
		return false;
	}

	/// <summary>
	/// The four Build*Cell variants differ only in direction and whether a same-row mismatch stops
	/// the scan. Each returns after the first group that yields matches.
	/// </summary>
	internal ElementGroup2 BuildCell(CellCursor cursor, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool stopAfterMatch = true;
		return CollectRowCells(cursor.GroupIndex(), cursor.ItemIndex(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch);
	}

	internal ElementGroup2 BuildAlignedCell(CellCursor cursor, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool stopAfterMatch = true;
		return CollectRowCells(cursor.GroupIndex(), cursor.ItemIndex(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch, true);
	}

	internal ElementGroup2 BuildJustifiedCell(CellCursor cursor, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAfterMatch = true;
		return CollectRowCells(cursor.GroupIndex(), cursor.ItemIndex(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch, true);
	}

	internal ElementGroup2 BuildSimpleCell(CellCursor cursor, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAfterMatch = true;
		return CollectRowCells(cursor.GroupIndex(), cursor.ItemIndex(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch);
	}

	/// <summary>
	/// Scans later groups without stopping at the first match, then adds nearby items from the
	/// cursor's own group, leaving out the cursor's own index.
	/// </summary>
	internal ElementGroup2 BuildColumn(CellCursor cursor, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAfterMatch = false;
		ElementGroup2 result = CollectRowCells(cursor.GroupIndex(), cursor.ItemIndex(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch);
		ArrayList indices = FindNearIndices(cursor.Current(), this[cursor.GroupIndex()], horizontalTolerance, verticalTolerance);
		foreach (int index in indices)
		{
			if (index != cursor.ItemIndex())
			{
				result.Append(new CellCursor(cursor.GroupIndex(), index, layout));
			}
		}
		return result;
	}

	/// <summary>
	/// Same as BuildColumn but scans earlier groups. Backward scans skip groups that are not on the
	/// same row instead of stopping at them.
	/// </summary>
	internal ElementGroup2 BuildRow(CellCursor cursor, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool stopAfterMatch = false;
		ElementGroup2 result = CollectRowCells(cursor.GroupIndex(), cursor.ItemIndex(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch);
		ArrayList indices = FindNearIndices(cursor.Current(), this[cursor.GroupIndex()], horizontalTolerance, verticalTolerance);
		foreach (int index in indices)
		{
			if (index != cursor.ItemIndex())
			{
				result.Append(new CellCursor(cursor.GroupIndex(), index, layout));
			}
		}
		return result;
	}

	/// <summary>
	/// Checking the right edge ends the scan of a group at the first candidate whose right edge
	/// passes the reference's. Without it, candidates must instead start at or right of the
	/// reference's left edge.
	/// </summary>
	internal ElementGroup2 BuildTrimmedCell(CellCursor cursor, float verticalTolerance, float horizontalTolerance)
	{
		bool checkRightEdge = true;
		bool stopAtFirst = false;
		ElementGroup2 result = CollectNeighbours(cursor.GroupIndex(), cursor.ItemIndex(), verticalTolerance, horizontalTolerance, checkRightEdge, stopAtFirst);
		return result;
	}

	internal ElementGroup2 BuildBorderedCell(CellCursor cursor, float verticalTolerance, float horizontalTolerance)
	{
		bool checkRightEdge = false;
		bool stopAtFirst = false;
		ElementGroup2 result = CollectNeighbours(cursor.GroupIndex(), cursor.ItemIndex(), verticalTolerance, horizontalTolerance, checkRightEdge, stopAtFirst);
		return result;
	}

	/// <summary>
	/// Works depth-first, so inner containers are resolved before their parent checks whether they
	/// became empty. Only the base invalidation runs here, which leaves this container's own cached
	/// font style and layout flag untouched.
	/// </summary>
	internal virtual bool ResolveNested()
	{
		foreach (CellCursor cursor in this)
		{
			if (cursor.Current() is ElementContainer)
			{
				ElementContainer nested = (ElementContainer)cursor.Current();
				nested.ResolveNested();
				if (nested.CountElements() == 0)
				{
					cursor.AddDefaultItem();
				}
			}
		}
		base.InvalidateLayout();
		return layout.RemoveSpacers();
	}

	internal CellCursor CreateEntry(int group, int item)
	{
		return new CellCursor(group, item, layout);
	}

	internal void ResetStore()
	{
		layout.ClearGroups();
	}

	/// <summary>
	/// A container with no groups counts as empty, because the loop body never runs.
	/// </summary>
	internal bool AllSlotsEmpty()
	{
		bool empty = true;
		for (int group = 0; group < layout.GroupCount(); group++)
		{
			if (this[group].TotalCount() != 0)
			{
				empty = false;
				break;
			}
		}
		return empty;
	}

	/// <summary>
	/// Widens this container's layout bounds to take in the given element. Child containers call it
	/// on their parent after recalculating.
	/// </summary>
	internal void AddToStore(Element3 element)
	{
		layout.ExpandBounds(element);
	}

	/// <summary>
	/// After its own bounds are rebuilt, the container pushes itself into the parent's bounds. The
	/// parent is cast to ElementContainer, so any other parent type throws InvalidCastException.
	/// </summary>
	private void UpdateBounds()
	{
		layout.RecalculateBounds();
		if (Parent() != null)
		{
			((ElementContainer)Parent()).AddToStore(this);
		}
	}

	/// <summary>
	/// Takes the first item's style and switches to Mixed at the first item that differs. Empty
	/// input gives Undefined.
	/// </summary>
	internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ResolveFontStyle(IEnumerable items)
	{
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		bool first = true;
		foreach (CellCursor cursor in items)
		{
			if (first)
			{
				style = cursor.Current().FontStyle();
				first = false;
			}
			if (style != cursor.Current().FontStyle())
			{
				style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
				break;
			}
		}
		return style;
	}

	/// <summary>
	/// Averages element locations. With no items the float division is 0/0 and yields NaN rather
	/// than throwing.
	/// </summary>
	internal static PointF ComputeCentroid(IEnumerable items)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		foreach (CellCursor cursor in items)
		{
			Element3 element = cursor.Current();
			sumX += element.Location().X;
			sumY += element.Location().Y;
			count++;
		}
		return new PointF(sumX / count, sumY / count);
	}

	internal static float ComputeAverageWidth(IEnumerable items)
	{
		float total = 0f;
		int count = 0;
		foreach (CellCursor cursor in items)
		{
			Element3 element = cursor.Current();
			total += element.MeanValue();
			count++;
		}
		return total / count;
	}

	/// <summary>
	/// Text runs (FontRunEnumerator) count their full box area, while other elements are weighted
	/// by their own coverage. For example, a 10x10 run plus a 10x10 element with coverage 0.5
	/// inside a 20x10 box gives (100 + 50) / 200 = 0.75. A zero-area box returns 0.
	/// </summary>
	internal static float ComputeCoverage(IEnumerable items, float width, float height)
	{
		float total = 0f;
		foreach (CellCursor cursor in items)
		{
			Element3 element = cursor.Current();
			if (element is FontRunEnumerator)
			{
				total += element.GetBounds().Width * element.GetBounds().Height;
			}
			else
			{
				total += element.Coverage() * element.GetBounds().Width * element.GetBounds().Height;
			}
		}
		if (width * height != 0f)
		{
			return total / (width * height);
		}
		return 0f;
	}

	/// <summary>
	/// Scans every group and item, skipping the reference and MarkerElement entries. A match needs
	/// BoxRelations.IsAligned plus the edge rule set by checkRightEdge.
	/// </summary>
	private ElementGroup2 CollectNeighbours(int row, int column, float verticalTolerance, float horizontalTolerance, bool checkRightEdge, bool stopAtFirst)
	{
		ElementGroup2 result = new ElementGroup2();
		Element3 reference = this[row][column];
		for (int group = 0; group < Count(); group++)
		{
			bool more = layout.GetGroup(group).Count != 0;
			int item = 0;
			while (more)
			{
				if (group == row && item == column)
				{
					more = item + 1 < layout.GetGroup(group).Count;
					item++;
					continue;
				}
				Element3 candidate = this[group][item];
				if (!(candidate is MarkerElement))
				{
					more = !checkRightEdge || candidate.GetBounds().Right <= reference.GetBounds().Right;
					if (more)
					{
						bool aligned = BoxRelations.IsAligned(reference, candidate);
						bool leftInside = checkRightEdge || candidate.GetBounds().Left >= reference.GetBounds().Left;
						if (aligned && leftInside)
						{
							result.Add(new CellCursor(group, item, layout));
							if (stopAtFirst)
							{
								return result;
							}
						}
					}
				}
				// Once more turns false, the rest of the current group is skipped and the scan
				// moves to the next group.
				more = more && item + 1 < layout.GetGroup(group).Count;
				item++;
			}
		}
		return result;
	}

	private ElementGroup2 CollectRowCells(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAfterMatch)
	{
		return CollectRowCells(row, column, verticalTolerance, horizontalTolerance, forward, stopAfterMatch, false);
	}

	/// <summary>
	/// Steps one group at a time away from the starting row and skips groups that are empty or have
	/// empty bounds. Forward scans, or any scan with stopOnMismatch set, end at the first group
	/// that is not on the same row as the origin.
	/// </summary>
	private ElementGroup2 CollectRowCells(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAfterMatch, bool stopOnMismatch)
	{
		ElementGroup2 result = new ElementGroup2();
		Element3 reference = this[row][column];
		int group = row;
		ElementCollection origin = this[row];
		while (true)
		{
			if (forward)
			{
				group++;
				if (group >= Count())
				{
					break;
				}
			}
			else
			{
				group--;
				if (group < 0)
				{
					break;
				}
			}
			ElementCollection candidates = this[group];
			if (candidates.TotalCount() == 0)
			{
				continue;
			}
			if (candidates.GetBounds().IsEmpty)
			{
				continue;
			}
			if (!BoxRelations.IsSameRow(origin, candidates))
			{
				if (forward || stopOnMismatch)
				{
					break;
				}
				continue;
			}
			ArrayList indices = FindNearIndices(reference, candidates, horizontalTolerance, verticalTolerance);
			if (indices.Count == 0)
			{
				continue;
			}
			foreach (int index in indices)
			{
				result.Add(new CellCursor(group, index, layout));
			}
			if (stopAfterMatch)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// A candidate must have a vertical gap ratio below the vertical limit, and either overlap
	/// horizontally or have a horizontal gap ratio below the horizontal limit. The negated
	/// comparison also rejects a NaN ratio, because comparisons with NaN are false.
	/// </summary>
	private ArrayList FindNearIndices(Element3 reference, ElementCollection candidates, float horizontalLimit, float verticalLimit)
	{
		ArrayList indices = new ArrayList();
		for (int i = 0; i < candidates.TotalCount(); i++)
		{
			Element3 candidate = candidates[i];
			if (candidate is MarkerElement)
			{
				continue;
			}
			if (!(BoxRelations.VerticalGapRatio(reference, candidate) < verticalLimit))
			{
				continue;
			}
			if (BoxRelations.HasHorizontalOverlap(reference, candidate))
			{
				indices.Add(i);
			}
			else if (BoxRelations.HorizontalGapRatio(reference, candidate) < horizontalLimit)
			{
				indices.Add(i);
			}
		}
		return indices;
	}

	/// <summary>
	/// The flag is cleared first, so getters reached during the updates return current fields
	/// instead of calling Recalculate again. The updates enumerate this container, which is why the
	/// cursor is saved and restored around them.
	/// </summary>
	private void Recalculate()
	{
		needsLayout = false;
		if (!AllSlotsEmpty())
		{
			layout.SaveState();
			UpdateBounds();
			UpdateLocation();
			UpdateMeanValue();
			UpdateAnchorPoint();
			UpdateCoverage();
			UpdateFontStyle();
			layout.RestoreState();
			return;
		}
		location = default(PointF);
		meanValue = 0f;
		anchorPoint = default(PointF);
		coverage = 0f;
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	private void UpdateLocation()
	{
		location = ComputeCentroid(this);
	}

	private void UpdateMeanValue()
	{
		meanValue = ComputeAverageWidth(this);
	}

	/// <summary>
	/// Only the first group is checked here: if it is empty this throws even when later groups hold
	/// elements.
	/// </summary>
	private void UpdateAnchorPoint()
	{
		if (layout.GroupCount() == 0 || layout.GetGroup(0).Count == 0)
		{
			throw new InvalidOperationException("ToFlowDocument: something wrong");
		}
		anchorPoint = ((Element3)layout.GetGroup(0)[0]).StartPoint();
	}

	private void UpdateCoverage()
	{
		coverage = ComputeCoverage(this, GetBounds().Width, GetBounds().Height);
	}

	private void UpdateFontStyle()
	{
		fontStyle = ResolveFontStyle(this);
	}

	/// <summary>
	/// Counts groups, not elements. CountElements gives the element total.
	/// </summary>
	internal int Count()
	{
		return layout.GroupCount();
	}

	internal override RectangleF Bounds()
	{
		if (needsLayout)
		{
			Recalculate();
		}
		return layout.Bounds();
	}

	/// <summary>
	/// Each group's text is followed by a separator string, including after the last group.
	/// </summary>
	internal override string ToText()
	{
		StringBuilder text = new StringBuilder();
		for (int group = 0; group < layout.GroupCount(); group++)
		{
			foreach (Element3 element in layout.GetGroup(group))
			{
				text.Append(element.ToText());
			}
			text.Append(PdfNamedAction.b("", 4));
		}
		return text.ToString();
	}

	/// <summary>
	/// Takes the first element of the first group. An empty first group makes the ArrayList indexer
	/// throw ArgumentOutOfRangeException.
	/// </summary>
	internal override RectangleF FirstBounds()
	{
		ArrayList firstGroup = layout.GetGroup(0);
		return (firstGroup[0] as Element3).GetEmptyBounds();
	}

	internal override void Bounds(RectangleF value)
	{
	}

	internal override PointF Location()
	{
		if (needsLayout)
		{
			Recalculate();
		}
		return location;
	}

	internal override float MeanValue()
	{
		if (needsLayout)
		{
			Recalculate();
		}
		return meanValue;
	}

	internal override PointF AnchorPoint()
	{
		if (needsLayout)
		{
			Recalculate();
		}
		return anchorPoint;
	}

	/// <summary>
	/// The assigned value lasts only until the next invalidation, after which Recalculate replaces
	/// it with the first element's start point.
	/// </summary>
	internal override void AnchorPoint(PointF value)
	{
		anchorPoint = value;
	}

	internal override float Coverage()
	{
		if (needsLayout)
		{
			Recalculate();
		}
		return coverage;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
	{
		if (needsLayout)
		{
			Recalculate();
		}
		return fontStyle;
	}

	internal double Weight()
	{
		return layout.Spacing();
	}

	CellCursor IElementContainer.Cursor()
	{
		return layout.Cursor();
	}

	public override object LastEntryObject()
	{
		return layout.Cursor();
	}

	internal int CountElements()
	{
		int total = 0;
		for (int group = 0; group < layout.GroupCount(); group++)
		{
			total += layout.GetGroup(group).Count;
		}
		return total;
	}

	internal override bool IsSingleLine()
	{
		return true;
	}

	/// <summary>
	/// A group replaces the running value when its absolute offset is larger, but the signed value
	/// is stored. For groups with -5 then 3, the result is -5 after the first group and 3 after the
	/// second. With no groups the result is 0.
	/// </summary>
	internal override float MaxOffset()
	{
		float max = float.NegativeInfinity;
		for (int group = 0; group < Count(); group++)
		{
			if (max < Math.Abs(this[group].MaxOffset()))
			{
				max = this[group].MaxOffset();
			}
		}
		if (max == float.NegativeInfinity)
		{
			return 0f;
		}
		return max;
	}

	/// <summary>
	/// Returns the shared name when every element reports the same one, and a fixed string as soon
	/// as two differ. An empty container gives an empty string.
	/// </summary>
	internal override string ResolvedName()
	{
		string name = "";
		if (AllSlotsEmpty())
		{
			return name;
		}
		name = this[0][0].ResolvedName();
		foreach (CellCursor cursor in this)
		{
			string current = cursor.Current().ResolvedName();
			if (name != current)
			{
				name = PdfNamedAction.b("", 7);
				break;
			}
		}
		return name;
	}

	/// <summary>
	/// Averages the per-group spacing over the number of groups. The empty check keeps a container
	/// with no groups from dividing by zero.
	/// </summary>
	internal override float AverageSpacing()
	{
		float total = 0f;
		for (int group = 0; group < Count(); group++)
		{
			total += this[group].AverageSpacing2();
		}
		if (AllSlotsEmpty())
		{
			return 0f;
		}
		return total / Count();
	}

	internal override bool IsVisible()
	{
		return true;
	}
}
