/*
 * Holds layout elements in rows and caches the group's aggregate bounds, center, font size,
 * location, density and font style, recomputing them lazily. Add, AddRange, Remove and Invalidate
 * mark the cache dirty, and the next read of any cached property runs Update. The group is its own
 * enumerator and navigator over a single cursor kept in the row store, so GetEnumerator and
 * GetNavigator reset that cursor and return this instance. Searches and Update enumerate the group
 * as well, so they save and restore the cursor around their loops. Spatial queries return
 * ElementSelection objects whose ElementPosition entries point back into this row store by row and
 * column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

namespace FenteRa;
internal partial class ElementGroup : LayoutElement, IElementNavigator, IEnumerator, IEnumerable
{
	static ElementGroup()
	{
		invalidIndex = -1;
		infiniteDistance = float.PositiveInfinity;
	}

	/// <summary>
	/// A new group starts dirty, so the first read of any cached property runs Update.
	/// </summary>
	internal ElementGroup()
	{
		isDirty = true;
		rows = new ElementRows();
	}

	/// <summary>
	/// Each element goes through the virtual Add, so overrides in derived groups apply and every
	/// element gets this group as its parent.
	/// </summary>
	internal ElementGroup(ArrayList elements)
	{
		isDirty = true;
		rows = new ElementRows();
		foreach (LayoutElement element in elements)
		{
			Add(element);
		}
	}

	/// <summary>
	/// Appends the element to the row store, makes this group its parent and marks the cache stale;
	/// this implementation always returns true.
	/// </summary>
	internal virtual bool Add(LayoutElement element)
	{
		rows.Add(element);
		element.SetParent(this);
		Invalidate();
		return true;
	}

	/// <summary>
	/// Enumerating the source group resets that group's shared cursor, and Add makes this group the
	/// parent of each copied element.
	/// </summary>
	internal void AddAll(ElementGroup group)
	{
		foreach (ElementPosition position in group)
		{
			Add(position.GetElement());
		}
	}

	/// <summary>
	/// Inserts the whole list at once and invalidates a single time rather than once per element.
	/// </summary>
	internal virtual void AddRange(ArrayList elements)
	{
		rows.AddRange(elements);
		foreach (LayoutElement element in elements)
		{
			element.SetParent(this);
		}
		Invalidate();
	}

	internal void Remove(LayoutElement element)
	{
		rows.Remove(element);
		Invalidate();
	}

	/// <summary>
	/// Flattens the rows in row-major order: row 0 from left to right, then row 1, and so on.
	/// </summary>
	internal ArrayList GetElements()
	{
		ArrayList elements = new ArrayList();
		for (int row = 0; row < rows.GetRowCount(); row++)
		{
			for (int column = 0; column < rows.GetRow(row).Count; column++)
			{
				elements.Add(rows.GetRow(row)[column]);
			}
		}
		return elements;
	}

	/// <summary>
	/// The font style is cleared along with the dirty flag, so the next read of FontStyle
	/// recomputes it instead of returning a stale common style.
	/// </summary>
	internal override void Invalidate()
	{
		fontStyle = FontStyle.Undefined;
		isDirty = true;
		base.Invalidate();
	}

	/// <summary>
	/// Reading Location may run Update first; a 2-unit red horizontal tick marks that point before
	/// each child draws itself.
	/// </summary>
	internal override void Draw(DrawingSurface surface)
	{
		PointF end = new PointF(Location.X + 2f, Location.Y);
		DebugLine marker = DebugLine.Create(Location, end);
		marker.SetStroke(new StrokeStyle(DrawColor.Red));
		surface.Add(marker);
		foreach (ElementPosition position in this)
		{
			position.GetElement().Draw(surface);
		}
	}

	/// <summary>
	/// One cached selection is reused across calls, so every call returns the same instance,
	/// cleared and refilled. A caller holding an earlier result sees it change.
	/// </summary>
	internal ElementSelection Sort(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (sortedSelection == null)
		{
			sortedSelection = new ElementSelection(dimension, ascending);
		}
		else
		{
			sortedSelection.Clear();
			sortedSelection.SortBy(dimension, ascending);
		}
		// Adds every position in row-major order, then sorts the filled selection.
		for (int row = 0; row < RowCount; row++)
		{
			for (int column = 0; column < rows.GetRow(row).Count; column++)
			{
				sortedSelection.Add(new ElementPosition(row, column, rows));
			}
		}
		sortedSelection.SortBy(dimension, ascending);
		return sortedSelection;
	}

	/// <summary>
	/// Only direct children are checked; a shape inside a nested group is not found.
	/// </summary>
	internal bool ContainsShape()
	{
		bool found = false;
		foreach (ElementPosition position in this)
		{
			if (position.GetElement() is ShapeElement)
			{
				found = true;
				break;
			}
		}
		return found;
	}

	void IElementNavigator.Reset()
	{
		rows.Reset();
	}

	public override void Reset()
	{
		rows.Reset();
	}

	bool IElementNavigator.MoveNextRow()
	{
		return rows.MoveNextRow();
	}

	bool IElementNavigator.MoveNextItem()
	{
		return rows.MoveNextItem();
	}

	/// <summary>
	/// Advances within the current row, and when that fails moves to the next row and tries again,
	/// so rows that yield no item are passed over; returns false once MoveNextRow runs out.
	/// </summary>
	public override bool MoveNext()
	{
		bool moved = rows.MoveNextItem();
		while (!moved && rows.MoveNextRow())
		{
			moved = rows.MoveNextItem();
		}
		return moved;
	}

	/// <summary>
	/// Returns this instance, so nesting two traversals of the same group would share one cursor.
	/// </summary>
	internal IElementNavigator GetNavigator()
	{
		IElementNavigator navigator = this;
		navigator.Reset();
		return navigator;
	}

	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	internal bool IsValid()
	{
		return rows.IsValid();
	}

	internal ElementSelection FindIntersecting(RectangleF area)
	{
		return FindIntersecting(area, true);
	}

	/// <summary>
	/// Uses the non-strict test with threshold 2, selecting elements whose overlap with the area is
	/// both wider and taller than 2 units. They are moved into a new block, and RemoveEmpty then
	/// drops nested groups and rows left empty.
	/// </summary>
	internal ElementBlock ExtractBlock(RectangleF area)
	{
		ElementSelection selection = FindInArea(area, 2f, false) ?? new ElementSelection();
		ElementBlock block = new ElementBlock();
		foreach (ElementPosition position in selection)
		{
			block.Add(position.GetElement());
			position.Remove();
		}
		RemoveEmpty();
		return block;
	}

	/// <summary>
	/// Returns null for an empty area, which is different from an empty selection.
	/// RectangleF.IsEmpty is true when width or height is not positive, so rectangles that only
	/// touch at an edge are skipped.
	/// </summary>
	internal ElementSelection FindIntersecting(RectangleF area, bool requireOverlap)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementSelection selection = new ElementSelection();
		// A caller may already be iterating this group; the foreach below resets the cursor, so
		// its place is saved here and restored afterwards.
		rows.SavePosition();
		foreach (ElementPosition position in this)
		{
			RectangleF intersection = RectangleF.Intersect(position.GetElement().Bounds, area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			// With requireOverlap false, any positive-area intersection is enough; with true,
			// LayoutGeometry.Overlaps must also hold.
			if (!requireOverlap || LayoutGeometry.Overlaps(position.GetElement().Bounds, area))
			{
				selection.Add(position);
			}
		}
		rows.RestorePosition();
		return selection;
	}

	internal ElementSelection FindInArea(RectangleF area, float threshold)
	{
		return FindInArea(area, threshold, true);
	}

	/// <summary>
	/// Matched nested groups are replaced by their own matches found recursively, so only leaf
	/// positions are returned, each pointing into the row store of the group that holds it.
	/// </summary>
	internal ElementSelection FindInAreaRecursive(RectangleF area, float threshold)
	{
		ElementSelection result = new ElementSelection();
		ElementSelection selection = FindInArea(area, threshold) ?? new ElementSelection();
		foreach (ElementPosition position in selection)
		{
			if (position.GetElement() is ElementGroup group)
			{
				result.AddRange(group.FindInAreaRecursive(area, threshold));
			}
			else
			{
				result.Add(position);
			}
		}
		return result;
	}

	/// <summary>
	/// Strict mode treats threshold as a ratio (IsSignificantOverlap); otherwise it is an absolute
	/// minimum width and height for the intersection (IsLargeEnough).
	/// </summary>
	internal ElementSelection FindInArea(RectangleF area, float threshold, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementSelection selection = new ElementSelection();
		rows.SavePosition();
		foreach (ElementPosition position in this)
		{
			RectangleF intersection = RectangleF.Intersect(position.GetElement().Bounds, area);
			if (intersection.IsEmpty)
			{
				continue;
			}
			if (strict)
			{
				if (IsSignificantOverlap(position, threshold, intersection, area))
				{
					selection.Add(position);
				}
			}
			else if (IsLargeEnough(threshold, intersection))
			{
				selection.Add(position);
			}
		}
		rows.RestorePosition();
		return selection;
	}

	/// <summary>
	/// Example for the first test: threshold 0.5, a 10x10 area and a 6x10 intersection give 60/100
	/// = 0.6, which passes.
	/// </summary>
	private static bool IsSignificantOverlap(ElementPosition position, float threshold, RectangleF intersection, RectangleF area)
	{
		if (LayoutGeometry.Area(intersection) / LayoutGeometry.Area(area) > threshold)
		{
			return true;
		}
		RectangleF bounds = position.GetElement().Bounds;
		// Otherwise the element qualifies when its containment ratio against the area is exactly 1
		// and its size ratio exceeds threshold. The same check with the arguments swapped then
		// decides.
		if (LayoutGeometry.ContainmentRatio(bounds, area) == 1f && LayoutGeometry.SizeRatio(bounds, area) > threshold)
		{
			return true;
		}
		if (LayoutGeometry.ContainmentRatio(area, bounds) != 1f)
		{
			return false;
		}
		return LayoutGeometry.SizeRatio(area, bounds) > threshold;
	}

	/// <summary>
	/// Both sides must strictly exceed the minimum: with minimum 2, a 3x1.5 rectangle fails.
	/// </summary>
	private static bool IsLargeEnough(float minimum, RectangleF rectangle)
	{
		return rectangle.Width > minimum && rectangle.Height > minimum;
	}

	internal ElementSelection FindPrevious(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool firstOnly = true;
		return FindInDirection(position.GetRow(), position.GetColumn(), verticalTolerance, horizontalTolerance, forward, firstOnly);
	}

	/// <summary>
	/// Passing stopAtGap makes the backward walk stop at the first misaligned row instead of
	/// skipping it.
	/// </summary>
	internal ElementSelection FindPreviousAdjacent(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool firstOnly = true;
		return FindInDirection(position.GetRow(), position.GetColumn(), verticalTolerance, horizontalTolerance, forward, firstOnly, true);
	}

	/// <summary>
	/// Forward walks already stop at a misaligned row, so stopAtGap changes nothing here.
	/// </summary>
	internal ElementSelection FindNextAdjacent(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool firstOnly = true;
		return FindInDirection(position.GetRow(), position.GetColumn(), verticalTolerance, horizontalTolerance, forward, firstOnly, true);
	}

	internal ElementSelection FindNext(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool firstOnly = true;
		return FindInDirection(position.GetRow(), position.GetColumn(), verticalTolerance, horizontalTolerance, forward, firstOnly);
	}

	/// <summary>
	/// Combines every later aligned row with nearby elements on the same row. The origin's own
	/// column is excluded, and AddUnique keeps entries from being duplicated.
	/// </summary>
	internal ElementSelection FindFollowing(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool firstOnly = false;
		ElementSelection selection = FindInDirection(position.GetRow(), position.GetColumn(), verticalTolerance, horizontalTolerance, forward, firstOnly);
		ArrayList nearby = FindNearby(position.GetElement(), this[position.GetRow()], horizontalTolerance, verticalTolerance);
		foreach (int index in nearby)
		{
			if (index != position.GetColumn())
			{
				selection.AddUnique(new ElementPosition(position.GetRow(), index, rows));
			}
		}
		return selection;
	}

	/// <summary>
	/// Without stopAtGap, the backward walk skips misaligned rows and keeps going.
	/// </summary>
	internal ElementSelection FindPreceding(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool firstOnly = false;
		ElementSelection selection = FindInDirection(position.GetRow(), position.GetColumn(), verticalTolerance, horizontalTolerance, forward, firstOnly);
		ArrayList nearby = FindNearby(position.GetElement(), this[position.GetRow()], horizontalTolerance, verticalTolerance);
		foreach (int index in nearby)
		{
			if (index != position.GetColumn())
			{
				selection.AddUnique(new ElementPosition(position.GetRow(), index, rows));
			}
		}
		return selection;
	}

	internal ElementSelection FindOnLeft(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool toLeft = true;
		bool firstOnly = false;
		ElementSelection selection = FindBeside(position.GetRow(), position.GetColumn(), verticalTolerance, horizontalTolerance, toLeft, firstOnly);
		return selection;
	}

	internal ElementSelection FindOnRight(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool toLeft = false;
		bool firstOnly = false;
		ElementSelection selection = FindBeside(position.GetRow(), position.GetColumn(), verticalTolerance, horizontalTolerance, toLeft, firstOnly);
		return selection;
	}

	/// <summary>
	/// Works bottom-up: nested groups are emptied of their own empty children first and are removed
	/// if nothing remains. Returns whatever RemoveEmptyRows reports.
	/// </summary>
	internal virtual bool RemoveEmpty()
	{
		foreach (ElementPosition position in this)
		{
			if (position.GetElement() is ElementGroup group)
			{
				group.RemoveEmpty();
				if (group.ElementCount == 0)
				{
					position.Remove();
				}
			}
		}
		base.Invalidate();
		return rows.RemoveEmptyRows();
	}

	internal ElementPosition GetPosition(int row, int column)
	{
		return new ElementPosition(row, column, rows);
	}

	internal void Normalize()
	{
		rows.Normalize();
	}

	/// <summary>
	/// True when there are no rows or when every row is empty.
	/// </summary>
	internal bool IsEmpty()
	{
		bool empty = true;
		for (int index = 0; index < rows.GetRowCount(); index++)
		{
			if (this[index].GetCount() != 0)
			{
				empty = false;
				break;
			}
		}
		return empty;
	}

	internal void UpdateChild(LayoutElement element)
	{
		rows.Update(element);
	}

	/// <summary>
	/// Pushes the refreshed bounds up the parent chain. The parent must be an ElementGroup, or the
	/// cast throws InvalidCastException.
	/// </summary>
	private void UpdateBounds()
	{
		rows.UpdateBounds();
		if (GetParent() != null)
		{
			((ElementGroup)GetParent()).UpdateChild(this);
		}
	}

	/// <summary>
	/// Returns the first element's style, Mixed at the first difference, or Undefined for an empty
	/// sequence; for example Bold, Bold, Italic gives Mixed.
	/// </summary>
	internal static FontStyle GetCommonFontStyle(IEnumerable elements)
	{
		FontStyle style = FontStyle.Undefined;
		bool first = true;
		foreach (ElementPosition position in elements)
		{
			if (first)
			{
				style = position.GetElement().FontStyle;
				first = false;
			}
			if (style != position.GetElement().FontStyle)
			{
				style = FontStyle.Mixed;
				break;
			}
		}
		return style;
	}

	/// <summary>
	/// Example: centers (0,0) and (4,2) average to (2,1). An empty sequence gives 0/0 = NaN, which
	/// is why Update calls this only for non-empty groups.
	/// </summary>
	internal static PointF GetAverageCenter(IEnumerable elements)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		foreach (ElementPosition position in elements)
		{
			LayoutElement element = position.GetElement();
			sumX += element.Center.X;
			sumY += element.Center.Y;
			count++;
		}
		return new PointF(sumX / count, sumY / count);
	}

	/// <summary>
	/// An empty sequence gives NaN in the same way as GetAverageCenter.
	/// </summary>
	internal static float GetAverageFontSize(IEnumerable elements)
	{
		float sum = 0f;
		int count = 0;
		foreach (ElementPosition position in elements)
		{
			LayoutElement element = position.GetElement();
			sum += element.FontSize;
			count++;
		}
		return sum / count;
	}

	/// <summary>
	/// Solid elements count their full area, and others are weighted by their own density. For
	/// example, a solid 2x3 (6) and a 4x5 with density 0.5 (10) in a 10x10 frame give 0.16; a
	/// zero-area frame gives 0.
	/// </summary>
	internal static float GetDensity(IEnumerable elements, float width, float height)
	{
		float total = 0f;
		foreach (ElementPosition position in elements)
		{
			LayoutElement element = position.GetElement();
			if (element is SolidElement)
			{
				total += element.Bounds.Width * element.Bounds.Height;
			}
			else
			{
				total += element.Density * element.Bounds.Width * element.Bounds.Height;
			}
		}
		if (width * height == 0f)
		{
			return 0f;
		}
		return total / (width * height);
	}

	/// <summary>
	/// Scans every row, skipping the origin and separator elements, and keeps same-line candidates
	/// on the requested side. For the left side, a row stops being scanned at the first candidate
	/// whose right edge goes past the origin's right edge.
	/// </summary>
	private ElementSelection FindBeside(int row, int column, float verticalTolerance, float horizontalTolerance, bool toLeft, bool firstOnly)
	{
		ElementSelection selection = new ElementSelection();
		LayoutElement element = this[row].GetElement(column);
		for (int current = 0; current < RowCount; current++)
		{
			int itemCount = rows.GetRow(current).Count;
			bool more = itemCount != 0;
			int index = 0;
			while (more)
			{
				if (current == row && index == column)
				{
					more = index + 1 < itemCount;
					index++;
					continue;
				}
				LayoutElement candidate = this[current].GetElement(index);
				if (!(candidate is SeparatorElement))
				{
					more = !toLeft || candidate.Bounds.Right <= element.Bounds.Right;
					if (more)
					{
						bool sameLine = LayoutGeometry.IsSameLine(element, candidate);
						bool onSide = toLeft || candidate.Bounds.Left >= element.Bounds.Left;
						if (sameLine && onSide)
						{
							selection.Add(new ElementPosition(current, index, rows));
							if (firstOnly)
							{
								return selection;
							}
						}
					}
				}
				// Also ends the row once its last index has been checked.
				more = more && index + 1 < rows.GetRow(current).Count;
				index++;
			}
		}
		return selection;
	}

	private ElementSelection FindInDirection(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool firstOnly)
	{
		return FindInDirection(row, column, verticalTolerance, horizontalTolerance, forward, firstOnly, false);
	}

	/// <summary>
	/// Steps one row at a time away from the origin, skipping empty rows and rows with empty
	/// bounds. A misaligned row ends a forward walk, and ends a backward walk only when stopAtGap
	/// is set.
	/// </summary>
	private ElementSelection FindInDirection(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool firstOnly, bool stopAtGap)
	{
		ElementSelection selection = new ElementSelection();
		LayoutElement element = this[row].GetElement(column);
		int current = row;
		ElementRow origin = this[row];
		while (true)
		{
			if (forward)
			{
				current++;
				if (current >= RowCount)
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
			ElementRow candidate = this[current];
			if (candidate.GetCount() == 0)
			{
				continue;
			}
			RectangleF bounds = candidate.GetBounds();
			if (bounds.IsEmpty)
			{
				continue;
			}
			if (!LayoutGeometry.AreRowsAligned(origin, candidate))
			{
				if (forward || stopAtGap)
				{
					break;
				}
				continue;
			}
			ArrayList nearby = FindNearby(element, candidate, horizontalTolerance, verticalTolerance);
			if (nearby.Count == 0)
			{
				continue;
			}
			foreach (int index in nearby)
			{
				selection.Add(new ElementPosition(current, index, rows));
			}
			// With firstOnly, the walk ends after the first row that contributed any positions.
			if (firstOnly)
			{
				break;
			}
		}
		return selection;
	}

	/// <summary>
	/// Returns column indices of non-separator elements within verticalTolerance that are either
	/// adjacent or within horizontalTolerance. The element itself can match when it lies in the
	/// row, so callers filter its own column.
	/// </summary>
	private ArrayList FindNearby(LayoutElement element, ElementRow row, float horizontalTolerance, float verticalTolerance)
	{
		ArrayList result = new ArrayList();
		for (int index = 0; index < row.GetCount(); index++)
		{
			LayoutElement candidate = row.GetElement(index);
			if (candidate is SeparatorElement)
			{
				continue;
			}
			if (!(LayoutGeometry.VerticalDistance(element, candidate) < verticalTolerance))
			{
				continue;
			}
			if (LayoutGeometry.AreAdjacent(element, candidate))
			{
				result.Add(index);
			}
			else if (LayoutGeometry.HorizontalDistance(element, candidate) < horizontalTolerance)
			{
				result.Add(index);
			}
		}
		return result;
	}

	/// <summary>
	/// The dirty flag is cleared first, so the property reads inside the helpers (UpdateDensity
	/// reads Bounds) do not re-enter Update. Bounds are refreshed before density uses them.
	/// </summary>
	private void Update()
	{
		isDirty = false;
		if (!IsEmpty())
		{
			// The averaging helpers enumerate this group, so the caller's cursor is saved around
			// them.
			rows.SavePosition();
			UpdateBounds();
			UpdateCenter();
			UpdateFontSize();
			UpdateLocation();
			UpdateDensity();
			UpdateFontStyle();
			rows.RestorePosition();
			return;
		}
		center = default(PointF);
		fontSize = 0f;
		location = default(PointF);
		density = 0f;
		fontStyle = FontStyle.Undefined;
	}

	private void UpdateCenter()
	{
		center = GetAverageCenter(this);
	}

	private void UpdateFontSize()
	{
		fontSize = GetAverageFontSize(this);
	}

	/// <summary>
	/// Takes the location of the first element in the first non-empty row. The throw is reachable
	/// only when every row is empty, which Update rules out beforehand.
	/// </summary>
	private void UpdateLocation()
	{
		int row = 0;
		while (row < rows.GetRowCount() && rows.GetRow(row).Count == 0)
		{
			row++;
		}
		if (row == rows.GetRowCount())
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.GetString("", 3));
		}
		location = ((LayoutElement)rows.GetRow(row)[0]).Location;
	}

	private void UpdateDensity()
	{
		density = GetDensity(this, Bounds.Width, Bounds.Height);
	}

	private void UpdateFontStyle()
	{
		fontStyle = GetCommonFontStyle(this);
	}

	internal int RowCount
	{
		get
		{
			return rows.GetRowCount();
		}
	}

	/// <summary>
	/// The getter wraps the row list in a new ElementRow on every call; the setter replaces that
	/// row's items.
	/// </summary>
	internal ElementRow this[int index]
	{
		get
		{
			return new ElementRow(rows.GetRow(index));
		}
		set
		{
			rows.SetRow(index, value.GetItems());
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			if (isDirty)
			{
				Update();
			}
			return rows.GetBounds();
		}
		// Assignments are ignored because bounds always come from the row store.
		set
		{
		}
	}

	/// <summary>
	/// A separator string is appended after every row, including the last one.
	/// </summary>
	internal override string Text
	{
		get
		{
			StringBuilder text = new StringBuilder();
			for (int index = 0; index < rows.GetRowCount(); index++)
			{
				foreach (LayoutElement element in rows.GetRow(index))
				{
					text.Append(element.Text);
				}
				text.Append(LanvoDex.Actions.PdfNamedAction.GetString("", 15));
			}
			return text.ToString();
		}
	}

	/// <summary>
	/// Requires row 0 to hold at least one element.
	/// </summary>
	internal override RectangleF LeadingBounds
	{
		get
		{
			ArrayList firstRow = rows.GetRow(0);
			return (firstRow[0] as LayoutElement).LeadingBounds;
		}
	}

	internal override PointF Center
	{
		get
		{
			if (isDirty)
			{
				Update();
			}
			return center;
		}
	}

	internal override float FontSize
	{
		get
		{
			if (isDirty)
			{
				Update();
			}
			return fontSize;
		}
	}

	internal override PointF Location
	{
		get
		{
			if (isDirty)
			{
				Update();
			}
			return location;
		}
		// A stored value lasts only until the next Invalidate, after which Update overwrites it.
		set
		{
			location = value;
		}
	}

	internal override float Density
	{
		get
		{
			if (isDirty)
			{
				Update();
			}
			return density;
		}
	}

	internal override FontStyle FontStyle
	{
		get
		{
			if (isDirty)
			{
				Update();
			}
			return fontStyle;
		}
	}

	internal double Weight
	{
		get
		{
			return rows.GetWeight();
		}
	}

	ElementPosition IElementNavigator.Position
	{
		get
		{
			return rows.GetCurrent();
		}
	}

	/// <summary>
	/// Yields an ElementPosition, not the element itself.
	/// </summary>
	public override object Current
	{
		get
		{
			return rows.GetCurrent();
		}
	}

	/// <summary>
	/// Counts only direct children; elements inside nested groups count as one.
	/// </summary>
	internal int ElementCount
	{
		get
		{
			int count = 0;
			for (int index = 0; index < rows.GetRowCount(); index++)
			{
				count += rows.GetRow(index).Count;
			}
			return count;
		}
	}

	internal override bool IsComposite
	{
		get
		{
			return true;
		}
	}

	internal override float Angle
	{
		get
		{
			// Replaces the running value whenever it is below a row's absolute angle. With no
			// rows, the NegativeInfinity start is mapped to 0.
			float angle = float.NegativeInfinity;
			for (int index = 0; index < RowCount; index++)
			{
				if (angle < Math.Abs(this[index].GetAngle()))
				{
					angle = this[index].GetAngle();
				}
			}
			if (angle == float.NegativeInfinity)
			{
				return 0f;
			}
			return angle;
		}
	}

	internal override string FontName
	{
		get
		{
			string name = "";
			if (IsEmpty())
			{
				return name;
			}
			// This loop terminates because IsEmpty returned false above.
			int first = 0;
			while (this[first].GetCount() == 0)
			{
				first++;
			}
			name = this[first].GetElement(0).FontName;
			// Any difference in font name replaces the name with a fixed string and stops the
			// scan.
			foreach (ElementPosition position in this)
			{
				if (name != position.GetElement().FontName)
				{
					name = LanvoDex.Actions.PdfNamedAction.GetString("", 7);
					break;
				}
			}
			return name;
		}
	}

	internal override float Spacing
	{
		get
		{
			float total = 0f;
			for (int index = 0; index < RowCount; index++)
			{
				total += this[index].GetSpacing();
			}
			if (IsEmpty())
			{
				return 0f;
			}
			// Averages over all rows, empty ones included; for example, row spacings 2 and 4 give
			// 3.
			return total / RowCount;
		}
	}

	internal override bool IsContainer
	{
		get
		{
			return true;
		}
	}
}
