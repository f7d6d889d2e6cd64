/*
 * Holds page elements in a grid of rows and acts as a composite element, computing its own centre,
 * spacing, location, coverage ratio and font style from its children on demand. Mutators such as
 * AddElement, AddRange and RemoveElement mark the group dirty, and the next geometry or style
 * query runs Recalculate once and serves cached values until the next change. The group is its own
 * enumerator over the grid's shared cursor, so every foreach rewinds that one cursor; region
 * searches save and restore the cursor position around their loops. Neighbour queries walk rows
 * forward or backward from a given ElementRef and use GeometryHelper gap and overlap tests to pick
 * nearby elements.
 */
using System.Collections;
using System.Text;

internal partial class ElementGroup : IElementVisitor, IElementCursor, IEnumerator, IEnumerable
{
	internal ElementGroup()
	{
		// Starting dirty makes the first geometry or style query run Recalculate.
		isDirty = true;
		grid = new ElementGrid();
	}

	internal ElementGroup(ArrayList elements)
	{
		isDirty = true;
		grid = new ElementGrid();
		// Each item is cast to IElementVisitor by the foreach, so any other item type throws
		// InvalidCastException.
		foreach (IElementVisitor item in elements)
		{
			AddElement(item);
		}
	}

	internal virtual bool AddElement(IElementVisitor element)
	{
		// The element is added and parented before ResetLayout, so the cached values are
		// recomputed with it included.
		grid.Add(element);
		element.SetParent(this);
		ResetLayout();
		return true;
	}

	internal void AddGroup(ElementGroup group)
	{
		// Only the other group's direct children are re-parented here; nested groups come over
		// whole.
		foreach (ElementRef item in group)
		{
			AddElement(item.Element());
		}
	}

	internal ArrayList ToArrayList()
	{
		ArrayList arrayList = new ArrayList();
		int num = 0;
		while (num < grid.RowCount())
		{
			int num2 = 0;
			while (num2 < grid.GetRow(num).Count)
			{
				arrayList.Add(grid.GetRow(num)[num2]);
				num2++;
			}
			num++;
		}
		return arrayList;
	}

	internal override void ResetLayout()
	{
		// Clearing the style and setting isDirty makes every cached property recompute on its next
		// read.
		cachedStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		isDirty = true;
		base.ResetLayout();
	}

	internal override void EmitTo(RenderTarget target)
	{
		// Location() may itself trigger Recalculate; the marker is a line from Location to a point
		// 2 units to its right, drawn before the children.
		System.Drawing.PointF end = new System.Drawing.PointF(Location().X + 2f, Location().Y);
		ElementKey drawBackGroundCommand = ElementKey.CreateLine(Location(), end);
		drawBackGroundCommand.SetStyle(new TextStyle(MarkerColors.Default));
		target.Add((ChartElement)drawBackGroundCommand);
		foreach (ElementRef item in this)
		{
			item.Element().EmitTo(target);
		}
	}

	internal ElementCollection SortByDimension(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool ascending)
	{
		// The same collection instance is reused and returned on every call, so a later call
		// rewrites what an earlier caller holds.
		if (sortedElements == null)
		{
			sortedElements = new ElementCollection(dimension, ascending);
		}
		else
		{
			sortedElements.Clear();
			sortedElements.SortBy(dimension, ascending);
		}
		// ElementCount returns the row count, so i walks rows and j walks the elements within each
		// row.
		for (int i = 0; i < ElementCount(); i++)
		{
			for (int j = 0; j < grid.GetRow(i).Count; j++)
			{
				sortedElements.Add(new ElementRef(i, j, grid));
			}
		}
		sortedElements.SortBy(dimension, ascending);
		return sortedElements;
	}

	internal virtual void AddRange(ArrayList elements)
	{
		// All elements are added first and ResetLayout runs once at the end, rather than once per
		// element as AddElement does.
		grid.AddRange(elements);
		foreach (IElementVisitor item in elements)
		{
			item.SetParent(this);
		}
		ResetLayout();
	}

