/*
 * Keeps layout items in rows inside an ElementList and lets callers walk, query and regroup them
 * by row and geometry. The group is its own enumerator: GetEnumerator resets the cursor held in
 * elements and returns this, and MoveNext steps through items row by row, yielding ElementPosition
 * values. Queries that enumerate bracket the loop with SavePosition and RestorePosition so a
 * caller's cursor survives. Derived values such as center, origin, fill ratio and text style are
 * cached, and Recalculate rebuilds them lazily after a mutation has set isDirty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// GetEnumerator returns this after a reset, so two nested foreach loops over the same group share
/// one cursor, and the inner loop restarts the outer one.
/// </summary>
[global::System.Reflection.DefaultMember("Item")]
internal class PageElementGroup : LayoutItem, IElementCursor, IEnumerator, IEnumerable
{
	/// <summary>
	/// Set to -1 by the static constructor, a value no row or index can take.
	/// </summary>
	internal static int NoIndex;

	/// <summary>
	/// Set to positive infinity, so any finite distance compares as smaller.
	/// </summary>
	internal static float NoDistance;

	/// <summary>
	/// True after construction and after every InvalidateLayout. While set, the cached fields below
	/// are stale, and their getters call Recalculate before returning them.
	/// </summary>
	private bool isDirty;

	private FontStyle textStyle;

	private PointF location;

	private float averageSpan;

	private PointF origin;

	private float fillRatio;

	/// <summary>
	/// Created on the first SortBy call and then reused, so a later SortBy changes a selection
	/// returned earlier.
	/// </summary>
	private ElementSelection sortedSelection;

	/// <summary>
	/// Holds the rows of items together with the cursor that enumeration and IElementCursor move.
	/// </summary>
	private ElementList elements;

	static PageElementGroup()
	{
		NoIndex = -1;
		NoDistance = float.PositiveInfinity;
	}

	internal PageElementGroup()
	{
		this.isDirty = true;
		this.elements = new ElementList();
	}

	/// <summary>
	/// Each entry is cast to LayoutItem, so an entry of another type throws InvalidCastException.
	/// Each item goes through AddElement, which parents it and invalidates the layout.
	/// </summary>
	internal PageElementGroup(ArrayList items)
	{
		this.isDirty = true;
		this.elements = new ElementList();
		foreach (object obj in items)
		{
			LayoutItem item = (LayoutItem)obj;
			this.AddElement(item);
		}
	}

	/// <summary>
	/// Appends the item, makes this group its parent and marks the cached values stale. This
	/// implementation always returns true.
	/// </summary>
	internal virtual bool AddElement(LayoutItem item)
	{
		this.elements.Add(item);
		item.SetParent(this);
		this.InvalidateLayout();
		return true;
	}

	/// <summary>
	/// Enumerating the source group resets that group's cursor. Items stay in the source list, but
	/// their parent becomes this group.
	/// </summary>
	internal void AddGroup(PageElementGroup group)
	{
		foreach (object obj in group)
		{
			ElementPosition position = (ElementPosition)obj;
			this.AddElement(position.Element());
		}
	}

	/// <summary>
	/// Reads the rows by index rather than through the cursor, so it does not disturb an
	/// enumeration in progress. Items come out row by row, in order.
	/// </summary>
	internal ArrayList Flatten()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			for (int j = 0; j < this.elements.Row(i).Count; j++)
			{
				arrayList.Add(this.elements.Row(i)[j]);
			}
		}
		return arrayList;
	}

	internal override void InvalidateLayout()
	{
		this.textStyle = FontStyle.Undefined;
		this.isDirty = true;
		base.InvalidateLayout();
	}

	/// <summary>
	/// Calling Origin may trigger Recalculate. The group draws a highlight segment 2 units long to
	/// the right of its origin, then lets each child draw itself.
	/// </summary>
	internal override void Accept(ILayoutSink sink)
	{
		PointF region = this.Origin();
		region.X += 2f;
		PointF pointF = new PointF(region.X, this.Origin().Y);
		ChildKey childKey = ChildKey.Create(this.Origin(), pointF);
		childKey.SetPen(new PenStyle(Color.Highlight));
		sink.Draw(childKey);
		foreach (object obj in this)
		{
			ElementPosition position = (ElementPosition)obj;
			position.Element().Accept(sink);
		}
	}

	/// <summary>
	/// ElementCount is the number of rows, so the outer loop visits each row and the inner loop
	/// each item in it. The selection is filled and sorted again on every call.
	/// </summary>
	internal ElementSelection SortBy(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (this.sortedSelection == null)
		{
			this.sortedSelection = new ElementSelection(dimension, ascending);
		}
		else
		{
			this.sortedSelection.Clear();
			this.sortedSelection.Sort(dimension, ascending);
		}
		for (int i = 0; i < this.ElementCount(); i++)
		{
			for (int j = 0; j < this.elements.Row(i).Count; j++)
			{
				this.sortedSelection.Add(new ElementPosition(i, j, this.elements));
			}
		}
		this.sortedSelection.Sort(dimension, ascending);
		return this.sortedSelection;
	}

	/// <summary>
	/// Adds all items before parenting them and invalidates only once, rather than once per item as
	/// AddElement would.
	/// </summary>
	internal virtual void AddRange(ArrayList items)
	{
		this.elements.AddRange(items);
		foreach (object obj in items)
		{
			LayoutItem item = (LayoutItem)obj;
			item.SetParent(this);
		}
		this.InvalidateLayout();
	}

	/// <summary>
	/// Looks only at direct children. An ImageElement inside a nested group does not count.
	/// </summary>
	internal bool HasMarkedElement()
	{
		bool result = false;
		foreach (object obj in this)
		{
			if (((ElementPosition)obj).Element() is ImageElement)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The removed item's parent link is left as it is.
	/// </summary>
	internal void RemoveElement(LayoutItem item)
	{
		this.elements.Remove(item);
		this.InvalidateLayout();
	}

	void IElementCursor.Restart()
	{
		this.elements.Reset();
	}

	/// <summary>
	/// Only rewinds the cursor; no element is removed.
	/// </summary>
	public override void ClearAll()
	{
		this.elements.Reset();
	}

	bool IElementCursor.NextRow()
	{
		return this.elements.NextRow();
	}

	bool IElementCursor.Advance()
	{
		return this.elements.Advance();
	}

	/// <summary>
	/// When the current row is used up, NextRow moves on and Advance is tried again, so empty rows
	/// are skipped. Example: for rows [a], [], [b], after a the first Advance fails, the empty row
	/// also fails, and the third row yields b.
	/// </summary>
	public override bool MoveNext()
	{
		bool result = this.elements.Advance();
		while (!result && this.elements.NextRow())
		{
			result = this.elements.Advance();
		}
		return result;
	}

	internal IElementCursor Rewind()
	{
		IElementCursor result = this;
		result.Restart();
		return result;
	}

	/// <summary>
	/// Resets this object through IEnumerator.Reset and hands it back instead of a separate
	/// enumerator.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator result = this;
		result.Reset();
		return result;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	internal bool HasContent()
	{
		return this.elements.HasContent();
	}

	internal ElementSelection IntersectingElements(RectangleF region)
	{
		return this.FindIntersecting(region, true);
	}

	/// <summary>
	/// An empty region gives a null selection, which becomes an empty one, so the canvas comes back
	/// empty. Each selected item is moved into the canvas and removed here, and Prune then drops
	/// nested groups left with no items.
	/// </summary>
	internal Canvas BuildIntersectingLayout(RectangleF region)
	{
		ElementSelection selection = this.SelectByOverlap(region, 2f, false) ?? new ElementSelection();
		Canvas canvas = new Canvas();
		foreach (object obj in selection)
		{
			ElementPosition position = (ElementPosition)obj;
			canvas.AddElement(position.Element());
			position.Remove();
		}
		this.Prune();
		return canvas;
	}

	/// <summary>
	/// Returns null, not an empty selection, when the region has zero or negative width or height.
	/// Intersect yields an empty rectangle for bounds that only touch an edge, so those elements
	/// are left out.
	/// </summary>
	internal ElementSelection FindIntersecting(RectangleF region, bool containedOnly)
	{
		if (region.IsEmpty)
		{
			return null;
		}
		ElementSelection selection = new ElementSelection();
		this.elements.SavePosition();
		foreach (object obj in this)
		{
			ElementPosition position = (ElementPosition)obj;
			RectangleF intersection = RectangleF.Intersect(position.Element().Bounds(), region);
			if (!intersection.IsEmpty)
			{
				if (!containedOnly || GeometryUtil.Contains(position.Element().Bounds(), region))
				{
					selection.Add(position);
				}
			}
		}
		this.elements.RestorePosition();
		return selection;
	}

	internal ElementSelection SelectNear(RectangleF region, float threshold)
	{
		return this.SelectByOverlap(region, threshold, true);
	}

	/// <summary>
	/// Recurses into nested groups, so the result holds only non-group leaves, and their positions
	/// refer to the nested groups' own lists.
	/// </summary>
	internal ElementSelection SelectDeep(RectangleF region, float threshold)
	{
		ElementSelection selection = new ElementSelection();
		ElementSelection candidates = this.SelectNear(region, threshold) ?? new ElementSelection();
		foreach (object obj in candidates)
		{
			ElementPosition position = (ElementPosition)obj;
			if (position.Element() is PageElementGroup)
			{
				selection.AddRange(((PageElementGroup)position.Element()).SelectDeep(region, threshold));
			}
			else
			{
				selection.Add(position);
			}
		}
		return selection;
	}

	/// <summary>
	/// Returns null for an empty region. With byRatio the overlap is judged by IsSignificant;
	/// otherwise IsLargeEnough requires the intersection to exceed the threshold in both width and
	/// height.
	/// </summary>
	internal ElementSelection SelectByOverlap(RectangleF region, float threshold, bool byRatio)
	{
		if (region.IsEmpty)
		{
			return null;
		}
		ElementSelection result = new ElementSelection();
		this.elements.SavePosition();
		foreach (object obj in this)
		{
			ElementPosition position = (ElementPosition)obj;
			RectangleF intersection = RectangleF.Intersect(position.Element().Bounds(), region);
			if (!intersection.IsEmpty)
			{
				if (byRatio)
				{
					if (!PageElementGroup.IsSignificant(position, threshold, intersection, region))
					{
						continue;
					}
				}
				else if (!PageElementGroup.IsLargeEnough(threshold, intersection))
				{
					continue;
				}
				result.Add(position);
			}
		}
		this.elements.RestorePosition();
		return result;
	}

	/// <summary>
	/// The caller already rejected an empty region, so its area is positive for the first division.
	/// Example: a 10x10 region overlapped by a 4x10 strip gives 40/100 = 0.4, which passes a
	/// threshold of 0.3. Otherwise the element passes when OverlapRatio is exactly 1 and
	/// CoverageRatio exceeds the threshold, testing element-to-region first and then
	/// region-to-element.
	/// </summary>
	private static bool IsSignificant(ElementPosition position, float threshold, RectangleF intersection, RectangleF region)
	{
		RectangleF rectangleF = position.Element().Bounds();
		if (GeometryUtil.Area(intersection) / GeometryUtil.Area(region) > threshold)
		{
			return true;
		}
		if (GeometryUtil.OverlapRatio(rectangleF, region) == 1f && GeometryUtil.CoverageRatio(rectangleF, region) > threshold)
		{
			return true;
		}
		if (GeometryUtil.OverlapRatio(region, rectangleF) != 1f)
		{
			return false;
		}
		return GeometryUtil.CoverageRatio(region, rectangleF) > threshold;
	}

	/// <summary>
	/// Example: with a threshold of 2, a 3x1 intersection fails because its height is not above 2.
	/// </summary>
	private static bool IsLargeEnough(float threshold, RectangleF intersection)
	{
		if (intersection.Width > threshold)
		{
			return intersection.Height > threshold;
		}
		return false;
	}

	/// <summary>
	/// Searches rows before the element's row and returns the matches from the nearest aligned row
	/// that has any; misaligned rows are skipped.
	/// </summary>
	internal ElementSelection GroupRows(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool stopAfterMatch = true;
		return this.CollectAligned(position.Row(), position.Index(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch);
	}

	/// <summary>
	/// Searches backward like GroupRows, but the first misaligned row ends the search.
	/// </summary>
	internal ElementSelection GroupColumns(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool stopAfterMatch = true;
		return this.CollectAligned(position.Row(), position.Index(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch, true);
	}

	/// <summary>
	/// Searches forward and stops at the first row that is misaligned or that has matches.
	/// </summary>
	internal ElementSelection GroupRowsStrict(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAfterMatch = true;
		return this.CollectAligned(position.Row(), position.Index(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch, true);
	}

	/// <summary>
	/// Searches forward, where a misaligned row always ends the scan, and stops after the first row
	/// with matches.
	/// </summary>
	internal ElementSelection GroupRowsLoose(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAfterMatch = true;
		return this.CollectAligned(position.Row(), position.Index(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch);
	}

	/// <summary>
	/// Collects matches from every aligned row going forward, up to the first misaligned row. It
	/// then prepends same-row matches other than the element itself; because each one goes to the
	/// front, same-row indices 1 then 3 end up in the order 3, 1.
	/// </summary>
	internal ElementSelection GroupColumnsLoose(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool stopAfterMatch = false;
		ElementSelection selection = this.CollectAligned(position.Row(), position.Index(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch);
		ArrayList arrayList = this.FindAligned(position.Element(), this.Row(position.Row()), horizontalTolerance, verticalTolerance);
		foreach (object obj in arrayList)
		{
			int num = (int)obj;
			if (num == position.Index())
			{
				continue;
			}
			selection.Prepend(new ElementPosition(position.Row(), num, this.elements));
		}
		return selection;
	}

	/// <summary>
	/// Collects matches from every aligned row going backward, skipping misaligned ones, and then
	/// prepends same-row matches the same way as GroupColumnsLoose.
	/// </summary>
	internal ElementSelection GroupColumnsStrict(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool stopAfterMatch = false;
		ElementSelection selection = this.CollectAligned(position.Row(), position.Index(), verticalTolerance, horizontalTolerance, forward, stopAfterMatch);
		ArrayList arrayList = this.FindAligned(position.Element(), this.Row(position.Row()), horizontalTolerance, verticalTolerance);
		foreach (object obj in arrayList)
		{
			int num = (int)obj;
			if (num == position.Index())
			{
				continue;
			}
			selection.Prepend(new ElementPosition(position.Row(), num, this.elements));
		}
		return selection;
	}

	/// <summary>
	/// Takes horizontally overlapping elements in row order. Scanning a row stops at the first
	/// element whose right edge passes the origin's right edge.
	/// </summary>
	internal ElementSelection GroupRowsOrdered(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool withinRight = true;
		bool firstOnly = false;
		return this.CollectOverlapping(position.Row(), position.Index(), verticalTolerance, horizontalTolerance, withinRight, firstOnly);
	}

	/// <summary>
	/// Takes horizontally overlapping elements whose left edge is at or right of the origin's left
	/// edge, across all rows.
	/// </summary>
	internal ElementSelection GroupColumnsOrdered(ElementPosition position, float verticalTolerance, float horizontalTolerance)
	{
		bool withinRight = false;
		bool firstOnly = false;
		return this.CollectOverlapping(position.Row(), position.Index(), verticalTolerance, horizontalTolerance, withinRight, firstOnly);
	}

	/// <summary>
	/// Nested groups are pruned first so that emptiness is judged after their own cleanup. The base
	/// InvalidateLayout is called rather than the override, so isDirty and textStyle are left as
	/// they are. The result comes from elements.Prune.
	/// </summary>
	internal virtual bool Prune()
	{
		foreach (object obj in this)
		{
			ElementPosition position = (ElementPosition)obj;
			if (position.Element() is PageElementGroup)
			{
				PageElementGroup group = (PageElementGroup)position.Element();
				group.Prune();
				if (group.TotalCount() == 0)
				{
					position.Remove();
				}
			}
		}
		base.InvalidateLayout();
		return this.elements.Prune();
	}

	internal ElementPosition CreateCell(int row, int index)
	{
		return new ElementPosition(row, index, this.elements);
	}

	internal void ClearCache()
	{
		this.elements.ClearCache();
	}

	/// <summary>
	/// Returns true only when every row is empty, or when there are no rows. Example: rows [] and
	/// [] give true, while rows [] and [a] give false.
	/// </summary>
	internal bool AreAllFilled()
	{
		bool result = true;
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			if (this.Row(i).Count() != 0)
			{
				result = false;
			}
		}
		return result;
	}

	internal void Append(LayoutItem item)
	{
		this.elements.Append(item);
	}

	/// <summary>
	/// Called from Recalculate, so reading a derived value can append this group to its parent's
	/// list. A parent that is not a PageElementGroup makes the cast throw.
	/// </summary>
	private void NotifyParent()
	{
		this.elements.Normalize();
		if (this.Parent() != null)
		{
			((PageElementGroup)this.Parent()).Append(this);
		}
	}

	/// <summary>
	/// The first item's style is the starting value, and any later difference yields Mixed; with no
	/// items the result is Undefined. Example: Bold, Bold, Italic gives Mixed.
	/// </summary>
	internal static FontStyle ComputeFontStyle(IEnumerable items)
	{
		FontStyle result = FontStyle.Undefined;
		bool flag = true;
		foreach (object obj in items)
		{
			ElementPosition position = (ElementPosition)obj;
			if (flag)
			{
				result = position.Element().TextStyle();
				flag = false;
			}
			else if (result != position.Element().TextStyle())
			{
				result = FontStyle.Mixed;
			}
		}
		return result;
	}

	/// <summary>
	/// Averages item locations; with no items this is 0/0 and gives NaN. Example: (0,0) and (4,2)
	/// give (2,1).
	/// </summary>
	internal static PointF ComputeCenter(IEnumerable items)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		foreach (object obj in items)
		{
			ElementPosition position = (ElementPosition)obj;
			LayoutItem item = position.Element();
			num += item.Location().X;
			num2 += item.Location().Y;
			num3 += 1f;
		}
		return new PointF(num / num3, num2 / num3);
	}

	/// <summary>
	/// Mean of the items' AverageSpan values, which is NaN when there are no items.
	/// </summary>
	internal static float ComputeAverage(IEnumerable items)
	{
		float num = 0f;
		int i = 0;
		foreach (object obj in items)
		{
			ElementPosition position = (ElementPosition)obj;
			LayoutItem item = position.Element();
			num += item.AverageSpan();
			i++;
		}
		return num / (float)i;
	}

	/// <summary>
	/// A Container counts with its whole area, and any other item counts with its area times its
	/// FillRatio. Example: a 10x10 item at 0.5 plus a 10x10 Container over a 20x10 area gives
	/// (50+100)/200 = 0.75. A zero area returns 0.
	/// </summary>
	internal static float ComputeCoverage(IEnumerable items, float width, float height)
	{
		float num = 0f;
		foreach (object obj in items)
		{
			ElementPosition position = (ElementPosition)obj;
			LayoutItem item = position.Element();
			if (item is Container)
			{
				num += item.Bounds().Width * item.Bounds().Height;
			}
			else
			{
				num += item.FillRatio() * item.Bounds().Width * item.Bounds().Height;
			}
		}
		if (width * height == 0f)
		{
			return 0f;
		}
		return num / (width * height);
	}

	/// <summary>
	/// PageElementBlock items and the origin element itself are never selected. With firstOnly the
	/// first hit is returned at once.
	/// </summary>
	private ElementSelection CollectOverlapping(int row, int index, float verticalTolerance, float horizontalTolerance, bool withinRight, bool firstOnly)
	{
		ElementSelection selection = new ElementSelection();
		LayoutItem item = this.Row(row).ElementAt(index);
		for (int i = 0; i < this.ElementCount(); i++)
		{
			for (int j = 0; j < this.elements.Row(i).Count; j++)
			{
				if (row == i && index == j)
				{
					continue;
				}
				LayoutItem other = this.Row(i).ElementAt(j);
				if (other is PageElementBlock)
				{
					continue;
				}
				if (withinRight && other.Bounds().Right > item.Bounds().Right)
				{
					break;
				}
				bool overlaps = GeometryUtil.OverlapsHorizontally(item, other);
				bool aligned = withinRight || other.Bounds().Left >= item.Bounds().Left;
				if (overlaps && aligned)
				{
					selection.Add(new ElementPosition(i, j, this.elements));
					if (firstOnly)
					{
						return selection;
					}
				}
			}
		}
		return selection;
	}

	/// <summary>
	/// Leaves stopAtMisaligned off, so a backward scan skips misaligned rows instead of stopping.
	/// </summary>
	private ElementSelection CollectAligned(int row, int index, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAfterMatch)
	{
		return this.CollectAligned(row, index, verticalTolerance, horizontalTolerance, forward, stopAfterMatch, false);
	}

	/// <summary>
	/// Moves one row at a time away from the origin row, skipping rows that are empty or have empty
	/// bounds. A misaligned row ends a forward scan, or any scan when stopAtMisaligned is set;
	/// otherwise it is skipped. Each matched index becomes a position in that row.
	/// </summary>
	private ElementSelection CollectAligned(int row, int index, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAfterMatch, bool stopAtMisaligned)
	{
		ElementSelection selection = new ElementSelection();
		LayoutItem item = this.Row(row).ElementAt(index);
		int num = row;
		ElementRow originRow = this.Row(row);
		while (true)
		{
			if (forward)
			{
				num++;
				if (num >= this.ElementCount())
				{
					break;
				}
			}
			else
			{
				num--;
				if (num < 0)
				{
					break;
				}
			}
			ElementRow line = this.Row(num);
			if (line.Count() == 0)
			{
				continue;
			}
			RectangleF rectangleF = line.Bounds();
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			if (!GeometryUtil.RowsAligned(originRow, line))
			{
				if (forward || stopAtMisaligned)
				{
					break;
				}
				continue;
			}
			ArrayList arrayList = this.FindAligned(item, line, horizontalTolerance, verticalTolerance);
			if (arrayList.Count == 0)
			{
				continue;
			}
			foreach (object obj in arrayList)
			{
				int i = (int)obj;
				selection.Add(new ElementPosition(num, i, this.elements));
			}
			if (stopAfterMatch)
			{
				break;
			}
		}
		return selection;
	}

	/// <summary>
	/// An element qualifies when its vertical gap is below verticalTolerance and it is adjacent or
	/// its horizontal gap is below horizontalTolerance. Blocks are skipped, and the result is a
	/// list of indices within the line.
	/// </summary>
	private ArrayList FindAligned(LayoutItem item, ElementRow line, float horizontalTolerance, float verticalTolerance)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < line.Count(); i++)
		{
			LayoutItem other = line.ElementAt(i);
			if (other is PageElementBlock)
			{
				continue;
			}
			if (!(GeometryUtil.VerticalGap(item, other) < verticalTolerance))
			{
				continue;
			}
			if (GeometryUtil.IsAdjacent(item, other) || GeometryUtil.HorizontalGap(item, other) < horizontalTolerance)
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// The flag is cleared first, so getters reached during the updates, such as Bounds in
	/// UpdateFillRatio, do not recurse. The updates enumerate this group and reset the shared
	/// cursor, which is why the cursor is saved and restored around them. An empty group gets zero
	/// values, avoiding NaN averages and the exception in UpdateOrigin.
	/// </summary>
	private void Recalculate()
	{
		this.isDirty = false;
		if (!this.AreAllFilled())
		{
			this.elements.SavePosition();
			this.NotifyParent();
			this.UpdateLocation();
			this.UpdateAverageSpan();
			this.UpdateOrigin();
			this.UpdateFillRatio();
			this.UpdateTextStyle();
			this.elements.RestorePosition();
			return;
		}
		this.location = default(PointF);
		this.averageSpan = 0f;
		this.origin = default(PointF);
		this.fillRatio = 0f;
		this.textStyle = FontStyle.Undefined;
	}

	private void UpdateLocation()
	{
		this.location = PageElementGroup.ComputeCenter(this);
	}

	private void UpdateAverageSpan()
	{
		this.averageSpan = PageElementGroup.ComputeAverage(this);
	}

	/// <summary>
	/// Uses the origin of the first item in the first non-empty row, and throws when every row is
	/// empty.
	/// </summary>
	private void UpdateOrigin()
	{
		int row = 0;
		while (row < this.elements.RowCount() && this.elements.Row(row).Count == 0)
		{
			row++;
		}
		if (row == this.elements.RowCount())
		{
			throw new InvalidOperationException("empty line is not allowed");
		}
		this.origin = ((LayoutItem)this.elements.Row(row)[0]).Origin();
	}

	private void UpdateFillRatio()
	{
		this.fillRatio = PageElementGroup.ComputeCoverage(this, this.Bounds().Width, this.Bounds().Height);
	}

	private void UpdateTextStyle()
	{
		this.textStyle = PageElementGroup.ComputeFontStyle(this);
	}

	/// <summary>
	/// Returns the number of rows, not the number of items; TotalCount counts items.
	/// </summary>
	internal int ElementCount()
	{
		return this.elements.RowCount();
	}

	/// <summary>
	/// Wraps the row in a new ElementRow on every call.
	/// </summary>
	internal ElementRow Row(int row)
	{
		return new ElementRow(this.elements.Row(row));
	}

	internal void SetRow(int row, ElementRow line)
	{
		this.elements.SetRow(row, line.Flatten());
	}

	/// <summary>
	/// Recalculating first also runs NotifyParent and Normalize before the bounds are read.
	/// </summary>
	internal override RectangleF Bounds()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.elements.Bounds();
	}

	internal override string Text()
	{
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		while (i < this.elements.RowCount())
		{
			foreach (object obj in this.elements.Row(i))
			{
				LayoutItem item = (LayoutItem)obj;
				stringBuilder.Append(item.Text());
			}
			i++;
			stringBuilder.Append("");
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Requires a first row with at least one item; otherwise indexing throws.
	/// </summary>
	internal override RectangleF FirstBounds()
	{
		ArrayList arrayList = this.elements.Row(0);
		return (arrayList[0] as LayoutItem).FirstBounds();
	}

	/// <summary>
	/// Ignored, because the bounds always come from the elements.
	/// </summary>
	internal override void SetBounds(RectangleF bounds)
	{
	}

	internal override PointF Location()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.location;
	}

	internal override float AverageSpan()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.averageSpan;
	}

	internal override PointF Origin()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.origin;
	}

	/// <summary>
	/// The value holds only until the next Recalculate after an invalidation overwrites it.
	/// </summary>
	internal override void SetOrigin(PointF value)
	{
		this.origin = value;
	}

	internal override float FillRatio()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.fillRatio;
	}

	internal override FontStyle TextStyle()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.textStyle;
	}

	internal double AverageWeight()
	{
		return this.elements.AverageWeight();
	}

	ElementPosition IElementCursor.CurrentPosition()
	{
		return this.elements.CurrentPosition();
	}

	public override object Current()
	{
		return this.elements.CurrentPosition();
	}

	internal int TotalCount()
	{
		int num = 0;
		for (int i = 0; i < this.elements.RowCount(); i++)
		{
			num += this.elements.Row(i).Count;
		}
		return num;
	}

	internal override bool IsFixed()
	{
		return true;
	}

	/// <summary>
	/// Returns 0 when there are no rows.
	/// </summary>
	internal override float MaxSpan()
	{
		float num = float.NegativeInfinity;
		for (int i = 0; i < this.ElementCount(); i++)
		{
			if (num < Math.Abs(this.Row(i).MaxSpan()))
			{
				num = this.Row(i).MaxSpan();
			}
		}
		if (num == float.NegativeInfinity)
		{
			return 0f;
		}
		return num;
	}

	/// <summary>
	/// Returns the label shared by every item, or an empty string when the labels differ or the
	/// group is empty. The AreAllFilled check guarantees that the search for a non-empty row stops.
	/// </summary>
	internal override string Label()
	{
		if (this.AreAllFilled())
		{
			return "";
		}
		int first = 0;
		while (this.Row(first).Count() == 0)
		{
			first++;
		}
		string text = this.Row(first).ElementAt(0).Label();
		foreach (object obj in this)
		{
			ElementPosition position = (ElementPosition)obj;
			string label = position.Element().Label();
			if (text != label)
			{
				text = "";
				break;
			}
		}
		return text;
	}

	/// <summary>
	/// Divides by the row count including empty rows. Example: row averages of 10 and 20 give 15.
	/// </summary>
	internal override float AverageWidth()
	{
		if (this.AreAllFilled())
		{
			return 0f;
		}
		float num = 0f;
		for (int i = 0; i < this.ElementCount(); i++)
		{
			num += this.Row(i).AverageWidth();
		}
		return num / (float)this.ElementCount();
	}

	internal override bool IsGroup()
	{
		return true;
	}
}
