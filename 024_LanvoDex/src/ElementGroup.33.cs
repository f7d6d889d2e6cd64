/*
 * Keeps child elements in a grid of rows and columns held by an element store, makes itself the
 * parent of each added child, and marks its cached layout values stale on each change. The group
 * enumerates itself: enumeration yields ElementLocation entries by moving the store's single
 * shared cursor, so the search and layout methods save and restore that cursor around their own
 * loops. Aggregate values (centroid, average height, first position, area ratio, font style) are
 * recomputed lazily by the first getter called after a change. Rectangle queries pick children by
 * overlap with a region, and the neighbour searches scan other rows, or the same row, for non-text
 * elements within horizontal and vertical tolerances.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Text;
using ElementFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

[DefaultMember("Item")]
internal partial class ElementGroup : Element, IElementCollection, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts with an empty store and stale layout, so the first getter call computes the cached
	/// values.
	/// </summary>
	internal ElementGroup()
	{
		this.needsLayout = true;
		this.elements = new ElementStore();
	}

	/// <summary>
	/// Each item goes through the virtual AddElement, so subclass overrides see every initial
	/// child.
	/// </summary>
	internal ElementGroup(ArrayList items)
	{
		this.needsLayout = true;
		this.elements = new ElementStore();
		foreach (Element element in items)
		{
			this.AddElement(element);
		}
	}

	/// <summary>
	/// Records the group as the child's parent and clears cached layout; the base class never
	/// rejects a child and always returns true.
	/// </summary>
	internal virtual bool AddElement(Element element)
	{
		this.elements.Add(element);
		element.SetParent(this);
		this.ResetLayout();
		return true;
	}

	internal void AddGroup(ElementGroup group)
	{
		IEnumerator enumerator = group.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				// The group's enumerator yields ElementLocation entries, so each is unwrapped to
				// its element before being added here.
				ElementLocation location = (ElementLocation)enumerator.Current;
				this.AddElement(location.Element());
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Collects every child in row order, left to right within each row; subgroups are added as
	/// single entries, not expanded.
	/// </summary>
	internal ArrayList Flatten()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			for (int j = 0; j < this.elements.GetRow(i).Count; j++)
			{
				arrayList.Add(this.elements.GetRow(i)[j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Resetting fontStyle together with needsLayout means FontStyle() recomputes the value rather
	/// than returning the old one.
	/// </summary>
	internal override void ResetLayout()
	{
		this.fontStyle = ElementFontStyle.Undefined;
		this.needsLayout = true;
		base.ResetLayout();
	}

	/// <summary>
	/// Emits a short marker label from the group's first position to a point 2 units to its right,
	/// then lets each child add its own output to the context.
	/// </summary>
	internal override void Accept(RenderContext context)
	{
		PointF location = this.FirstPosition();
		location.X += 2f;
		PointF end = new PointF(location.X, location.Y);
		LabelElement label = LabelElement.Create(this.FirstPosition(), end);
		label.SetSize(new ElementSize(Color.Marker));
		context.Add(label);
		foreach (ElementLocation item in this)
		{
			item.Element().Accept(context);
		}
	}

	/// <summary>
	/// Reuses one cached list across calls, so the list returned here is cleared and refilled by
	/// the next call and must not be kept by callers.
	/// </summary>
	internal ElementHolderList CollectLocations(PageElementSortDimensionEnum dimension, bool descending)
	{
		if (this.pendingLocations == null)
		{
			this.pendingLocations = new ElementHolderList(dimension, descending);
		}
		else
		{
			this.pendingLocations.Clear();
			this.pendingLocations.Sort(dimension, descending);
		}
		for (int i = 0; i < this.Count(); i++)
		{
			for (int j = 0; j < this.elements.GetRow(i).Count; j++)
			{
				this.pendingLocations.Add(new ElementLocation(i, j, this.elements));
			}
		}
		// Entries are added in store order, and this sort is what puts them into the order of the
		// requested dimension and direction.
		this.pendingLocations.Sort(dimension, descending);
		return this.pendingLocations;
	}

	/// <summary>
	/// Adds straight to the store without going through AddElement, so overrides of AddElement are
	/// not called for these items.
	/// </summary>
	internal virtual void AddElements(ArrayList items)
	{
		this.elements.AddRange(items);
		foreach (Element element in items)
		{
			element.SetParent(this);
		}
		this.ResetLayout();
	}

	/// <summary>
	/// Stops at the first child that is a Fragment; returns false for an empty group.
	/// </summary>
	internal bool HasTableElement()
	{
		bool result = false;
		foreach (ElementLocation location in this)
		{
			if (location.Element() is Fragment)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void InsertElement(Element element)
	{
		this.elements.Insert(element);
		this.ResetLayout();
	}

	void IElementCollection.ResetCursor()
	{
		this.elements.ResetCursor();
	}

	public override void RemoveAll()
	{
		this.elements.ResetCursor();
	}

	bool IElementCollection.NextRow()
	{
		return this.elements.NextRow();
	}

	bool IElementCollection.NextElement()
	{
		return this.elements.NextElement();
	}

	/// <summary>
	/// Advances within the current row and, when that row is exhausted, moves row by row until an
	/// element is found; false means the whole store has been walked.
	/// </summary>
	public override bool CanAdvance()
	{
		bool result = this.elements.NextElement();
		while (!result && this.elements.NextRow())
		{
			result = this.elements.NextElement();
		}
		return result;
	}

	internal IElementCollection Rewind()
	{
		IElementCollection collection = this;
		collection.ResetCursor();
		return collection;
	}

	/// <summary>
	/// Returns the group itself after resetting it, so only one enumeration of a given group can be
	/// in progress at a time.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((Element)this).GetEnumerator();
	}

	internal bool HasElements()
	{
		return this.elements.HasElements();
	}

	internal ElementHolderList LocateIn(RectangleF region)
	{
		return this.FindIntersecting(region, true);
	}

	/// <summary>
	/// Uses the size test with a 2-unit threshold: a child whose overlap with the region is 3 by 1
	/// is left in place, because its height does not exceed 2.
	/// </summary>
	internal ElementBuffer ExtractRegion(RectangleF region)
	{
		ElementHolderList found = this.SearchAligned(region, 2f, false) ?? new ElementHolderList();
		ElementBuffer buffer = new ElementBuffer();
		foreach (ElementLocation location in found)
		{
			buffer.AddElement(location.Element());
			// Children are removed one by one while being copied into the buffer; ApplyRules then
			// drops subgroups left empty and compacts the store.
			location.Remove();
		}
		this.ApplyRules();
		return buffer;
	}

	/// <summary>
	/// Returns null for an empty region, not an empty list; callers in this class replace null with
	/// an empty list.
	/// </summary>
	internal ElementHolderList FindIntersecting(RectangleF region, bool contained)
	{
		ElementHolderList result;
		if (region.IsEmpty)
		{
			result = null;
		}
		else
		{
			ElementHolderList found = new ElementHolderList();
			// The foreach below moves the store's shared cursor, so its position is saved here and
			// restored after the scan for any enumeration already in progress.
			this.elements.SaveCursor();
			foreach (ElementLocation location in this)
			{
				RectangleF overlap = RectangleF.Intersect(location.Element().Bounds(), region);
				if (!overlap.IsEmpty)
				{
					// With contained set, a child that only intersects the region is kept only if
					// Geometry.Contains accepts its bounds and the region.
					if (!contained || Geometry.Contains(location.Element().Bounds(), region))
					{
						found.Add(location);
					}
				}
			}
			this.elements.RestoreCursor();
			result = found;
		}
		return result;
	}

	internal ElementHolderList LocateWithin(RectangleF region, float threshold)
	{
		return this.SearchAligned(region, threshold, true);
	}

	/// <summary>
	/// Descends into subgroups that pass the threshold test and returns only non-group elements;
	/// each location refers to the store of the group in which it was found.
	/// </summary>
	internal ElementHolderList SearchNested(RectangleF region, float threshold)
	{
		ElementHolderList result = new ElementHolderList();
		ElementHolderList found = this.LocateWithin(region, threshold) ?? new ElementHolderList();
		foreach (ElementLocation location in found)
		{
			if (location.Element() is ElementGroup)
			{
				result.AddRange(((ElementGroup)location.Element()).SearchNested(region, threshold));
			}
			else
			{
				result.Add(location);
			}
		}
		return result;
	}

	internal ElementHolderList SearchAligned(RectangleF region, float threshold, bool exact)
	{
		ElementHolderList result;
		if (region.IsEmpty)
		{
			result = null;
		}
		else
		{
			ElementHolderList found = new ElementHolderList();
			this.elements.SaveCursor();
			foreach (ElementLocation location in this)
			{
				RectangleF overlap = RectangleF.Intersect(location.Element().Bounds(), region);
				if (!overlap.IsEmpty)
				{
					// Exact mode applies the area-ratio tests; otherwise an overlap only needs
					// width and height both greater than the threshold.
					if (exact ? ElementGroup.IsSignificantOverlap(location, threshold, overlap, region) : ElementGroup.ExceedsSize(threshold, overlap))
					{
						found.Add(location);
					}
				}
			}
			this.elements.RestoreCursor();
			result = found;
		}
		return result;
	}

	private static bool IsSignificantOverlap(ElementLocation location, float threshold, RectangleF overlap, RectangleF region)
	{
		// Example: an overlap of area 30 inside a region of area 100 with threshold 0.25 gives
		// 0.3, which passes.
		if (Geometry.Area(overlap) / Geometry.Area(region) > threshold)
		{
			return true;
		}
		// Next, a child whose coverage ratio against the region is exactly 1 passes if its overlap
		// ratio exceeds the threshold; the final test is the same check with the two rectangles
		// swapped.
		if (Geometry.CoverageRatio(location.Element().Bounds(), region) == 1f && Geometry.OverlapRatio(location.Element().Bounds(), region) > threshold)
		{
			return true;
		}
		if (Geometry.CoverageRatio(region, location.Element().Bounds()) != 1f)
		{
			return false;
		}
		return Geometry.OverlapRatio(region, location.Element().Bounds()) > threshold;
	}

	private static bool ExceedsSize(float threshold, RectangleF size)
	{
		return size.Width > threshold && size.Height > threshold;
	}

	/// <summary>
	/// The Arrange methods differ only in the CollectAdjacent flags: direction (to higher or lower
	/// row indices), whether the search stops at the first row with matches, and whether it stops
	/// at a row that does not overlap.
	/// </summary>
	internal ElementHolderList ArrangeInline(ElementLocation location, float horizontalTolerance, float verticalTolerance)
	{
		return this.CollectAdjacent(location.Row(), location.Column(), horizontalTolerance, verticalTolerance, false, true);
	}

	internal ElementHolderList ArrangeWithBreak(ElementLocation location, float horizontalTolerance, float verticalTolerance)
	{
		return this.CollectAdjacent(location.Row(), location.Column(), horizontalTolerance, verticalTolerance, false, true, true);
	}

	internal ElementHolderList ArrangeJustified(ElementLocation location, float horizontalTolerance, float verticalTolerance)
	{
		return this.CollectAdjacent(location.Row(), location.Column(), horizontalTolerance, verticalTolerance, true, true, true);
	}

	internal ElementHolderList ArrangeFloating(ElementLocation location, float horizontalTolerance, float verticalTolerance)
	{
		return this.CollectAdjacent(location.Row(), location.Column(), horizontalTolerance, verticalTolerance, true, true);
	}

	internal ElementHolderList ArrangeWrapped(ElementLocation location, float horizontalTolerance, float verticalTolerance)
	{
		ElementHolderList result = this.CollectAdjacent(location.Row(), location.Column(), horizontalTolerance, verticalTolerance, true, false);
		// Besides matches in other rows, close elements in the location's own row are added,
		// skipping the element itself.
		ArrayList columns = this.FindCloseElements(location.Element(), this.GetRow(location.Row()), verticalTolerance, horizontalTolerance);
		foreach (int column in columns)
		{
			if (column != location.Column())
			{
				result.Include(new ElementLocation(location.Row(), column, this.elements));
			}
		}
		return result;
	}

	internal ElementHolderList ArrangeCentered(ElementLocation location, float horizontalTolerance, float verticalTolerance)
	{
		ElementHolderList result = this.CollectAdjacent(location.Row(), location.Column(), horizontalTolerance, verticalTolerance, false, false);
		ArrayList columns = this.FindCloseElements(location.Element(), this.GetRow(location.Row()), verticalTolerance, horizontalTolerance);
		foreach (int column in columns)
		{
			if (column != location.Column())
			{
				result.Include(new ElementLocation(location.Row(), column, this.elements));
			}
		}
		return result;
	}

	/// <summary>
	/// Both left and right variants collect every match, because firstOnly is passed as false.
	/// </summary>
	internal ElementHolderList ArrangeLeft(ElementLocation location, float horizontalTolerance, float verticalTolerance)
	{
		return this.CollectNeighbours(location.Row(), location.Column(), horizontalTolerance, verticalTolerance, true, false);
	}

	internal ElementHolderList ArrangeRight(ElementLocation location, float horizontalTolerance, float verticalTolerance)
	{
		return this.CollectNeighbours(location.Row(), location.Column(), horizontalTolerance, verticalTolerance, false, false);
	}

	/// <summary>
	/// Works bottom-up: each subgroup applies its rules first, and a subgroup left with no elements
	/// is removed from this group.
	/// </summary>
	internal virtual bool ApplyRules()
	{
		foreach (ElementLocation location in this)
		{
			if (location.Element() is ElementGroup)
			{
				ElementGroup group = (ElementGroup)location.Element();
				group.ApplyRules();
				if (group.TotalCount() == 0)
				{
					location.Remove();
				}
			}
		}
		// Only the base layout reset is called here, so needsLayout and fontStyle keep their
		// current values.
		base.ResetLayout();
		return this.elements.Compact();
	}

	internal ElementLocation CreateLocation(int row, int column)
	{
		return new ElementLocation(row, column, this.elements);
	}

	internal void ClearElements()
	{
		this.elements.Clear();
	}

	/// <summary>
	/// True when every row is empty, including when the store has no rows at all.
	/// </summary>
	internal bool HasNoRows()
	{
		bool result = true;
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			if (this.GetRow(i).Count() != 0)
			{
				return false;
			}
		}
		return result;
	}

	internal void RemoveElement(Element element)
	{
		this.elements.Remove(element);
	}

	private void DetachFromParent()
	{
		this.elements.Normalize();
		if (base.Parent() != null)
		{
			((ElementGroup)base.Parent()).RemoveElement(this);
		}
	}

	/// <summary>
	/// Returns Undefined for no locations, the shared style when all match, and Mixed at the first
	/// difference; the first element is compared with itself, so it never triggers Mixed.
	/// </summary>
	internal static ElementFontStyle ResolveFontStyle(IEnumerable locations)
	{
		ElementFontStyle result = ElementFontStyle.Undefined;
		bool first = true;
		foreach (object item in locations)
		{
			ElementLocation location = (ElementLocation)item;
			if (first)
			{
				result = location.Element().FontStyle();
				first = false;
			}
			if (result != location.Element().FontStyle())
			{
				result = ElementFontStyle.Mixed;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// With no locations the count stays 0 and both coordinates become NaN; UpdateLayout avoids
	/// this by checking HasNoRows first.
	/// </summary>
	internal static PointF AveragePosition(IEnumerable locations)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		foreach (ElementLocation location in locations)
		{
			Element element = location.Element();
			sumX += element.Centroid().X;
			sumY += element.Centroid().Y;
			count += 1f;
		}
		return new PointF
		{
			X = sumX / count,
			Y = sumY / count
		};
	}

	internal static float ComputeAverageSpan(IEnumerable locations)
	{
		float sum = 0f;
		int count = 0;
		foreach (ElementLocation location in locations)
		{
			Element element = location.Element();
			sum += element.AverageHeight();
			count++;
		}
		return sum / (float)count;
	}

	/// <summary>
	/// Shapes contribute their full bounding area, while other elements contribute their own area
	/// ratio times their bounding area. Example: a 10 by 10 shape plus a 20 by 10 element with
	/// ratio 0.5 gives 200, divided by a 40 by 10 group, which yields 0.5.
	/// </summary>
	internal static float ComputeTotalArea(IEnumerable locations, float width, float height)
	{
		float area = 0f;
		foreach (ElementLocation location in locations)
		{
			Element element = location.Element();
			if (element is ShapeElement)
			{
				area += element.Bounds().Width * element.Bounds().Height;
			}
			else
			{
				area = area + element.TotalArea() * element.Bounds().Width * element.Bounds().Height;
			}
		}
		// A zero-width or zero-height group returns 0 instead of dividing by zero.
		if (width * height == 0f)
		{
			return 0f;
		}
		return area / (width * height);
	}

	/// <summary>
	/// Scans every row except the reference cell and skips text elements; the two tolerance
	/// parameters are not read in this method.
	/// </summary>
	private ElementHolderList CollectNeighbours(int row, int column, float horizontalTolerance, float verticalTolerance, bool leftward, bool firstOnly)
	{
		ElementHolderList result = new ElementHolderList();
		Element element = this.GetRow(row).ElementAt(column);
		for (int i = 0; i < this.Count(); i++)
		{
			bool hasMore = this.elements.GetRow(i).Count != 0;
			int j = 0;
			while (hasMore)
			{
				if (i != row || j != column)
				{
					Element other = this.GetRow(i).ElementAt(j);
					if (!(other is TextElement))
					{
						// In leftward mode, the scan of a row stops at the first non-text element
						// whose right edge lies beyond the reference element's right edge.
						hasMore = !leftward || other.Bounds().Right <= element.Bounds().Right;
						// Besides overlapping the reference vertically, a match in rightward mode
						// must start at or to the right of the reference's left edge.
						if (hasMore && Geometry.OverlapsVertically(element, other) && (leftward || other.Bounds().Left >= element.Bounds().Left))
						{
							result.Add(new ElementLocation(i, j, this.elements));
							if (firstOnly)
							{
								return result;
							}
						}
					}
				}
				// The row scan also ends after its last column, whatever the leftward test
				// decided.
				hasMore = hasMore && j + 1 < this.elements.GetRow(i).Count;
				j++;
			}
		}
		return result;
	}

	private ElementHolderList CollectAdjacent(int row, int column, float horizontalTolerance, float verticalTolerance, bool downward, bool firstMatch)
	{
		return this.CollectAdjacent(row, column, horizontalTolerance, verticalTolerance, downward, firstMatch, false);
	}

	/// <summary>
	/// Walks away from the start row one row at a time, in whichever direction downward selects,
	/// and collects close elements from each row whose extent overlaps the start row.
	/// </summary>
	private ElementHolderList CollectAdjacent(int row, int column, float horizontalTolerance, float verticalTolerance, bool downward, bool firstMatch, bool stopOnGap)
	{
		ElementHolderList result = new ElementHolderList();
		Element element = this.GetRow(row).ElementAt(column);
		int current = row;
		ElementList startRow = this.GetRow(row);
		bool searching = true;
		while (searching)
		{
			if (downward)
			{
				current++;
			}
			else
			{
				current--;
			}
			// The walk ends when it passes either end of the store.
			if (downward ? current >= this.Count() : current < 0)
			{
				searching = false;
				continue;
			}
			ElementList candidateRow = this.GetRow(current);
			// Empty rows and rows with empty bounds are skipped, without ending the search.
			if (candidateRow.Count() == 0 || candidateRow.Bounds().IsEmpty)
			{
				continue;
			}
			if (!Geometry.RowsOverlap(startRow, candidateRow))
			{
				// A non-overlapping row ends the walk toward higher indices, and ends the walk
				// toward lower indices only when stopOnGap is set; otherwise that row is skipped.
				if (downward || stopOnGap)
				{
					searching = false;
				}
				continue;
			}
			ArrayList columns = this.FindCloseElements(element, candidateRow, verticalTolerance, horizontalTolerance);
			if (columns.Count == 0)
			{
				continue;
			}
			foreach (int index in columns)
			{
				result.Add(new ElementLocation(current, index, this.elements));
			}
			// With firstMatch, only the nearest row that has matches is returned.
			if (firstMatch)
			{
				searching = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns column indices in the given row. A non-text element qualifies when its horizontal
	/// gap is below the horizontal tolerance and it is either aligned with the element or its
	/// vertical gap is below the vertical tolerance.
	/// </summary>
	private ArrayList FindCloseElements(Element element, ElementList row, float verticalTolerance, float horizontalTolerance)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < row.Count(); i++)
		{
			Element other = row.ElementAt(i);
			if (!(other is TextElement) && Geometry.HorizontalGap(element, other) < horizontalTolerance && (Geometry.AreAligned(element, other) || Geometry.VerticalGap(element, other) < verticalTolerance))
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	private void UpdateLayout()
	{
		// The flag is cleared first, so getter calls on this group during the update return the
		// stored fields instead of starting another update.
		this.needsLayout = false;
		// An all-empty group gets zero and default values, which avoids the NaN averages and the
		// exception in UpdateFirstPosition.
		if (!this.HasNoRows())
		{
			// The Update methods below enumerate this group and so move the shared cursor; it is
			// restored before returning.
			this.elements.SaveCursor();
			this.DetachFromParent();
			this.UpdateCentroid();
			this.UpdateAverageSpan();
			this.UpdateFirstPosition();
			this.UpdateTotalArea();
			this.UpdateFontStyle();
			this.elements.RestoreCursor();
			return;
		}
		this.centroid = default(PointF);
		this.averageSpan = 0f;
		this.firstPosition = default(PointF);
		this.totalArea = 0f;
		this.fontStyle = ElementFontStyle.Undefined;
	}

	private void UpdateCentroid()
	{
		this.centroid = ElementGroup.AveragePosition(this);
	}

	private void UpdateAverageSpan()
	{
		this.averageSpan = ElementGroup.ComputeAverageSpan(this);
	}

	private void UpdateFirstPosition()
	{
		int row = 0;
		// Leading empty rows are skipped, so the first position comes from the first element of
		// the first non-empty row.
		while (row < this.elements.RowCount() && this.elements.GetRow(row).Count == 0)
		{
			row++;
		}
		// Reached only when every row is empty; UpdateLayout checks HasNoRows before calling this
		// method.
		if (row == this.elements.RowCount())
		{
			throw new InvalidOperationException(StringCipher.Decrypt("AclixSGrYahE/JuyX8dEPbqR6bcUgdc2Su1szf3gFpKyvmyMO+dSXXg==", "72ee88418570487da47dd1777e55924c"));
		}
		this.firstPosition = ((Element)this.elements.GetRow(row)[0]).FirstPosition();
	}

	private void UpdateTotalArea()
	{
		this.totalArea = ElementGroup.ComputeTotalArea(this, base.Bounds().Width, base.Bounds().Height);
	}

	private void UpdateFontStyle()
	{
		this.fontStyle = ElementGroup.ResolveFontStyle(this);
	}

	/// <summary>
	/// Returns the number of rows, not the number of elements; TotalCount gives the element count.
	/// </summary>
	internal int Count()
	{
		return this.elements.RowCount();
	}

	internal ElementList GetRow(int index)
	{
		return new ElementList(this.elements.GetRow(index));
	}

	internal void SetRow(int index, ElementList row)
	{
		this.elements.SetRow(index, row.ToArrayList());
	}

	/// <summary>
	/// Getting the bounds brings the cached layout values up to date first, even though the
	/// rectangle itself comes from the store.
	/// </summary>
	internal override RectangleF Bounds()
	{
		if (this.needsLayout)
		{
			this.UpdateLayout();
		}
		return this.elements.Bounds();
	}

	internal override string Text()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			foreach (Element element in this.elements.GetRow(i))
			{
				stringBuilder.Append(element.Text());
			}
			// A fixed decrypted separator follows every row, including the last one and empty
			// rows.
			stringBuilder.Append(StringCipher.Decrypt("HiAQlOhLkFZvfhBdcwo6Tfho1OrhRbhbELz/hvLa4l0=", "8f72b59c9902420bab19ce22b6b724f5"));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads the first element of row 0 directly, so row 0 must not be empty.
	/// </summary>
	internal override RectangleF FirstBounds()
	{
		ArrayList arrayList = this.elements.GetRow(0);
		return (arrayList[0] as Element).FirstBounds();
	}

	internal override void SetBounds(RectangleF bounds)
	{
	}

	internal override PointF Centroid()
	{
		if (this.needsLayout)
		{
			this.UpdateLayout();
		}
		return this.centroid;
	}

	internal override float AverageHeight()
	{
		if (this.needsLayout)
		{
			this.UpdateLayout();
		}
		return this.averageSpan;
	}

	internal override PointF FirstPosition()
	{
		if (this.needsLayout)
		{
			this.UpdateLayout();
		}
		return this.firstPosition;
	}

	/// <summary>
	/// The value set here is replaced by the next layout update after any change to the group.
	/// </summary>
	internal override void SetFirstPosition(PointF position)
	{
		this.firstPosition = position;
	}

	internal override float TotalArea()
	{
		if (this.needsLayout)
		{
			this.UpdateLayout();
		}
		return this.totalArea;
	}

	internal override ElementFontStyle FontStyle()
	{
		if (this.needsLayout)
		{
			this.UpdateLayout();
		}
		return this.fontStyle;
	}

	internal double TotalWeight()
	{
		return this.elements.TotalWeight();
	}

	ElementLocation IElementCollection.CurrentLocation()
	{
		return this.elements.CurrentLocation();
	}

	public override object CurrentItem()
	{
		return this.elements.CurrentLocation();
	}

	internal int TotalCount()
	{
		int total = 0;
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			total += this.elements.GetRow(i).Count;
		}
		return total;
	}

	internal override bool IsTerminal()
	{
		return true;
	}

	/// <summary>
	/// Starts from negative infinity so that the first row sets the maximum; a group with no rows
	/// returns 0.
	/// </summary>
	internal override float MaxSpan()
	{
		float maximum = float.NegativeInfinity;
		for (int i = 0; i < this.Count(); i++)
		{
			if (maximum < System.Math.Abs(this.GetRow(i).MaxSpan()))
			{
				maximum = this.GetRow(i).MaxSpan();
			}
		}
		if (maximum == float.NegativeInfinity)
		{
			return 0f;
		}
		return maximum;
	}

	/// <summary>
	/// Returns an empty string for an all-empty group, the shared caption when all children agree,
	/// and a fixed decrypted string as soon as two captions differ.
	/// </summary>
	internal override string Caption()
	{
		string result = "";
		if (this.HasNoRows())
		{
			return result;
		}
		int first = 0;
		while (this.GetRow(first).Count() == 0)
		{
			first++;
		}
		result = this.GetRow(first).ElementAt(0).Caption();
		foreach (ElementLocation location in this)
		{
			if (result != location.Element().Caption())
			{
				result = StringCipher.Decrypt("VeTAug6+ZtdrUas0BTnVKA==", "a6acccebb0564f099e0cc621864436f9");
				break;
			}
		}
		return result;
	}

	internal override float AverageWeight()
	{
		float sum = 0f;
		if (this.HasNoRows())
		{
			return 0f;
		}
		for (int i = 0; i < this.Count(); i++)
		{
			sum += this.GetRow(i).AverageWeight();
		}
		// Divides by the number of rows, including empty rows, not by the number of non-empty
		// rows.
		return sum / (float)this.Count();
	}

	internal override bool IsValid()
	{
		return true;
	}

	/// <summary>
	/// Sets the shared static values: an index of -1 and an infinite distance.
	/// </summary>
	static ElementGroup()
	{
		sentinelIndex = -1;
		maxDistance = float.PositiveInfinity;
	}
}