	internal bool IsFlat()
	{
		bool result = false;
		// Looks only at direct children and stops at the first FlatElement; an empty group returns
		// false.
		foreach (ElementRef item in this)
		{
			if (item.Element() is FlatElement)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void RemoveElement(IElementVisitor element)
	{
		grid.Remove(element);
		ResetLayout();
	}

	void IElementCursor.Reset()
	{
		grid.ResetCursor();
	}

	public override void ClearElements()
	{
		// Only rewinds the grid cursor; no element is removed from the grid.
		grid.ResetCursor();
	}

	bool IElementCursor.NextRow()
	{
		return grid.NextRow();
	}

	bool IElementCursor.NextElement()
	{
		return grid.NextInRow();
	}

	public override bool MoveNext()
	{
		// Tries the current row first; when it is exhausted, rows are advanced until one yields an
		// element, so empty rows are skipped and false means every row is done.
		bool flag = grid.NextInRow();
		while (!flag && grid.NextRow())
		{
			flag = grid.NextInRow();
		}
		return flag;
	}

	internal IElementCursor Restart()
	{
		IElementCursor cursor = this;
		cursor.Reset();
		return cursor;
	}

	public override IEnumerator GetEnumerator()
	{
		// The enumerator is the group itself, so two loops over the same group at once share one
		// cursor.
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	internal bool ContainsGroups()
	{
		return grid.HasGroups();
	}

	internal ElementCollection ElementsWithin(System.Drawing.RectangleF region)
	{
		return FindIntersecting(region, fullyInside: true);
	}

	internal FlowGroup ToFlowGroup(System.Drawing.RectangleF region)
	{
		// With limited false, threshold 2 means an element is taken only if its overlap with
		// region is wider and taller than 2 units; a null result from an empty region becomes an
		// empty collection.
		ElementCollection found = SearchRegion(region, 2f, limited: false) ?? new ElementCollection();
		FlowGroup flowGroup = new FlowGroup();
		foreach (ElementRef item in found)
		{
			((ElementGroup)flowGroup).AddElement(item.Element());
			// Each matched entry leaves this group after it joins the new FlowGroup, and
			// FlattenNested then drops nested groups left empty and compacts the grid.
			item.Remove();
		}
		FlattenNested();
		return flowGroup;
	}

	internal ElementCollection FindIntersecting(System.Drawing.RectangleF region, bool fullyInside)
	{
		// An empty region yields null, not an empty collection, so callers must check for it.
		if (region.IsEmpty)
		{
			return null;
		}
		ElementCollection result = new ElementCollection();
		// The foreach below rewinds the shared cursor, so the position is saved here and restored
		// after the loop for any caller that was mid-iteration.
		grid.SavePosition();
		foreach (ElementRef item in this)
		{
			System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Intersect(item.Element().Bounds(), region);
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			// With fullyInside false, any non-empty intersection is enough; with true, the
			// element's bounds must also lie inside region.
			if (!fullyInside || GeometryHelper.IsInside(item.Element().Bounds(), region))
			{
				result.Add(item);
			}
		}
		grid.RestorePosition();
		return result;
	}

	internal ElementCollection FindWithinDistance(System.Drawing.RectangleF region, float threshold)
	{
		return SearchRegion(region, threshold, limited: true);
	}

	internal ElementCollection FindInGroups(System.Drawing.RectangleF region, float threshold)
	{
		ElementCollection result = new ElementCollection();
		ElementCollection found = FindWithinDistance(region, threshold) ?? new ElementCollection();
		foreach (ElementRef item in found)
		{
			// Nested groups are searched recursively with the same region and threshold, so the
			// result holds only non-group elements, each referring to the grid of its own group.
			if (item.Element() is ElementGroup)
			{
				result.AddAll(((ElementGroup)item.Element()).FindInGroups(region, threshold));
				continue;
			}
			result.Add(item);
		}
		return result;
	}

	internal ElementCollection SearchRegion(System.Drawing.RectangleF region, float threshold, bool limited)
	{
		if (region.IsEmpty)
		{
			return null;
		}
		ElementCollection result = new ElementCollection();
		grid.SavePosition();
		foreach (ElementRef item in this)
		{
			System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Intersect(item.Element().Bounds(), region);
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			// The limited test compares ratios with threshold, while the other test treats
			// threshold as a minimum width and height in units.
			if (limited ? IsSignificantOverlap(item, threshold, rectangleF, region) : IsLargeEnough(threshold, rectangleF))
			{
				result.Add(item);
			}
		}
		grid.RestorePosition();
		return result;
	}

	private static bool IsSignificantOverlap(ElementRef entry, float threshold, System.Drawing.RectangleF overlap, System.Drawing.RectangleF region)
	{
		// Example: overlap area 30 over region area 100 gives 0.3, which passes for a threshold of
		// 0.25.
		if (GeometryHelper.Area(overlap) / GeometryHelper.Area(region) > threshold)
		{
			return true;
		}
		// The second and third tests swap the roles of the element bounds and region, so
		// containment either way, paired with a large enough ExtentRatio, also passes.
		if (GeometryHelper.OverlapRatio(entry.Element().Bounds(), region) == 1f && GeometryHelper.ExtentRatio(entry.Element().Bounds(), region) > threshold)
		{
			return true;
		}
		if (GeometryHelper.OverlapRatio(region, entry.Element().Bounds()) != 1f)
		{
			return false;
		}
		return GeometryHelper.ExtentRatio(region, entry.Element().Bounds()) > threshold;
	}

	private static bool IsLargeEnough(float threshold, System.Drawing.RectangleF overlap)
	{
		// Example with threshold 2: an overlap of 3 by 1.5 fails because the height is not above
		// 2.
		if (overlap.Width > threshold)
		{
			return overlap.Height > threshold;
		}
		return false;
	}

	internal ElementCollection GetAdjacentLeft(ElementRef entry, float verticalLimit, float horizontalLimit)
	{
		bool aSpecifiedSpaceExtensionIsRequired = false;
		bool areLandscapeVectorsOrdered = true;
		// Searches backward through the rows and does not stop at rows that fail the overlap test,
		// ending at the first row with near elements.
		return FindAligned(entry.Row(), entry.Index(), verticalLimit, horizontalLimit, aSpecifiedSpaceExtensionIsRequired, areLandscapeVectorsOrdered);
	}

	internal ElementCollection GetAdjacentRight(ElementRef entry, float verticalLimit, float horizontalLimit)
	{
		bool aSpecifiedSpaceExtensionIsRequired = false;
		bool areLandscapeVectorsOrdered = true;
		// Searches backward, but stopAtGap ends the search at the first row that does not overlap
		// the entry's row.
		return FindAligned(entry.Row(), entry.Index(), verticalLimit, horizontalLimit, aSpecifiedSpaceExtensionIsRequired, areLandscapeVectorsOrdered, stopAtGap: true);
	}

	internal ElementCollection GetAdjacentAbove(ElementRef entry, float verticalLimit, float horizontalLimit)
	{
		bool aSpecifiedSpaceExtensionIsRequired = true;
		bool areLandscapeVectorsOrdered = true;
		// Searches forward and returns the first row with near elements; a forward search always
		// stops at a non-overlapping row.
		return FindAligned(entry.Row(), entry.Index(), verticalLimit, horizontalLimit, aSpecifiedSpaceExtensionIsRequired, areLandscapeVectorsOrdered, stopAtGap: true);
	}

	internal ElementCollection GetAdjacentBelow(ElementRef entry, float verticalLimit, float horizontalLimit)
	{
		bool aSpecifiedSpaceExtensionIsRequired = true;
		bool areLandscapeVectorsOrdered = true;
		// With forward true, stopAtGap has no effect, so this call behaves like GetAdjacentAbove.
		return FindAligned(entry.Row(), entry.Index(), verticalLimit, horizontalLimit, aSpecifiedSpaceExtensionIsRequired, areLandscapeVectorsOrdered);
	}

	internal ElementCollection GetAlignedGroups(ElementRef entry, float verticalLimit, float horizontalLimit)
	{
		bool aSpecifiedSpaceExtensionIsRequired = true;
		bool areLandscapeVectorsOrdered = false;
		ElementCollection result = FindAligned(entry.Row(), entry.Index(), verticalLimit, horizontalLimit, aSpecifiedSpaceExtensionIsRequired, areLandscapeVectorsOrdered);
		// Also gathers near elements in the entry's own row, skipping the entry itself; AddUnique
		// avoids duplicates.
		ArrayList near = FindNear(entry.Element(), this[entry.Row()], horizontalLimit, verticalLimit);
		foreach (int item in near)
		{
			if (item == entry.Index())
			{
				continue;
			}
			result.AddUnique(new ElementRef(entry.Row(), item, grid));
		}
		return result;
	}

	internal ElementCollection GetAlignedRows(ElementRef entry, float verticalLimit, float horizontalLimit)
	{
		bool aSpecifiedSpaceExtensionIsRequired = false;
		bool areLandscapeVectorsOrdered = false;
		// Searches backward through all rows without stopping at the first match, then adds near
		// elements from the entry's own row.
		ElementCollection result = FindAligned(entry.Row(), entry.Index(), verticalLimit, horizontalLimit, aSpecifiedSpaceExtensionIsRequired, areLandscapeVectorsOrdered);
		ArrayList near = FindNear(entry.Element(), this[entry.Row()], horizontalLimit, verticalLimit);
		foreach (int item in near)
		{
			if (item == entry.Index())
			{
				continue;
			}
			result.AddUnique(new ElementRef(entry.Row(), item, grid));
		}
		return result;
	}

	internal ElementCollection GetNearestLeft(ElementRef entry, float verticalLimit, float horizontalLimit)
	{
		bool aSpecifiedSpaceExtensionIsRequired = true;
		bool areLandscapeVectorsOrdered = false;
		// Passes true as leftSide, so each row scan stops once a candidate's right edge goes past
		// the origin's, and false as firstOnly, so every match is returned.
		return FindInRows(entry.Row(), entry.Index(), verticalLimit, horizontalLimit, aSpecifiedSpaceExtensionIsRequired, areLandscapeVectorsOrdered);
	}

	internal ElementCollection GetNearestRight(ElementRef entry, float verticalLimit, float horizontalLimit)
	{
		bool aSpecifiedSpaceExtensionIsRequired = false;
		bool areLandscapeVectorsOrdered = false;
		// With leftSide false, candidates qualify only if their left edge is at or right of the
		// origin's, and every row is scanned in full.
		return FindInRows(entry.Row(), entry.Index(), verticalLimit, horizontalLimit, aSpecifiedSpaceExtensionIsRequired, areLandscapeVectorsOrdered);
	}

	internal virtual bool FlattenNested()
	{
		// Nested groups are flattened depth first, and any that end up with no children are
		// removed from this grid.
		foreach (ElementRef item in this)
		{
			if (item.Element() is ElementGroup)
			{
				ElementGroup group = (ElementGroup)item.Element();
				group.FlattenNested();
				if (group.TotalChildCount() == 0)
				{
					item.Remove();
				}
			}
		}
		// Calls the base version directly, so isDirty and cachedStyle are left as they are in this
		// class.
		base.ResetLayout();
		return grid.Compact();
	}

	internal ElementRef CreateEntry(int row, int index)
	{
		return new ElementRef(row, index, grid);
	}

	internal void SortElements()
	{
		grid.Sort();
	}

	internal bool AllRowsEmpty()
	{
		bool result = true;
		// Returns true also when the grid has no rows at all.
		for (int i = 0; i < grid.RowCount(); i++)
		{
			if (this[i].Count() == 0)
			{
				continue;
			}
			result = false;
			break;
		}
		return result;
	}

	internal void InsertElement(IElementVisitor element)
	{
		// Unlike AddElement, this sets no parent and does not reset the layout.
		grid.Insert(element);
	}

	private void RefreshGrid()
	{
		grid.Refresh();
		// After refreshing its own grid, the group re-inserts itself into its parent's grid
		// through InsertElement.
		if (Parent() != null)
		{
			((ElementGroup)Parent()).InsertElement(this);
		}
	}

	internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetCommonFontStyle(IEnumerable elements)
	{
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		bool first = true;
		// An empty input returns Undefined; the first differing style turns the result into Mixed
		// and ends the loop.
		foreach (ElementRef item in elements)
		{
			if (first)
			{
				style = item.Element().Style();
				first = false;
			}
			if (style != item.Element().Style())
			{
				style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
				break;
			}
		}
		return style;
	}

	internal static System.Drawing.PointF GetCentroid(IEnumerable elements)
	{
		float x = 0f;
		float y = 0f;
		float count = 0f;
		foreach (ElementRef item in elements)
		{
			IElementVisitor element = item.Element();
			x += element.Center().X;
			y += element.Center().Y;
			count++;
		}
		// With no elements count is 0 and the division yields NaN; Recalculate only calls this
		// when some row is non-empty.
		return new System.Drawing.PointF(x / count, y / count);
	}

	internal static float GetAverageSize(IEnumerable elements)
	{
		float sum = 0f;
		int count = 0;
		foreach (ElementRef item in elements)
		{
			IElementVisitor element = item.Element();
			sum += element.Spacing();
			count++;
		}
		// Averages the children's Spacing; integer count 0 makes this 0/0 and gives NaN.
		return sum / count;
	}

	internal static float GetCoverageRatio(IEnumerable elements, float width, float height)
	{
		float covered = 0f;
		foreach (ElementRef item in elements)
		{
			IElementVisitor element = item.Element();
			// A ContentBlock counts its full area; other elements count area times Ratio, so a 10
			// by 5 element with Ratio 0.4 adds 20.
			if (element is ContentBlock)
			{
				covered += element.Bounds().Width * element.Bounds().Height;
			}
			else
			{
				covered += element.Ratio() * element.Bounds().Width * element.Bounds().Height;
			}
		}
		// A zero width or height returns 0 instead of dividing by zero.
		if (width * height != 0f)
		{
			return covered / (width * height);
		}
		return 0f;
	}

	private ElementCollection FindInRows(int row, int index, float verticalLimit, float horizontalLimit, bool leftSide, bool firstOnly)
	{
		ElementCollection result = new ElementCollection();
		IElementVisitor origin = this[row].Get(index);
		for (int r = 0; r < ElementCount(); r++)
		{
			// Rows are scanned in order, and the first match is returned at once when firstOnly is
			// true.
			bool more = grid.GetRow(r).Count != 0;
			int i = 0;
			while (more)
			{
				if (r != row || i != index)
				{
					IElementVisitor candidate = this[r].Get(i);
					if (!(candidate is DecorationElement))
					{
						bool onSide = true;
						if (leftSide)
						{
							// Here more doubles as the row-scan flag: a candidate whose right edge
							// passes the origin's ends this row's scan.
							more = candidate.Bounds().Right <= origin.Bounds().Right;
						}
						else
						{
							onSide = candidate.Bounds().Left >= origin.Bounds().Left;
						}
						if (more && GeometryHelper.IsAligned(origin, candidate) && onSide)
						{
							result.Add(new ElementRef(r, i, grid));
							if (firstOnly)
							{
								return result;
							}
						}
					}
				}
				// The scan of a row ends when the flag is false or the last index has been
				// visited.
				more = more && i + 1 < grid.GetRow(r).Count;
				i++;
			}
		}
		return result;
	}

	private ElementCollection FindAligned(int row, int index, float verticalLimit, float horizontalLimit, bool forward, bool firstOnly)
	{
		return FindAligned(row, index, verticalLimit, horizontalLimit, forward, firstOnly, false);
	}

	private ElementCollection FindAligned(int row, int index, float verticalLimit, float horizontalLimit, bool forward, bool firstOnly, bool stopAtGap)
	{
		ElementCollection result = new ElementCollection();
		IElementVisitor origin = this[row].Get(index);
		int current = row;
		ElementRow originRow = this[row];
		bool searching = true;
		while (searching)
		{
			if (forward)
			{
				current++;
				// Forward moves to higher row indices and backward to lower ones, and either
				// direction stops at the grid's ends.
				if (current >= ElementCount())
				{
					break;
				}
			}
			else
			{
				current--;
				if (current < 0)
				{
					break;
				}
			}
			ElementRow candidateRow = this[current];
			// Rows with no elements or empty bounds are skipped without counting as a gap.
			if (candidateRow.Count() == 0 || candidateRow.Bounds().IsEmpty)
			{
				continue;
			}
			if (GeometryHelper.RowsOverlap(originRow, candidateRow))
			{
				ArrayList indices = FindNear(origin, candidateRow, horizontalLimit, verticalLimit);
				if (indices.Count == 0)
				{
					// An overlapping row with no near elements does not stop the search.
					continue;
				}
				foreach (int i in indices)
				{
					result.Add(new ElementRef(current, i, grid));
				}
				if (firstOnly)
				{
					searching = false;
				}
			}
			else if (forward || stopAtGap)
			{
				searching = false;
			}
		}
		return result;
	}

	private ArrayList FindNear(IElementVisitor element, ElementRow row, float horizontalLimit, float verticalLimit)
	{
		ArrayList indices = new ArrayList();
		for (int i = 0; i < row.Count(); i++)
		{
			IElementVisitor candidate = row.Get(i);
			// Decoration elements are never returned as neighbours.
			if (candidate is DecorationElement)
			{
				continue;
			}
			// A candidate is near when its vertical gap is under verticalLimit and it either
			// overlaps the element or its horizontal gap is under horizontalLimit.
			if (GeometryHelper.VerticalGap(element, candidate) < verticalLimit && (GeometryHelper.Overlaps(element, candidate) || GeometryHelper.HorizontalGap(element, candidate) < horizontalLimit))
			{
				indices.Add(i);
			}
		}
		return indices;
	}

	private void Recalculate()
	{
		// The flag is cleared first so that the Bounds() call inside UpdateRatio does not start
		// Recalculate again.
		isDirty = false;
		if (!AllRowsEmpty())
		{
			// The Update helpers enumerate this group and rewind the shared cursor, so its
			// position is saved and restored around them.
			grid.SavePosition();
			RefreshGrid();
			UpdateCenter();
			UpdateSpacing();
			UpdateLocation();
			UpdateRatio();
			UpdateStyle();
			grid.RestorePosition();
			return;
		}
		// With every row empty, all cached values fall back to zero or Undefined.
		cachedCenter = default(System.Drawing.PointF);
		cachedSpacing = 0f;
		cachedLocation = default(System.Drawing.PointF);
		cachedRatio = 0f;
		cachedStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	private void UpdateCenter()
	{
		cachedCenter = GetCentroid(this);
	}

	private void UpdateSpacing()
	{
		cachedSpacing = GetAverageSize(this);
	}

	private void UpdateLocation()
	{
		int row = 0;
		// Location comes from the first element of the first non-empty row; Recalculate ensures
		// such a row exists before this runs.
		while (row < grid.RowCount() && grid.GetRow(row).Count == 0)
		{
			row++;
		}
		if (row == grid.RowCount())
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.Decode("갭짲鏦䜯騱錳艵飷脹魻\u0fbd餿墁蛃芅猇ꁉꅋ뵍끏뱑뽓뵕", 10));
		}
		cachedLocation = ((IElementVisitor)grid.GetRow(row)[0]).Location();
	}

	private void UpdateRatio()
	{
		cachedRatio = GetCoverageRatio(this, Bounds().Width, Bounds().Height);
	}

	private void UpdateStyle()
	{
		cachedStyle = GetCommonFontStyle(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ElementCount()
	{
		return grid.RowCount();
	}

	internal ElementRow this[int index]
	{
		get
		{
			// Each read wraps the grid row in a new ElementRow; a set replaces the whole row with
			// the value's contents.
			return new ElementRow(grid.GetRow(index));
		}
		set
		{
			grid.SetRow(index, value.ToArrayList());
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.RectangleF Bounds()
	{
		// Bounds come from the grid, but the refresh in Recalculate runs first when the group is
		// dirty.
		if (isDirty)
		{
			Recalculate();
		}
		return grid.Bounds();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Text()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < grid.RowCount(); i++)
		{
			ArrayList arrayList = grid.GetRow(i);
			foreach (IElementVisitor item in arrayList)
			{
				stringBuilder.Append(item.Text());
			}
			// A decoded separator follows every row, empty rows included.
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.Decode("", 16));
		}
		return stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Center()
	{
		if (isDirty)
		{
			Recalculate();
		}
		return cachedCenter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float Spacing()
	{
		if (isDirty)
		{
			Recalculate();
		}
		return cachedSpacing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.PointF Location()
	{
		if (isDirty)
		{
			Recalculate();
		}
		return cachedLocation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetLocation(System.Drawing.PointF location)
	{
		// Writes the cache without clearing isDirty, so if the group is dirty the next Location()
		// read recalculates and overwrites this value.
		cachedLocation = location;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float Ratio()
	{
		if (isDirty)
		{
			Recalculate();
		}
		return cachedRatio;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		if (isDirty)
		{
			Recalculate();
		}
		return cachedStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Weight()
	{
		return grid.Weight();
	}

	[System.Runtime.CompilerServices.SpecialName]
	ElementRef IElementCursor.Current()
	{
		return grid.Current();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object CurrentItem()
	{
		return grid.Current();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int TotalChildCount()
	{
		// Counts only direct children; elements inside nested groups are not included.
		int num = 0;
		for (int i = 0; i < grid.RowCount(); i++)
		{
			num += grid.GetRow(i).Count;
		}
		return num;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsContainer()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float MaxDimension()
	{
		float num = float.NegativeInfinity;
		for (int i = 0; i < ElementCount(); i++)
		{
			// Rows are compared by absolute value but the signed value is kept; with no rows the
			// NegativeInfinity start maps to 0.
			if (num < System.Math.Abs(this[i].MaxDimension()))
			{
				num = this[i].MaxDimension();
			}
		}
		if (num == float.NegativeInfinity)
		{
			return 0f;
		}
		return num;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Label()
	{
		string text = "";
		if (AllRowsEmpty())
		{
			return text;
		}
		int first = 0;
		// AllRowsEmpty has returned false, so this loop stops at a non-empty row.
		while (this[first].Count() == 0)
		{
			first++;
		}
		text = this[first].Get(0).Label();
		foreach (ElementRef item in this)
		{
			// Starts from the first element's label; any child with a different label replaces the
			// result with a decoded value and ends the loop.
			if (text != item.Element().Label())
			{
				text = LanvoDex.Actions.PdfNamedAction.Decode("", 4);
				break;
			}
		}
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float AverageDimension()
	{
		float num = 0f;
		if (AllRowsEmpty())
		{
			return 0f;
		}
		for (int i = 0; i < ElementCount(); i++)
		{
			// The sum of row averages is divided by the number of rows, empty rows included.
			num += this[i].AverageDimension();
		}
		return num / (float)ElementCount();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsValid()
	{
		return true;
	}

	static ElementGroup()
	{
		defaultIndex = -1;
		defaultDistance = float.PositiveInfinity;
	}
}
