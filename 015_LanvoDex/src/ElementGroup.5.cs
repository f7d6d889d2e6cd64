/*
 * Groups child elements in a grid of rows and columns, keeps cached summaries of them, and answers
 * geometric queries over them. Children come in through AddElement or AddRange, which set their
 * parent and invalidate the caches. Position, height, origin, fill ratio and font style are then
 * rebuilt lazily by Recalculate when a getter finds isDirty set. Enumeration runs on the grid's
 * own cursor, so GetEnumerator returns this same object, and the region queries wrap their loops
 * in PushCursor and PopCursor. The Layout methods build neighbour lists by scanning the rows
 * above, below or across a slot through CollectAcrossRows, CollectAlongRows and FindNeighbours.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

[DefaultMember("Item")]
internal partial class ElementGroup : Element2, IElementCollection, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts dirty, so the first getter call runs Recalculate before any cached value is read.
	/// </summary>
	internal ElementGroup()
	{
		this.isDirty = true;
		this.grid = new ElementGrid();
	}

	/// <summary>
	/// Adds each element through AddElement, so every one gets its parent set and causes its own
	/// invalidation; AddRange does the same work with a single invalidation.
	/// </summary>
	internal ElementGroup(ArrayList elements)
	{
		this.isDirty = true;
		this.grid = new ElementGrid();
		foreach (Element2 element in elements)
			this.AddElement(element);
	}

	/// <summary>
	/// The base version always returns true; it appends to the grid, sets the parent and marks the
	/// caches stale.
	/// </summary>
	internal virtual bool AddElement(Element2 element)
	{
		this.grid.Add(element);
		element.SetParent(this);
		this.Invalidate();
		return true;
	}

	/// <summary>
	/// Iterating the other group resets that group's shared cursor and leaves it at its end.
	/// </summary>
	internal void AddElementsFrom(ElementGroup group)
	{
		foreach (ElementSlot slot in group)
			this.AddElement(slot.Element());
	}

	/// <summary>
	/// Copies row by row and left to right within each row, giving one list in the grid's reading
	/// order.
	/// </summary>
	internal ArrayList FlattenElements()
	{
		ArrayList arrayList = new ArrayList();
		int row = 0;
		while (row < this.grid.RowCount())
		{
			int column = 0;
			while (column < this.grid.GetRow(row).Count)
			{
				arrayList.Add(this.grid.GetRow(row)[column]);
				++column;
			}
			++row;
		}
		return arrayList;
	}

	/// <summary>
	/// Clearing fontStyle and setting isDirty forces the next getter to rebuild every cached
	/// summary.
	/// </summary>
	internal override void Invalidate()
	{
		this.fontStyle = FontStyle.Undefined;
		this.isDirty = true;
		base.Invalidate();
	}

	internal override void Draw(IPageCanvas canvas)
	{
		PointF start = this.GetOrigin();
		float endX = start.X + 2f;
		PointF startAgain = this.GetOrigin();
		PointF end = new PointF(endX, startAgain.Y);
		Anchor anchor = Anchor.Between(this.GetOrigin(), end);
		anchor.SetStyle(new ShapeStyle(ArgbColor.Red));
		canvas.Add((IDrawCommand) anchor);
		foreach (ElementSlot slot in this)
			slot.Element().Draw(canvas);
	}

	/// <summary>
	/// The cached sortedSlots list is reused: it is cleared, given the new sort settings, refilled
	/// with one slot per grid cell and sorted again, so the next call overwrites a list returned
	/// earlier.
	/// </summary>
	internal SlotList GetSortedSlots(PageElementSortDimensionEnum dimension, bool order)
	{
		if (this.sortedSlots != null)
		{
			this.sortedSlots.Clear();
			this.sortedSlots.Sort(dimension, order);
		}
		else
			this.sortedSlots = new SlotList(dimension, order);
		for (int row = 0; row < this.GetElementCount(); row++)
		{
			for (int column = 0; column < this.grid.GetRow(row).Count; column++)
				this.sortedSlots.Add(new ElementSlot(row, column, this.grid));
		}
		this.sortedSlots.Sort(dimension, order);
		return this.sortedSlots;
	}

	/// <summary>
	/// Every item must be an Element2, or the foreach cast throws InvalidCastException after the
	/// grid already holds the items.
	/// </summary>
	internal virtual void AddRange(ArrayList elements)
	{
		this.grid.AddRange(elements);
		foreach (Element2 element in elements)
			element.SetParent(this);
		this.Invalidate();
	}

	/// <summary>
	/// Returns true as soon as any child is a BreakElement, and false for an empty group; it uses
	/// and moves this group's shared cursor.
	/// </summary>
	internal bool HasMatchingElement()
	{
		bool found = false;
		foreach (ElementSlot slot in this)
		{
			if (slot.Element() is BreakElement)
			{
				found = true;
				break;
			}
		}
		return found;
	}

	/// <summary>
	/// Only the grid entry is removed and the caches invalidated; SetParent is not called here.
	/// </summary>
	internal void RemoveElement(Element2 element)
	{
		this.grid.Remove(element);
		this.Invalidate();
	}

	void IElementCollection.ResetCursor()
	{
		this.grid.ResetCursor();
	}

	/// <summary>
	/// Only rewinds the grid cursor; the elements stay in the grid.
	/// </summary>
	public override void Clear()
	{
		this.grid.ResetCursor();
	}

	bool IElementCollection.MoveNextRow()
	{
		return this.grid.MoveNextRow();
	}

	bool IElementCollection.MoveNextInRow()
	{
		return this.grid.MoveNextInRow();
	}

	/// <summary>
	/// Advances within the current row and, when that row runs out, steps through the following
	/// rows until one yields an element; returns false once every row is used up.
	/// </summary>
	public override bool IsComplete()
	{
		bool moved = this.grid.MoveNextInRow();
		while (!moved && this.grid.MoveNextRow())
			moved = this.grid.MoveNextInRow();
		return moved;
	}

	/// <summary>
	/// Rewinds the cursor through the interface and returns this group as an IElementCollection, so
	/// calls can be chained.
	/// </summary>
	internal IElementCollection ClearChain()
	{
		IElementCollection collection = (IElementCollection) this;
		collection.ResetCursor();
		return collection;
	}

	/// <summary>
	/// Returns this object after a reset rather than a new enumerator, so every loop over the same
	/// group shares one cursor position.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = (IEnumerator) this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	/// <summary>
	/// True only when the grid reports itself empty.
	/// </summary>
	internal bool IsStable()
	{
		return this.grid.IsEmpty();
	}

	/// <summary>
	/// Besides a non-empty intersection, MeasureHelper.Contains must also hold for the child's
	/// bounds and the area.
	/// </summary>
	internal SlotList FindIntersecting(RectangleF area)
	{
		return this.CollectIntersecting(area, true);
	}

	/// <summary>
	/// Moves every child whose overlap with the area is wider and taller than 2 units into a new
	/// ChildCollection and removes it from this group, then normalizes this group so that emptied
	/// nested groups are dropped.
	/// </summary>
	internal ChildCollection ToDocumentBuilder(RectangleF area)
	{
		SlotList slots = this.CollectWithin(area, 2f, false);
		ChildCollection collection = new ChildCollection();
		foreach (ElementSlot slot in slots)
		{
			((ElementGroup) collection).AddElement(slot.Element());
			slot.Remove();
		}
		this.NormalizeChildren();
		return collection;
	}

	/// <summary>
	/// Returns null, not an empty list, for an empty area, so callers must check the result.
	/// Children whose bounds miss the area are skipped; with requireContained false, any overlap is
	/// enough.
	/// </summary>
	internal SlotList CollectIntersecting(RectangleF area, bool requireContained)
	{
		if (area.IsEmpty)
			return (SlotList) null;
		SlotList result = new SlotList();
		this.grid.PushCursor();
		foreach (ElementSlot slot in this)
		{
			RectangleF intersection = RectangleF.Intersect(slot.Element().GetBounds(), area);
			if (intersection.IsEmpty)
				continue;
			if (!requireContained || MeasureHelper.Contains(slot.Element().GetBounds(), area))
				result.Add(slot);
		}
		this.grid.PopCursor();
		return result;
	}

	/// <summary>
	/// Delegates with byRatio set, so threshold is read as a ratio by IsMostlyInside.
	/// </summary>
	internal SlotList FindWithinRatio(RectangleF area, float threshold)
	{
		return this.CollectWithin(area, threshold, true);
	}

	/// <summary>
	/// Recurses into nested groups, so the result holds only leaves that are not groups, each slot
	/// pointing into the grid of the group that holds it. An empty area makes FindWithinRatio
	/// return null.
	/// </summary>
	internal SlotList CollectWithinRatio(RectangleF area, float threshold)
	{
		SlotList result = new SlotList();
		SlotList slots = this.FindWithinRatio(area, threshold);
		foreach (ElementSlot slot in slots)
		{
			if (slot.Element() is ElementGroup)
				result.AddAll(((ElementGroup) slot.Element()).CollectWithinRatio(area, threshold));
			else
				result.Add(slot);
		}
		return result;
	}

	/// <summary>
	/// threshold means two different things: with byRatio it is a ratio for IsMostlyInside,
	/// otherwise a size that the intersection must exceed in both width and height.
	/// </summary>
	internal SlotList CollectWithin(RectangleF area, float threshold, bool byRatio)
	{
		if (area.IsEmpty)
			return (SlotList) null;
		SlotList result = new SlotList();
		this.grid.PushCursor();
		foreach (ElementSlot slot in this)
		{
			RectangleF intersection = RectangleF.Intersect(slot.Element().GetBounds(), area);
			if (intersection.IsEmpty)
				continue;
			if (byRatio)
			{
				if (ElementGroup.IsMostlyInside(slot, threshold, intersection, area))
					result.Add(slot);
			}
			else if (ElementGroup.IsLargerThan(threshold, intersection))
				result.Add(slot);
		}
		this.grid.PopCursor();
		return result;
	}

	/// <summary>
	/// Accepts at the first of three tests that passes. First, the intersection covers more than
	/// threshold of the area. Second, OverlapRatio of bounds against area is exactly 1 and
	/// CoverageRatio of that pair exceeds threshold. Third, the same two checks with the arguments
	/// swapped. Example: with threshold 0.5, an intersection of 30 in an area of 50 gives 0.6 and
	/// passes the first test.
	/// </summary>
	private static bool IsMostlyInside(ElementSlot slot, float threshold, RectangleF intersection, RectangleF area)
	{
		if (MeasureHelper.Area(intersection) / MeasureHelper.Area(area) > threshold)
			return true;
		if (MeasureHelper.OverlapRatio(slot.Element().GetBounds(), area) == 1f && MeasureHelper.CoverageRatio(slot.Element().GetBounds(), area) > threshold)
			return true;
		if (MeasureHelper.OverlapRatio(area, slot.Element().GetBounds()) != 1f)
			return false;
		return MeasureHelper.CoverageRatio(area, slot.Element().GetBounds()) > threshold;
	}

	/// <summary>
	/// Strict in both dimensions: with size 2, a 3 by 2 rectangle fails because its height is not
	/// greater than 2.
	/// </summary>
	private static bool IsLargerThan(float size, RectangleF rectangle)
	{
		if ((double) rectangle.Width > (double) size)
			return (double) rectangle.Height > (double) size;
		return false;
	}

	/// <summary>
	/// Scans upward from the slot and stops at the first row that yields neighbours; rows that
	/// don't overlap the slot's row are skipped rather than ending the scan.
	/// </summary>
	internal SlotList LayoutInline(ElementSlot slot, float verticalLimit, float horizontalLimit)
	{
		bool downwards = false;
		bool stopAfterFirst = true;
		return this.CollectAcrossRows(slot.Row(), slot.Column(), verticalLimit, horizontalLimit, downwards, stopAfterFirst);
	}

	/// <summary>
	/// Same upward scan as LayoutInline, except that a row that doesn't overlap the slot's row ends
	/// the scan.
	/// </summary>
	internal SlotList LayoutInlineKeepEnd(ElementSlot slot, float verticalLimit, float horizontalLimit)
	{
		bool downwards = false;
		bool stopAfterFirst = true;
		return this.CollectAcrossRows(slot.Row(), slot.Column(), verticalLimit, horizontalLimit, downwards, stopAfterFirst, true);
	}

	/// <summary>
	/// Downward scan that stops at the first row with neighbours; a row that doesn't overlap ends
	/// any downward scan, whatever stopAtGap is set to.
	/// </summary>
	internal SlotList LayoutFloating(ElementSlot slot, float verticalLimit, float horizontalLimit)
	{
		bool downwards = true;
		bool stopAfterFirst = true;
		return this.CollectAcrossRows(slot.Row(), slot.Column(), verticalLimit, horizontalLimit, downwards, stopAfterFirst, true);
	}

	/// <summary>
	/// Downward scan that returns the neighbours from the first row below that has any.
	/// </summary>
	internal SlotList LayoutBlock(ElementSlot slot, float verticalLimit, float horizontalLimit)
	{
		bool downwards = true;
		bool stopAfterFirst = true;
		return this.CollectAcrossRows(slot.Row(), slot.Column(), verticalLimit, horizontalLimit, downwards, stopAfterFirst);
	}

	/// <summary>
	/// Gathers neighbours from every overlapping row below the slot, up to the first row that
	/// doesn't overlap. It then adds, through Include, the neighbours in the slot's own row,
	/// leaving out the slot itself.
	/// </summary>
	internal SlotList LayoutColumns(ElementSlot slot, float verticalLimit, float horizontalLimit)
	{
		bool downwards = true;
		bool stopAfterFirst = false;
		SlotList result = this.CollectAcrossRows(slot.Row(), slot.Column(), verticalLimit, horizontalLimit, downwards, stopAfterFirst);
		ArrayList neighbours = this.FindNeighbours(slot.Element(), this.GetRow(slot.Row()), horizontalLimit, verticalLimit);
		foreach (int column in neighbours)
		{
			if (column != slot.Column())
				result.Include(new ElementSlot(slot.Row(), column, this.grid));
		}
		return result;
	}

	/// <summary>
	/// Like LayoutColumns but scans upward, where rows that don't overlap are skipped and the scan
	/// runs on to row 0.
	/// </summary>
	internal SlotList LayoutRows(ElementSlot slot, float verticalLimit, float horizontalLimit)
	{
		bool downwards = false;
		bool stopAfterFirst = false;
		SlotList result = this.CollectAcrossRows(slot.Row(), slot.Column(), verticalLimit, horizontalLimit, downwards, stopAfterFirst);
		ArrayList neighbours = this.FindNeighbours(slot.Element(), this.GetRow(slot.Row()), horizontalLimit, verticalLimit);
		foreach (int column in neighbours)
		{
			if (column != slot.Column())
				result.Include(new ElementSlot(slot.Row(), column, this.grid));
		}
		return result;
	}

	/// <summary>
	/// Collects, from every row, non-block elements that overlap the slot vertically and whose
	/// right edge is at or left of the slot's right edge.
	/// </summary>
	internal SlotList LayoutLeft(ElementSlot slot, float verticalLimit, float horizontalLimit)
	{
		bool toLeft = true;
		bool stopAfterFirst = false;
		return this.CollectAlongRows(slot.Row(), slot.Column(), verticalLimit, horizontalLimit, toLeft, stopAfterFirst);
	}

	/// <summary>
	/// Collects, from every row, non-block elements that overlap the slot vertically and whose left
	/// edge is at or right of the slot's left edge.
	/// </summary>
	internal SlotList LayoutRight(ElementSlot slot, float verticalLimit, float horizontalLimit)
	{
		bool toLeft = false;
		bool stopAfterFirst = false;
		return this.CollectAlongRows(slot.Row(), slot.Column(), verticalLimit, horizontalLimit, toLeft, stopAfterFirst);
	}

	/// <summary>
	/// Normalizes nested groups depth first and removes any left with no elements. It calls
	/// base.Invalidate, which skips this class's own reset of fontStyle and isDirty, and returns
	/// whatever grid.Normalize reports.
	/// </summary>
	internal virtual bool NormalizeChildren()
	{
		foreach (ElementSlot slot in this)
		{
			if (slot.Element() is ElementGroup)
			{
				ElementGroup group = (ElementGroup) slot.Element();
				group.NormalizeChildren();
				if (group.CountAll() == 0)
					slot.Remove();
			}
		}
		base.Invalidate();
		return this.grid.Normalize();
	}

	internal ElementSlot CreateSlot(int row, int column)
	{
		return new ElementSlot(row, column, this.grid);
	}

	internal void Compact()
	{
		this.grid.Compact();
	}

	/// <summary>
	/// True when the grid has no rows or every row has a count of zero; false as soon as one row
	/// holds an element.
	/// </summary>
	internal bool AllItemsNonEmpty()
	{
		for (int row = 0; row < this.grid.RowCount(); ++row)
		{
			if (this.GetRow(row).Count() != 0)
				return false;
		}
		return true;
	}

	internal void DetachElement(Element2 element)
	{
		this.grid.Detach(element);
	}

	/// <summary>
	/// Runs on every Recalculate that finds elements: it prepares the grid, then asks the parent,
	/// if there is one, to detach this group; a parent that is not an ElementGroup makes the cast
	/// throw.
	/// </summary>
	private void SyncWithParent()
	{
		this.grid.Prepare();
		if (this.GetParent() == null)
			return;
		((ElementGroup) this.GetParent()).DetachElement((Element2) this);
	}

	/// <summary>
	/// Returns the shared style when every slot agrees, Mixed at the first difference, and
	/// Undefined when there are no slots; for example styles A, A, B give Mixed at the third slot.
	/// </summary>
	internal static FontStyle ComputeFontStyle(IEnumerable slots)
	{
		FontStyle fontStyle = FontStyle.Undefined;
		bool first = true;
		foreach (ElementSlot slot in slots)
		{
			if (first)
			{
				fontStyle = slot.Element().GetFontStyle();
				first = false;
			}
			if (fontStyle != slot.Element().GetFontStyle())
			{
				fontStyle = FontStyle.Mixed;
				break;
			}
		}
		return fontStyle;
	}

	/// <summary>
	/// A plain mean of the child positions, not their origins. With no slots both sums divide by
	/// zero and give NaN, so Recalculate calls it only when some row holds an element. Example:
	/// positions (0,0) and (10,4) give (5,2).
	/// </summary>
	internal static PointF ComputeAverageOrigin(IEnumerable slots)
	{
		float sumX = 0.0f;
		float sumY = 0.0f;
		float count = 0.0f;
		foreach (ElementSlot slot in slots)
		{
			Element2 element = slot.Element();
			sumX += element.GetPosition().X;
			sumY += element.GetPosition().Y;
			count++;
		}
		return new PointF(sumX / count, sumY / count);
	}

	/// <summary>
	/// count is an int but the division is done in float, so an empty sequence yields NaN instead
	/// of throwing.
	/// </summary>
	internal static float ComputeAverageHeight(IEnumerable slots)
	{
		float sum = 0.0f;
		int count = 0;
		foreach (ElementSlot slot in slots)
		{
			sum += slot.Element().GetHeight();
			++count;
		}
		return sum / count;
	}

	/// <summary>
	/// A Container counts its whole bounding area, and any other element counts its fill ratio
	/// times its area; the sum is then divided by width times height. Example: a 10 by 5 element
	/// with fill 0.4 adds 20, which in a 20 by 10 group gives 0.1. A group with zero area returns
	/// 0.
	/// </summary>
	internal static float ComputeFillRatio(IEnumerable slots, float width, float height)
	{
		float filled = 0.0f;
		foreach (ElementSlot slot in slots)
		{
			Element2 element = slot.Element();
			if (element is Container)
				filled += element.GetBounds().Width * element.GetBounds().Height;
			else
				filled += element.GetFillRatio() * element.GetBounds().Width * element.GetBounds().Height;
		}
		if (width * height != 0f)
			return filled / (width * height);
		return 0.0f;
	}

	/// <summary>
	/// Skips the origin's own cell and any ElementBlock. When toLeft is set, the first element
	/// whose right edge passes the origin's right edge ends the scan of that row. An element is
	/// kept when it overlaps the origin vertically and, when scanning right, starts at or after the
	/// origin's left edge.
	/// </summary>
	private SlotList CollectAlongRows(int row, int column, float verticalLimit, float horizontalLimit, bool toLeft, bool stopAfterFirst)
	{
		SlotList result = new SlotList();
		Element2 origin = this.GetRow(row).GetElement(column);
		bool found = false;
		for (int index = 0; index < this.GetElementCount(); index++)
		{
			bool more = this.grid.GetRow(index).Count != 0;
			int position = 0;
			while (more)
			{
				if (row == index && column == position)
				{
					more = position + 1 < this.grid.GetRow(index).Count;
					position++;
					continue;
				}
				Element2 element = this.GetRow(index).GetElement(position);
				if (!(element is ElementBlock))
				{
					more = !toLeft || element.GetBounds().Right <= origin.GetBounds().Right;
					if (more)
					{
						bool overlaps = MeasureHelper.OverlapsVertically(origin, element);
						bool onSide = toLeft || element.GetBounds().Left >= origin.GetBounds().Left;
						if (overlaps && onSide)
						{
							result.Add(new ElementSlot(index, position, this.grid));
							found = true;
							// With stopAfterFirst, the inner loop breaks here and the check after
							// the loop returns the single slot at once.
							if (stopAfterFirst)
								break;
						}
					}
				}
				// For an ElementBlock, more still holds its earlier value, so blocks are stepped
				// over without ending the row.
				more = more && position + 1 < this.grid.GetRow(index).Count;
				position++;
			}
			if (found && stopAfterFirst)
				return result;
		}
		return result;
	}

	private SlotList CollectAcrossRows(int row, int column, float verticalLimit, float horizontalLimit, bool downwards, bool stopAfterFirst)
	{
		return this.CollectAcrossRows(row, column, verticalLimit, horizontalLimit, downwards, stopAfterFirst, false);
	}

	/// <summary>
	/// Never examines the origin's own row. Moving one row at a time, it skips rows with no
	/// elements or empty bounds and rows without neighbours. A row that doesn't overlap the
	/// origin's row ends the scan when going down or when stopAtGap is set; otherwise it is
	/// skipped. Example: origin in row 3 going down, row 4 is empty and skipped, and a
	/// non-overlapping row 5 ends the scan.
	/// </summary>
	private SlotList CollectAcrossRows(int row, int column, float verticalLimit, float horizontalLimit, bool downwards, bool stopAfterFirst, bool stopAtGap)
	{
		SlotList result = new SlotList();
		Element2 origin = this.GetRow(row).GetElement(column);
		int index = row;
		ElementRow originRow = this.GetRow(row);
		while (true)
		{
			if (downwards)
			{
				index++;
				if (index >= this.GetElementCount())
					break;
			}
			else
			{
				index--;
				if (index < 0)
					break;
			}
			ElementRow current = this.GetRow(index);
			if (current.Count() == 0 || current.GetBounds().IsEmpty)
				continue;
			if (!MeasureHelper.RowsOverlap(originRow, current))
			{
				if (downwards || stopAtGap)
					break;
				continue;
			}
			ArrayList neighbours = this.FindNeighbours(origin, current, horizontalLimit, verticalLimit);
			if (neighbours.Count == 0)
				continue;
			foreach (int neighbour in neighbours)
				result.Add(new ElementSlot(index, neighbour, this.grid));
			if (stopAfterFirst)
				break;
		}
		return result;
	}

	/// <summary>
	/// Returns column indexes as boxed ints. A non-block element qualifies when its vertical gap to
	/// element is below verticalLimit and it is either adjacent to element or its horizontal gap is
	/// below horizontalLimit.
	/// </summary>
	private ArrayList FindNeighbours(Element2 element, ElementRow row, float horizontalLimit, float verticalLimit)
	{
		ArrayList arrayList = new ArrayList();
		int index = 0;
		while (index < row.Count())
		{
			Element2 other = row.GetElement(index);
			if (!(other is ElementBlock) && MeasureHelper.VerticalGap(element, other) < verticalLimit)
			{
				if (MeasureHelper.AreAdjacent(element, other) || MeasureHelper.HorizontalGap(element, other) < horizontalLimit)
					arrayList.Add((object) index);
			}
			++index;
		}
		return arrayList;
	}

	/// <summary>
	/// isDirty is cleared first, so the GetBounds call inside UpdateFillRatio does not run
	/// Recalculate again. With no elements, every cache falls back to zero or Undefined.
	/// UpdateOrigin reads row 0, so a group whose elements sit only in later rows makes it throw
	/// InvalidOperationException.
	/// </summary>
	private void Recalculate()
	{
		this.isDirty = false;
		if (!this.AllItemsNonEmpty())
		{
			this.grid.PushCursor();
			this.SyncWithParent();
			this.UpdatePosition();
			this.UpdateHeight();
			this.UpdateOrigin();
			this.UpdateFillRatio();
			this.UpdateFontStyle();
			this.grid.PopCursor();
			return;
		}
		this.position = default(PointF);
		this.height = 0f;
		this.origin = default(PointF);
		this.fillRatio = 0f;
		this.fontStyle = FontStyle.Undefined;
	}

	private void UpdatePosition()
	{
		this.position = ElementGroup.ComputeAverageOrigin((IEnumerable) this);
	}

	private void UpdateHeight()
	{
		this.height = ElementGroup.ComputeAverageHeight((IEnumerable) this);
	}

	/// <summary>
	/// The origin is taken from the first element of the first row, not averaged.
	/// </summary>
	private void UpdateOrigin()
	{
		if (this.grid.RowCount() != 0 && this.grid.GetRow(0).Count != 0)
		{
			this.origin = ((Element2) this.grid.GetRow(0)[0]).GetOrigin();
			return;
		}
		throw new InvalidOperationException();
	}

	/// <summary>
	/// The fill ratio is measured against the grid's bounds as returned by GetBounds.
	/// </summary>
	private void UpdateFillRatio()
	{
		this.fillRatio = ElementGroup.ComputeFillRatio((IEnumerable) this, this.GetBounds().Width, this.GetBounds().Height);
	}

	private void UpdateFontStyle()
	{
		this.fontStyle = ElementGroup.ComputeFontStyle((IEnumerable) this);
	}

	/// <summary>
	/// Returns the number of rows, not of elements; CountAll counts the elements.
	/// </summary>
	internal int GetElementCount()
	{
		return this.grid.RowCount();
	}

	/// <summary>
	/// Each call wraps the grid row in a new ElementRow.
	/// </summary>
	internal ElementRow GetRow(int row)
	{
		return new ElementRow(this.grid.GetRow(row));
	}

	internal void SetRow(int row, ElementRow value)
	{
		this.grid.SetRow(row, value.GetItems());
	}

	/// <summary>
	/// Recalculates when the caches are stale, but the bounds themselves always come from the grid,
	/// not from a cached field.
	/// </summary>
	internal override RectangleF GetBounds()
	{
		if (this.isDirty)
			this.Recalculate();
		return this.grid.GetBounds();
	}

	/// <summary>
	/// Each row's child texts are joined with no separator and followed by a newline, the last row
	/// included.
	/// </summary>
	internal override string GetText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int row = 0; row < this.grid.RowCount(); ++row)
		{
			foreach (Element2 element in this.grid.GetRow(row))
				stringBuilder.Append(element.GetText());
			stringBuilder.Append(Environment.NewLine);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Needs row 0 to exist and hold an element; otherwise the indexing throws.
	/// </summary>
	internal override RectangleF GetFirstBounds()
	{
		ArrayList firstRow = this.grid.GetRow(0);
		return (firstRow[0] as Element2).GetFirstBounds();
	}

	/// <summary>
	/// Has no effect; the group's bounds are always taken from the grid.
	/// </summary>
	internal override void SetBounds(RectangleF bounds)
	{
	}

	internal override PointF GetPosition()
	{
		if (this.isDirty)
			this.Recalculate();
		return this.position;
	}

	internal override float GetHeight()
	{
		if (this.isDirty)
			this.Recalculate();
		return this.height;
	}

	internal override PointF GetOrigin()
	{
		if (this.isDirty)
			this.Recalculate();
		return this.origin;
	}

	/// <summary>
	/// The value lasts only until the next invalidation, when Recalculate replaces it with the
	/// first element's origin.
	/// </summary>
	internal override void SetOrigin(PointF value)
	{
		this.origin = value;
	}

	internal override float GetFillRatio()
	{
		if (this.isDirty)
			this.Recalculate();
		return this.fillRatio;
	}

	internal override FontStyle GetFontStyle()
	{
		if (this.isDirty)
			this.Recalculate();
		return this.fontStyle;
	}

	internal double GetTotalLength()
	{
		return this.grid.GetTotalLength();
	}

	ElementSlot IElementCollection.CurrentSlot()
	{
		return this.grid.CurrentSlot();
	}

	public override object GetSlotObject()
	{
		return this.grid.CurrentSlot();
	}

	internal int CountAll()
	{
		int count = 0;
		for (int row = 0; row < this.grid.RowCount(); ++row)
			count += this.grid.GetRow(row).Count;
		return count;
	}

	internal override bool IsVisible()
	{
		return true;
	}

	/// <summary>
	/// Compares against the absolute value of each row's maximum but stores the signed value.
	/// Example: with rows -5 then 3, -5 replaces negative infinity, then 3 exceeds -5, so 3 is
	/// returned. With no rows the result is 0.
	/// </summary>
	internal override float GetMaxValue()
	{
		float max = float.NegativeInfinity;
		for (int row = 0; row < this.GetElementCount(); row++)
		{
			if (max < Math.Abs(this.GetRow(row).GetMaxValue()))
				max = this.GetRow(row).GetMaxValue();
		}
		if (max == float.NegativeInfinity)
			return 0.0f;
		return max;
	}

	/// <summary>
	/// Returns the empty string for a group with no elements, the shared label when every child has
	/// the same one, and Environment.NewLine as soon as two labels differ.
	/// </summary>
	internal override string GetLabel()
	{
		string label = "";
		if (this.AllItemsNonEmpty())
			return label;
		label = this.GetRow(0).GetElement(0).GetLabel();
		foreach (ElementSlot slot in this)
		{
			if (label != slot.Element().GetLabel())
			{
				label = Environment.NewLine;
				break;
			}
		}
		return label;
	}

	/// <summary>
	/// Averages the row averages over every row, empty rows included, and returns 0 when no row
	/// holds an element.
	/// </summary>
	internal override float GetAverageValue()
	{
		float sum = 0.0f;
		for (int row = 0; row < this.GetElementCount(); ++row)
			sum += this.GetRow(row).GetAverageValue();
		if (this.AllItemsNonEmpty())
			return 0.0f;
		return sum / this.GetElementCount();
	}

	internal override bool IsNested()
	{
		return true;
	}

	/// <summary>
	/// Any finite value compares below noLimit, and noIndex lies outside every valid row or column
	/// index.
	/// </summary>
	static ElementGroup()
	{
		ElementGroup.noIndex = -1;
		ElementGroup.noLimit = float.PositiveInfinity;
	}
}
