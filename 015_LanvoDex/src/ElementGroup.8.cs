/*
 * Holds child layout elements in rows inside an ElementStore and serves as its own cursor and
 * enumerator over them. Adding or removing children sets parent links and calls Invalidate, and
 * the metric getters (Bounds, Centroid, Anchor and others) run Recalculate lazily while
 * needsLayout is set. Spatial queries pick children by rectangle overlap or by searching
 * neighbouring rows, and return ContentElement handles that point back to row and column positions
 * in the same store. Enumeration moves the store's own position, so the rectangle queries save and
 * restore that position around their loops.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ElementGroup : LayoutElement, IElementCursor, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts with needsLayout set, so the first metric read runs Recalculate.
	/// </summary>
	internal ElementGroup()
	{
		this.needsLayout = true;
		this.elements = new ElementStore();
	}

	/// <summary>
	/// Each item goes through Add, so every item gets its parent set and the group is invalidated
	/// once per item; a non-LayoutElement in the list throws InvalidCastException in the foreach.
	/// </summary>
	internal ElementGroup(ArrayList items) : this()
	{
		foreach (LayoutElement current in items)
		{
			this.Add(current);
		}
	}

	/// <summary>
	/// Stores the child, points it at this group and drops cached metrics; this implementation
	/// accepts every element.
	/// </summary>
	internal virtual bool Add(LayoutElement element)
	{
		this.elements.Add(element);
		element.SetParent(this);
		this.Invalidate();
		return true;
	}

	/// <summary>
	/// Enumerates the other group through its own shared cursor and adds each element here, which
	/// re-parents it to this group; the source store keeps its entries.
	/// </summary>
	internal void AddGroup(ElementGroup group)
	{
		foreach (ContentElement entry in group)
		{
			this.Add(entry.Element());
		}
	}

	/// <summary>
	/// Row-major copy: rows [[a,b],[c]] give a, b, c.
	/// </summary>
	internal ArrayList FlattenElements()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			for (int j = 0; j < this.elements[i].Count; j++)
			{
				arrayList.Add(this.elements[i][j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Resetting fontStyle and setting needsLayout makes the next metric getter run Recalculate.
	/// </summary>
	internal override void Invalidate()
	{
		this.fontStyle = PageFontStyle.Undefined;
		this.needsLayout = true;
		base.Invalidate();
	}

	internal override void Render(ElementVisitor visitor)
	{
		PointF start = this.Anchor();
		PointF end = new PointF(start.X + 2f, start.Y);
		ElementKey item = ElementKey.CreateLine(this.Anchor(), end);
		item.SetStyle(new TextStyle(ColorTable.Marker));
		visitor.Visit(item);
		foreach (ContentElement entry in this)
		{
			entry.Element().Render(visitor);
		}
	}

	/// <summary>
	/// The returned list is the cached subGroup field, so each call refills and overwrites the list
	/// handed out by the previous call.
	/// </summary>
	internal ElementList GroupByDimension(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (this.subGroup != null)
		{
			this.subGroup.Clear();
			this.subGroup.Sort(dimension, ascending);
		}
		else
		{
			this.subGroup = new ElementList(dimension, ascending);
		}
		// One handle per occupied (row, column); rows are counted by Count(), which is the store's
		// row count.
		for (int row = 0; row < this.Count(); row++)
		{
			for (int column = 0; column < this.elements[row].Count; column++)
			{
				this.subGroup.Add(new ContentElement(row, column, this.elements));
			}
		}
		this.subGroup.Sort(dimension, ascending);
		return this.subGroup;
	}

	/// <summary>
	/// Adds everything first and invalidates once at the end, unlike repeated Add calls, which
	/// invalidate per item.
	/// </summary>
	internal virtual void AddRange(ArrayList items)
	{
		this.elements.AddRange(items);
		foreach (LayoutElement element in items)
		{
			element.SetParent(this);
		}
		this.Invalidate();
	}

	internal bool ContainsSpacer()
	{
		bool result = false;
		foreach (ContentElement entry in this)
		{
			if (entry.Element() is SpacerElement)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void RemoveChild(LayoutElement element)
	{
		this.elements.Delete(element);
		this.Invalidate();
	}

	void IElementCursor.Reset()
	{
		this.elements.Reset();
	}

	/// <summary>
	/// Only rewinds the shared cursor; the stored elements stay, and ClearElements is what empties
	/// the store.
	/// </summary>
	public override void Clear()
	{
		this.elements.Reset();
	}

	bool IElementCursor.HasNext()
	{
		return this.elements.HasNext();
	}

	bool IElementCursor.Advance()
	{
		return this.elements.Advance();
	}

	/// <summary>
	/// Keeps calling Advance while it returns false but HasNext still reports more, so positions
	/// where Advance fails are skipped instead of ending the enumeration.
	/// </summary>
	public override bool MoveNext()
	{
		bool result = this.elements.Advance();
		while (!result && this.elements.HasNext())
		{
			result = this.elements.Advance();
		}
		return result;
	}

	internal IElementCursor ClearAll()
	{
		IElementCursor cursor = this;
		cursor.Reset();
		return cursor;
	}

	/// <summary>
	/// The group itself is the enumerator, so two enumerations of one group cannot run at once:
	/// starting a second one resets the position of the first.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((LayoutElement)this).GetEnumerator();
	}

	internal bool HasAnyItems()
	{
		return this.elements.HasItems();
	}

	internal ElementList SelectOverlapping(RectangleF area)
	{
		return this.SelectIntersecting(area, true);
	}

	/// <summary>
	/// Selects children whose intersection with the area is wider and taller than 2, moves them
	/// into a new cluster, removes them here and then prunes empty rows and subgroups; the loop
	/// walks the selection list, not this group's cursor.
	/// </summary>
	internal ElementCluster CollectIntersecting(RectangleF area)
	{
		ElementList selection = this.SelectWithTolerance(area, 2f, false);
		ElementCluster cluster = new ElementCluster();
		foreach (ContentElement entry in selection)
		{
			((ElementGroup)cluster).Add(entry.Element());
			entry.Remove();
		}
		this.Prune();
		return cluster;
	}

	/// <summary>
	/// Returns null for an empty area; otherwise every child whose bounds intersect it, and when
	/// insideOnly is set also pass GeometryHelper.IsInside.
	/// </summary>
	internal ElementList SelectIntersecting(RectangleF area, bool insideOnly)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementList result = new ElementList();
		// The foreach below resets this group's cursor, so the caller's position is saved here and
		// restored after the loop.
		this.elements.SavePosition();
		foreach (ContentElement current in this)
		{
			RectangleF intersection = RectangleF.Intersect(current.Element().Bounds(), area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (insideOnly && !GeometryHelper.IsInside(current.Element().Bounds(), area))
			{
				continue;
			}
			result.Add(current);
		}
		this.elements.RestorePosition();
		return result;
	}

	internal ElementList SelectWithDefaultTolerance(RectangleF area, float tolerance)
	{
		return this.SelectWithTolerance(area, tolerance, true);
	}

	/// <summary>
	/// Recurses into child groups and returns only non-group leaves; the child groups themselves
	/// are not added to the result.
	/// </summary>
	internal ElementList SelectNested(RectangleF area, float tolerance)
	{
		ElementList result = new ElementList();
		ElementList selection = this.SelectWithDefaultTolerance(area, tolerance);
		foreach (ContentElement entry in selection)
		{
			if (entry.Element() is ElementGroup)
			{
				result.AddRange(((ElementGroup)entry.Element()).SelectNested(area, tolerance));
			}
			else
			{
				result.Add(entry);
			}
		}
		return result;
	}

	/// <summary>
	/// Children whose bounds miss the area are skipped; byOverlap picks IsSignificantOverlap,
	/// otherwise ExceedsSize on the intersection, e.g. with tolerance 2 an intersection of 3 by 1
	/// is rejected because its height is not above 2.
	/// </summary>
	internal ElementList SelectWithTolerance(RectangleF area, float tolerance, bool byOverlap)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementList result = new ElementList();
		this.elements.SavePosition();
		foreach (ContentElement current in this)
		{
			RectangleF intersection = RectangleF.Intersect(current.Element().Bounds(), area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (byOverlap)
			{
				if (IsSignificantOverlap(current, tolerance, intersection, area))
				{
					result.Add(current);
				}
			}
			else if (ExceedsSize(tolerance, intersection))
			{
				result.Add(current);
			}
		}
		this.elements.RestorePosition();
		return result;
	}

	/// <summary>
	/// Three tests in order: the intersection's share of the area's size, e.g. 40 of 100 with
	/// tolerance 0.3 gives 0.4 and passes; then, if OverlapRatio(bounds, area) is exactly 1,
	/// Coverage(bounds, area) above tolerance; finally the same test with area and bounds swapped.
	/// </summary>
	private static bool IsSignificantOverlap(ContentElement entry, float tolerance, RectangleF intersection, RectangleF area)
	{
		RectangleF bounds = entry.Element().Bounds();
		if (GeometryHelper.Area(intersection) / GeometryHelper.Area(area) > tolerance)
		{
			return true;
		}
		if (GeometryHelper.OverlapRatio(bounds, area) == 1f && GeometryHelper.Coverage(bounds, area) > tolerance)
		{
			return true;
		}
		if (GeometryHelper.OverlapRatio(area, bounds) != 1f)
		{
			return false;
		}
		return GeometryHelper.Coverage(area, bounds) > tolerance;
	}

	/// <summary>
	/// Both sides must be strictly greater, so a square exactly size wide fails.
	/// </summary>
	private static bool ExceedsSize(float size, RectangleF rectangle)
	{
		return rectangle.Width > size && rectangle.Height > size;
	}

	/// <summary>
	/// These four wrappers differ only in direction and stopping rule: forward searches rows after
	/// the origin row, otherwise rows before it; the Bounded and Strict variants end the search at
	/// the first row that does not overlap the origin row.
	/// </summary>
	internal ElementList SelectNeighbors(ContentElement origin, float horizontalLimit, float verticalLimit)
	{
		bool forward = false;
		bool stopAtFirst = true;
		return this.SelectInLines(origin.Row(), origin.Column(), horizontalLimit, verticalLimit, forward, stopAtFirst);
	}

	internal ElementList SelectNeighborsBounded(ContentElement origin, float horizontalLimit, float verticalLimit)
	{
		bool forward = false;
		bool stopAtFirst = true;
		return this.SelectInLines(origin.Row(), origin.Column(), horizontalLimit, verticalLimit, forward, stopAtFirst, true);
	}

	internal ElementList SelectNeighborsStrict(ContentElement origin, float horizontalLimit, float verticalLimit)
	{
		bool forward = true;
		bool stopAtFirst = true;
		return this.SelectInLines(origin.Row(), origin.Column(), horizontalLimit, verticalLimit, forward, stopAtFirst, true);
	}

	internal ElementList SelectNeighborsInclusive(ContentElement origin, float horizontalLimit, float verticalLimit)
	{
		bool forward = true;
		bool stopAtFirst = true;
		return this.SelectInLines(origin.Row(), origin.Column(), horizontalLimit, verticalLimit, forward, stopAtFirst);
	}

	/// <summary>
	/// Collects neighbours in all following rows without stopping at the first match, then inserts
	/// neighbours from the origin's own row, skipping the origin's column.
	/// </summary>
	internal ElementList SelectAlignedGroups(ContentElement origin, float horizontalLimit, float verticalLimit)
	{
		bool forward = true;
		bool stopAtFirst = false;
		ElementList result = this.SelectInLines(origin.Row(), origin.Column(), horizontalLimit, verticalLimit, forward, stopAtFirst);
		ArrayList indices = this.FindNeighborIndices(origin.Element(), this[origin.Row()], verticalLimit, horizontalLimit);
		foreach (int index in indices)
		{
			if (index == origin.Column())
			{
				continue;
			}
			result.Insert(new ContentElement(origin.Row(), index, this.elements));
		}
		return result;
	}

	/// <summary>
	/// Same as SelectAlignedGroups but searching the rows before the origin.
	/// </summary>
	internal ElementList SelectAlignedCells(ContentElement origin, float horizontalLimit, float verticalLimit)
	{
		bool forward = false;
		bool stopAtFirst = false;
		ElementList result = this.SelectInLines(origin.Row(), origin.Column(), horizontalLimit, verticalLimit, forward, stopAtFirst);
		ArrayList indices = this.FindNeighborIndices(origin.Element(), this[origin.Row()], verticalLimit, horizontalLimit);
		foreach (int index in indices)
		{
			if (index == origin.Column())
			{
				continue;
			}
			result.Insert(new ContentElement(origin.Row(), index, this.elements));
		}
		return result;
	}

	/// <summary>
	/// Both aligned selections scan every row through SelectInRows and differ only in leftBounded.
	/// </summary>
	internal ElementList SelectAlignedBlocks(ContentElement origin, float horizontalLimit, float verticalLimit)
	{
		bool leftBounded = true;
		bool stopAtFirst = false;
		return this.SelectInRows(origin.Row(), origin.Column(), horizontalLimit, verticalLimit, leftBounded, stopAtFirst);
	}

	internal ElementList SelectAligned(ContentElement origin, float horizontalLimit, float verticalLimit)
	{
		bool leftBounded = false;
		bool stopAtFirst = false;
		return this.SelectInRows(origin.Row(), origin.Column(), horizontalLimit, verticalLimit, leftBounded, stopAtFirst);
	}

	/// <summary>
	/// Child groups are pruned first and removed if they end up empty; base.Invalidate skips this
	/// class's override, so needsLayout and fontStyle are not reset here, and the store's Purge
	/// result is returned.
	/// </summary>
	internal virtual bool Prune()
	{
		foreach (ContentElement entry in this)
		{
			if (entry.Element() is ElementGroup)
			{
				ElementGroup group = (ElementGroup)entry.Element();
				group.Prune();
				if (group.TotalElementCount() == 0)
				{
					entry.Remove();
				}
			}
		}
		base.Invalidate();
		return this.elements.Purge();
	}

	/// <summary>
	/// Builds a handle without checking that the row and column exist.
	/// </summary>
	internal ContentElement GetSlot(int row, int column)
	{
		return new ContentElement(row, column, this.elements);
	}

	internal void ClearElements()
	{
		this.elements.Clear();
	}

	/// <summary>
	/// True for a store with no rows or with only empty rows.
	/// </summary>
	internal bool HasNoContent()
	{
		bool result = true;
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			if (this[i].GetNodeCount() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void RemoveItem(LayoutElement element)
	{
		this.elements.Remove(element);
	}

	/// <summary>
	/// Called from Recalculate, so computing metrics for a group that has a parent also removes it
	/// from that parent's store; the parent must be an ElementGroup or the cast throws.
	/// </summary>
	private void CompactAndDetach()
	{
		this.elements.Compact();
		if (this.Parent() != null)
		{
			((ElementGroup)this.Parent()).RemoveItem(this);
		}
	}

	/// <summary>
	/// Takes the first element's style and switches to Mixed at the first difference: Bold, Bold,
	/// Italic gives Mixed; no items give Undefined.
	/// </summary>
	internal static PageFontStyle CommonFontStyle(IEnumerable items)
	{
		PageFontStyle result = PageFontStyle.Undefined;
		bool first = true;
		foreach (ContentElement entry in items)
		{
			if (first)
			{
				result = entry.Element().FontStyle();
				first = false;
			}
			if (result != entry.Element().FontStyle())
			{
				result = PageFontStyle.Mixed;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Plain mean of the child centroids, e.g. (0,0) and (4,2) give (2,1); Recalculate only reaches
	/// this when the group has content.
	/// </summary>
	internal static PointF ComputeCentroid(IEnumerable items)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		foreach (ContentElement entry in items)
		{
			LayoutElement element = entry.Element();
			sumX += element.Centroid().X;
			sumY += element.Centroid().Y;
			count += 1f;
		}
		return new PointF(sumX / count, sumY / count);
	}

	/// <summary>
	/// Mean of the child AverageHeight values, each child weighted equally.
	/// </summary>
	internal static float ComputeAverageHeight(IEnumerable items)
	{
		float sum = 0f;
		int count = 0;
		foreach (ContentElement entry in items)
		{
			LayoutElement element = entry.Element();
			sum += element.AverageHeight();
			count++;
		}
		return sum / (float)count;
	}

	/// <summary>
	/// Text children count their full box and others count their own fill ratio times their box,
	/// divided by the given size: two 10 by 10 text children in 20 by 10 give 200/200 = 1; zero
	/// width or height returns 0.
	/// </summary>
	internal static float ComputeFillRatio(IEnumerable items, float width, float height)
	{
		float area = 0f;
		foreach (ContentElement entry in items)
		{
			LayoutElement element = entry.Element();
			if (element is FormattedText)
			{
				area += element.Bounds().Width * element.Bounds().Height;
			}
			else
			{
				area += element.FillRatio() * element.Bounds().Width * element.Bounds().Height;
			}
		}
		if (width * height == 0f)
		{
			return 0f;
		}
		return area / (width * height);
	}

	/// <summary>
	/// Scans every row and skips the origin itself and TextBlock children; a candidate must pass
	/// GeometryHelper.AreAligned, and without leftBounded its left edge must not lie left of the
	/// origin's.
	/// </summary>
	private ElementList SelectInRows(int row, int column, float horizontalLimit, float verticalLimit, bool leftBounded, bool stopAtFirst)
	{
		ElementList result = new ElementList();
		LayoutElement origin = this[row][column];
		for (int line = 0; line < this.Count(); line++)
		{
			bool hasMore = this.elements[line].Count != 0;
			int index = 0;
			while (hasMore)
			{
				if (line != row || index != column)
				{
					LayoutElement candidate = this[line][index];
					if (!(candidate is TextBlock))
					{
						// With leftBounded, the first candidate whose right edge passes the
						// origin's right edge ends the scan of that row.
						hasMore = !leftBounded || candidate.Bounds().Right <= origin.Bounds().Right;
						if (hasMore
							&& GeometryHelper.AreAligned(origin, candidate)
							&& (leftBounded || candidate.Bounds().Left >= origin.Bounds().Left))
						{
							result.Add(new ContentElement(line, index, this.elements));
							if (stopAtFirst)
							{
								return result;
							}
						}
					}
				}
				// Stops the row once hasMore is false or the last index is reached.
				hasMore = hasMore && index + 1 < this.elements[line].Count;
				index++;
			}
		}
		return result;
	}

	private ElementList SelectInLines(int row, int column, float horizontalLimit, float verticalLimit, bool forward, bool stopAtFirst)
	{
		return this.SelectInLines(row, column, horizontalLimit, verticalLimit, forward, stopAtFirst, false);
	}

	/// <summary>
	/// Walks rows away from the origin row one at a time, skipping rows that are empty or have
	/// empty bounds.
	/// </summary>
	private ElementList SelectInLines(int row, int column, float horizontalLimit, float verticalLimit, bool forward, bool stopAtFirst, bool stopAtMisaligned)
	{
		ElementList result = new ElementList();
		LayoutElement origin = this[row][column];
		int line = row;
		PathSegmentList originLine = this[row];
		while (true)
		{
			if (forward)
			{
				line++;
				if (line >= this.Count())
				{
					break;
				}
			}
			else
			{
				line--;
				if (line < 0)
				{
					break;
				}
			}
			PathSegmentList currentLine = this[line];
			if (currentLine.GetNodeCount() == 0)
			{
				continue;
			}
			RectangleF lineBounds = currentLine.Bounds();
			if (lineBounds.IsEmpty)
			{
				continue;
			}
			// A row that does not overlap the origin row ends the walk when searching forward or
			// with stopAtMisaligned; otherwise only that row is skipped.
			if (!GeometryHelper.RowsOverlap(originLine, currentLine))
			{
				if (forward || stopAtMisaligned)
				{
					break;
				}
				continue;
			}
			ArrayList indices = this.FindNeighborIndices(origin, currentLine, verticalLimit, horizontalLimit);
			if (indices.Count == 0)
			{
				continue;
			}
			foreach (int index in indices)
			{
				result.Add(new ContentElement(line, index, this.elements));
			}
			// With stopAtFirst the walk ends after the first row that produced any neighbours.
			if (stopAtFirst)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// A non-TextBlock candidate qualifies when its vertical gap is below verticalLimit and it
	/// either overlaps the origin or its horizontal gap is below horizontalLimit; with limits 5 and
	/// 5, a gap of 3 across and 1 down qualifies.
	/// </summary>
	private ArrayList FindNeighborIndices(LayoutElement origin, PathSegmentList line, float horizontalLimit, float verticalLimit)
	{
		ArrayList indices = new ArrayList();
		for (int index = 0; index < line.GetNodeCount(); index++)
		{
			LayoutElement candidate = line[index];
			if (candidate is TextBlock)
			{
				continue;
			}
			if (GeometryHelper.VerticalGap(origin, candidate) < verticalLimit
				&& (GeometryHelper.Overlaps(origin, candidate) || GeometryHelper.HorizontalGap(origin, candidate) < horizontalLimit))
			{
				indices.Add(index);
			}
		}
		return indices;
	}

	/// <summary>
	/// The flag is cleared first because UpdateFillRatio calls Bounds(), which would otherwise run
	/// Recalculate again.
	/// </summary>
	private void Recalculate()
	{
		this.needsLayout = false;
		if (this.HasNoContent())
		{
			this.centroid = default(PointF);
			this.averageHeight = 0f;
			this.anchor = default(PointF);
			this.fillRatio = 0f;
			this.fontStyle = PageFontStyle.Undefined;
			return;
		}
		// The update steps enumerate this group, so the cursor position is saved around them.
		this.elements.SavePosition();
		this.CompactAndDetach();
		this.UpdateCentroid();
		this.UpdateAverageHeight();
		this.UpdateAnchor();
		this.UpdateFillRatio();
		this.UpdateFontStyle();
		this.elements.RestorePosition();
	}

	private void UpdateCentroid()
	{
		this.centroid = ElementGroup.ComputeCentroid(this);
	}

	private void UpdateAverageHeight()
	{
		this.averageHeight = ElementGroup.ComputeAverageHeight(this);
	}

	/// <summary>
	/// Copies the anchor of the first element in row 0 and throws when row 0 is empty at this
	/// point.
	/// </summary>
	private void UpdateAnchor()
	{
		int messageKey = 4;
		if (this.elements.RowCount() != 0 && this.elements[0].Count != 0)
		{
			this.anchor = ((LayoutElement)this.elements[0][0]).Anchor();
			return;
		}
		throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
	}

	private void UpdateFillRatio()
	{
		this.fillRatio = ElementGroup.ComputeFillRatio(this, this.Bounds().Width, this.Bounds().Height);
	}

	private void UpdateFontStyle()
	{
		this.fontStyle = ElementGroup.CommonFontStyle(this);
	}

	internal int Count()
	{
		return this.elements.RowCount();
	}

	/// <summary>
	/// The getter wraps the row in a new PathSegmentList on each call; the setter replaces the row
	/// without invalidating cached metrics.
	/// </summary>
	internal PathSegmentList this[int index]
	{
		get
		{
			return new PathSegmentList(this.elements[index]);
		}
		set
		{
			this.elements[index] = value.ToArrayList();
		}
	}

	/// <summary>
	/// Recalculates if needed, but the rectangle itself comes from the store.
	/// </summary>
	internal override RectangleF Bounds()
	{
		if (this.needsLayout)
		{
			this.Recalculate();
		}
		return this.elements.Bounds();
	}

	/// <summary>
	/// Concatenates each row's text and appends the same separator after every row, the last one
	/// included.
	/// </summary>
	internal override string Text()
	{
		int lineBreakKey = 10;
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			foreach (LayoutElement element in this.elements[i])
			{
				stringBuilder.Append(element.Text());
			}
			stringBuilder.Append(PdfNamedAction.b("", lineBreakKey));
		}
		return stringBuilder.ToString();
	}

	internal override PointF Centroid()
	{
		if (this.needsLayout)
		{
			this.Recalculate();
		}
		return this.centroid;
	}

	internal override float AverageHeight()
	{
		if (this.needsLayout)
		{
			this.Recalculate();
		}
		return this.averageHeight;
	}

	internal override PointF Anchor()
	{
		if (this.needsLayout)
		{
			this.Recalculate();
		}
		return this.anchor;
	}

	/// <summary>
	/// The value lasts only until the next Recalculate, which overwrites it from the first element.
	/// </summary>
	internal override void SetAnchor(PointF value)
	{
		this.anchor = value;
	}

	internal override float FillRatio()
	{
		if (this.needsLayout)
		{
			this.Recalculate();
		}
		return this.fillRatio;
	}

	internal override PageFontStyle FontStyle()
	{
		if (this.needsLayout)
		{
			this.Recalculate();
		}
		return this.fontStyle;
	}

	internal double Size()
	{
		return this.elements.Size();
	}

	ContentElement IElementCursor.Current()
	{
		return this.elements.Current();
	}

	public override object Current()
	{
		return this.elements.Current();
	}

	internal int TotalElementCount()
	{
		int total = 0;
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			total += this.elements[i].Count;
		}
		return total;
	}

	internal override bool IsTerminal()
	{
		return true;
	}

	/// <summary>
	/// Compares absolute row widths but keeps the signed value; with no rows the result is 0.
	/// </summary>
	internal override float MaxWidth()
	{
		float max = float.NegativeInfinity;
		for (int i = 0; i < this.Count(); i++)
		{
			if (max < Math.Abs(this[i].MaxWidth()))
			{
				max = this[i].MaxWidth();
			}
		}
		if (max == float.NegativeInfinity)
		{
			return 0f;
		}
		return max;
	}

	/// <summary>
	/// Empty text when there is no content; the first element's name is kept while every child
	/// matches, and is replaced by another string at the first differing name.
	/// </summary>
	internal override string Name()
	{
		int mixedKey = 9;
		string text = "";
		if (this.HasNoContent())
		{
			return text;
		}
		text = this[0][0].Name();
		foreach (ContentElement entry in this)
		{
			string other = entry.Element().Name();
			if (text != other)
			{
				text = PdfNamedAction.b("", mixedKey);
				break;
			}
		}
		return text;
	}

	/// <summary>
	/// Sums the per-row averages and divides by the row count, so each row weighs the same whatever
	/// its length; returns 0 when no content.
	/// </summary>
	internal override float AverageWidth()
	{
		float sum = 0f;
		for (int i = 0; i < this.Count(); i++)
		{
			sum += this[i].AverageWidth();
		}
		if (this.HasNoContent())
		{
			return 0f;
		}
		return sum / (float)this.Count();
	}

	internal override bool IsGroup()
	{
		return true;
	}

	static ElementGroup()
	{
		ElementGroup.noIndex = -1;
		ElementGroup.infinityLimit = float.PositiveInfinity;
	}
}
