/*
 * Holds page elements in rows of an ElementFlow store and presents them to layout code as a single
 * composite element. The collection is its own enumerator: GetEnumerator resets the store's shared
 * cursor and returns this, MoveNext walks row by row past empty rows, and Current yields the
 * store's cursor, which callers cast to ElementWrapper. Adding or removing elements sets
 * layoutDirty and walks up the parent chain. The geometry and style getters then rebuild their
 * caches through UpdateLayout on first read. Region queries and the Flow methods pick wrappers by
 * overlap with an area, or by row alignment and gaps to a given element.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

[DefaultMember("Item")]
internal partial class ElementCollection2 : BaseElement, ILayerStateful, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts dirty, so the first read of any cached geometry runs UpdateLayout.
	/// </summary>
	internal ElementCollection2()
	{
		layoutDirty = true;
		elementStore = new ElementFlow();
	}

	internal ElementCollection2(ArrayList elements)
	{
		layoutDirty = true;
		elementStore = new ElementFlow();
		// Each item goes through AddElement, so it is parented to this collection and caches are
		// invalidated once per item.
		foreach (BaseElement item in elements)
		{
			this.AddElement(item);
		}
	}

	/// <summary>
	/// Stores the element, makes this collection its parent, then invalidates cached geometry here
	/// and in every ancestor; the result is always true.
	/// </summary>
	internal virtual bool AddElement(BaseElement element)
	{
		elementStore.AddItem(element);
		element.SetParent(this);
		PropagateToParent();
		return true;
	}

	internal void AppendCollection(ElementCollection2 other)
	{
		// Enumerating other resets other's own cursor, because its enumerator is the collection
		// itself.
		IEnumerator enumerator = other.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				// AddElement re-parents each item to this collection and runs PropagateToParent
				// per item.
				this.AddElement(wrapper.Item);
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
	/// Flattens the rows in row-major order: all of row 0, then row 1, and so on.
	/// </summary>
	internal ArrayList ToArrayList()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < elementStore.GetLineCount(); i++)
		{
			for (int j = 0; j < elementStore[i].Count; j++)
			{
				arrayList.Add(elementStore[i][j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Clears the cached font style and marks the layout dirty before the base class continues the
	/// propagation upward.
	/// </summary>
	internal override void PropagateToParent()
	{
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		layoutDirty = true;
		base.PropagateToParent();
	}

	internal override void Accept(ElementVisitor visitor)
	{
		// IsEnabled returns the cached anchor point, refreshing the layout first if it is dirty.
		PointF anchor = this.IsEnabled();
		// Draws a horizontal mark 2 units long, starting at the anchor, before the children are
		// visited, so this collection is drawn ahead of its contents.
		float x = anchor.X + 2f;
		PointF current = this.IsEnabled();
		PointF end = new PointF(x, current.Y);
		LineShape line = LineShape.Create(this.IsEnabled(), end);
		line.SetStroke(new StrokeStyle(ArgbColor.Highlight));
		visitor.Draw(line);
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				wrapper.Item.Accept(visitor);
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
	/// Returns one shared buffer that is reused across calls, so a later call clears and refills
	/// the buffer returned by an earlier one.
	/// </summary>
	internal ElementBuffer BuildRows(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (currentRow == null)
		{
			currentRow = new ElementBuffer(dimension, ascending);
		}
		else
		{
			currentRow.Clear();
			currentRow.Sort(dimension, ascending);
		}
		// Count() is the number of rows, so this creates one wrapper per (row, column) position
		// across the whole store.
		for (int i = 0; i < Count(); i++)
		{
			for (int j = 0; j < elementStore[i].Count; j++)
			{
				currentRow.Add(new ElementWrapper(i, j, elementStore));
			}
		}
		currentRow.Sort(dimension, ascending);
		return currentRow;
	}

	/// <summary>
	/// Unlike AddElement, this adds the whole list to the store before parenting it, and propagates
	/// only once.
	/// </summary>
	internal virtual void AddRange(ArrayList elements)
	{
		elementStore.AddItems(elements);
		foreach (BaseElement item in elements)
		{
			item.SetParent(this);
		}
		PropagateToParent();
	}

	internal bool HasTextElement()
	{
		// Stops at the first TextElement found, leaving the shared cursor partway through the
		// rows.
		bool result = false;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				if (wrapper.Item is TextElement)
				{
					result = true;
					break;
				}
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
		return result;
	}

	/// <summary>
	/// Invalidates cached geometry after removal, as AddElement does after adding.
	/// </summary>
	internal void Remove(BaseElement element)
	{
		elementStore.RemoveItem(element);
		PropagateToParent();
	}

	/// <summary>
	/// The ILayerStateful members let a caller step through lines and items separately, instead of
	/// through the combined walk in MoveNext.
	/// </summary>
	void ILayerStateful.Reset2()
	{
		elementStore.Reset();
	}

	public override void Reset()
	{
		elementStore.Reset();
	}

	bool ILayerStateful.IsActive()
	{
		return elementStore.AdvanceLine();
	}

	bool ILayerStateful.IsVisible()
	{
		return elementStore.MoveToNextItem();
	}

	/// <summary>
	/// Tries the next item in the current row; when the row is exhausted, it advances to the next
	/// row and tries again. Empty rows are skipped this way, and the method returns false only
	/// after the last row.
	/// </summary>
	public override bool MoveNext()
	{
		bool moved = elementStore.MoveToNextItem();
		while (!moved && elementStore.AdvanceLine())
		{
			moved = elementStore.MoveToNextItem();
		}
		return moved;
	}

	/// <summary>
	/// Resets the store's cursor and returns this collection as its line-by-line stepping
	/// interface.
	/// </summary>
	internal ILayerStateful Rewind()
	{
		ILayerStateful result = this;
		result.Reset2();
		return result;
	}

	/// <summary>
	/// Returns the collection itself after resetting the cursor, so two enumerations of one
	/// collection share a position and disturb each other.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator result = this;
		result.Reset();
		return result;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Delegates to the store's RemoveKeyedItems and returns its result.
	/// </summary>
	internal bool IsFull()
	{
		return elementStore.RemoveKeyedItems();
	}

	internal ElementBuffer Layout(RectangleF area)
	{
		return this.LayoutRegion(area, true);
	}

	/// <summary>
	/// Runs LayoutCells without the ratio filter, so only elements whose intersection with area
	/// exceeds 2 units in both width and height are moved into the new group.
	/// </summary>
	internal ElementGroup SelectIntersecting(RectangleF area)
	{
		ElementBuffer buffer = this.LayoutCells(area, 2f, false);
		ElementGroup group = new ElementGroup();
		IEnumerator enumerator = buffer.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				((ElementCollection2)group).AddElement(wrapper.Item);
				wrapper.Reset();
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
		// Runs after the loop so that child collections emptied by the moves above can be dropped.
		RemoveEmpty();
		return group;
	}

	internal ElementBuffer LayoutRegion(RectangleF area, bool requireOverlap)
	{
		// RectangleF.IsEmpty is true when width or height is zero or less, so a degenerate area
		// yields null rather than an empty buffer.
		if (area.IsEmpty)
		{
			return null;
		}
		ElementBuffer buffer = new ElementBuffer();
		// The enumeration below moves the shared cursor, so the caller's position is saved here
		// and restored after the loop.
		elementStore.SavePosition();
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				RectangleF intersection = RectangleF.Intersect(wrapper.Item.Bounds(), area);
				// An edge-touching element gives a zero-width or zero-height intersection, which
				// counts as empty and is skipped.
				if (intersection.IsEmpty)
				{
					continue;
				}
				if (requireOverlap && !GeometryHelper.Intersects(wrapper.Item.Bounds(), area))
				{
					continue;
				}
				buffer.Add(wrapper);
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
		elementStore.RestorePosition();
		return buffer;
	}

	internal ElementBuffer LayoutRows(RectangleF area, float threshold)
	{
		return this.LayoutCells(area, threshold, true);
	}

	/// <summary>
	/// Recurses into child collections and flattens their matches, so the result holds only leaf
	/// elements and never a collection wrapper.
	/// </summary>
	internal ElementBuffer LayoutNested(RectangleF area, float threshold)
	{
		ElementBuffer buffer = new ElementBuffer();
		ElementBuffer rows = this.LayoutRows(area, threshold);
		IEnumerator enumerator = rows.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				if (wrapper.Item is ElementCollection2)
				{
					buffer.AddRange(((ElementCollection2)wrapper.Item).LayoutNested(area, threshold));
				}
				else
				{
					buffer.Add(wrapper);
				}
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
		return buffer;
	}

	/// <summary>
	/// With filter set, an element passes IsSignificantOverlap using threshold as a ratio. Without
	/// it, threshold is a minimum size in units for both sides of the intersection.
	/// </summary>
	internal ElementBuffer LayoutCells(RectangleF area, float threshold, bool filter)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementBuffer buffer = new ElementBuffer();
		elementStore.SavePosition();
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				RectangleF intersection = RectangleF.Intersect(wrapper.Item.Bounds(), area);
				if (intersection.IsEmpty)
				{
					continue;
				}
				if (filter)
				{
					if (IsSignificantOverlap(wrapper, threshold, intersection, area))
					{
						buffer.Add(wrapper);
					}
				}
				else if (IsLargerThan(threshold, intersection))
				{
					buffer.Add(wrapper);
				}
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
		elementStore.RestorePosition();
		return buffer;
	}

	private static bool IsSignificantOverlap(ElementWrapper wrapper, float threshold, RectangleF intersection, RectangleF area)
	{
		// First test: the intersection is large relative to area, as measured by
		// GeometryComparer.Area.
		if (GeometryComparer.Area(intersection) / GeometryComparer.Area(area) > threshold)
		{
			return true;
		}
		// The second and third tests repeat the coverage check with the roles of the element
		// bounds and area swapped. Each applies only when the matching OverlapRatio is exactly 1.
		if (GeometryHelper.OverlapRatio(wrapper.Item.Bounds(), area) == 1f && GeometryHelper.CoverageRatio(wrapper.Item.Bounds(), area) > threshold)
		{
			return true;
		}
		if (GeometryHelper.OverlapRatio(area, wrapper.Item.Bounds()) != 1f)
		{
			return false;
		}
		return GeometryHelper.CoverageRatio(area, wrapper.Item.Bounds()) > threshold;
	}

	/// <summary>
	/// Both dimensions must strictly exceed threshold. With threshold 2, a 5×1.5 intersection fails
	/// and a 3×3 one passes.
	/// </summary>
	private static bool IsLargerThan(float threshold, RectangleF rectangle)
	{
		if (rectangle.Width > threshold)
		{
			return rectangle.Height > threshold;
		}
		return false;
	}

	/// <summary>
	/// Scans rows toward index 0, skips misaligned rows, and returns the neighbours from the first
	/// row that has any.
	/// </summary>
	internal ElementBuffer FlowRight(ElementWrapper origin, float maxVerticalGap, float maxHorizontalGap)
	{
		bool forward = false;
		bool stopAtFirst = true;
		return this.CollectRows(origin.Row, origin.Column, maxVerticalGap, maxHorizontalGap, forward, stopAtFirst);
	}

	/// <summary>
	/// Like FlowRight, but the scan ends at the first misaligned row instead of skipping it.
	/// </summary>
	internal ElementBuffer FlowRightClipped(ElementWrapper origin, float maxVerticalGap, float maxHorizontalGap)
	{
		bool forward = false;
		bool stopAtFirst = true;
		return this.CollectRows(origin.Row, origin.Column, maxVerticalGap, maxHorizontalGap, forward, stopAtFirst, true);
	}

	/// <summary>
	/// Forward scans already stop at the first misaligned row, so passing stopAtMisaligned here
	/// gives the same result as FlowLeft.
	/// </summary>
	internal ElementBuffer FlowRightWrapped(ElementWrapper origin, float maxVerticalGap, float maxHorizontalGap)
	{
		bool forward = true;
		bool stopAtFirst = true;
		return this.CollectRows(origin.Row, origin.Column, maxVerticalGap, maxHorizontalGap, forward, stopAtFirst, true);
	}

	/// <summary>
	/// Scans rows toward the end and returns the neighbours from the first aligned row that has
	/// any; a misaligned row ends the scan.
	/// </summary>
	internal ElementBuffer FlowLeft(ElementWrapper origin, float maxVerticalGap, float maxHorizontalGap)
	{
		bool forward = true;
		bool stopAtFirst = true;
		return this.CollectRows(origin.Row, origin.Column, maxVerticalGap, maxHorizontalGap, forward, stopAtFirst);
	}

	/// <summary>
	/// Collects neighbours from every following row up to the end or the first misaligned row. It
	/// then prepends the origin's same-row neighbours, excluding the origin's own column.
	/// </summary>
	internal ElementBuffer FlowDown(ElementWrapper origin, float maxVerticalGap, float maxHorizontalGap)
	{
		bool forward = true;
		bool stopAtFirst = false;
		ElementBuffer buffer = this.CollectRows(origin.Row, origin.Column, maxVerticalGap, maxHorizontalGap, forward, stopAtFirst);
		ArrayList neighbours = this.FindNeighbours(origin.Item, this.ElementAt(origin.Row), maxHorizontalGap, maxVerticalGap);
		IEnumerator enumerator = neighbours.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int index = (int)enumerator.Current;
				if (index != origin.Column)
				{
					buffer.Prepend(new ElementWrapper(origin.Row, index, elementStore));
				}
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
		return buffer;
	}

	/// <summary>
	/// Scans toward row 0 through every row, skipping misaligned ones rather than stopping. It then
	/// prepends the origin's same-row neighbours, as FlowDown does.
	/// </summary>
	internal ElementBuffer FlowUp(ElementWrapper origin, float maxVerticalGap, float maxHorizontalGap)
	{
		bool forward = false;
		bool stopAtFirst = false;
		ElementBuffer buffer = this.CollectRows(origin.Row, origin.Column, maxVerticalGap, maxHorizontalGap, forward, stopAtFirst);
		ArrayList neighbours = this.FindNeighbours(origin.Item, this.ElementAt(origin.Row), maxHorizontalGap, maxVerticalGap);
		IEnumerator enumerator = neighbours.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int index = (int)enumerator.Current;
				if (index != origin.Column)
				{
					buffer.Prepend(new ElementWrapper(origin.Row, index, elementStore));
				}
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
		return buffer;
	}

	/// <summary>
	/// Both single-direction variants scan every row, including the origin's own row, and collect
	/// all matches.
	/// </summary>
	internal ElementBuffer FlowRightSingle(ElementWrapper origin, float maxVerticalGap, float maxHorizontalGap)
	{
		bool boundByRight = true;
		bool stopAtFirst = false;
		return this.CollectOverlapping(origin.Row, origin.Column, maxVerticalGap, maxHorizontalGap, boundByRight, stopAtFirst);
	}

	internal ElementBuffer FlowLeftSingle(ElementWrapper origin, float maxVerticalGap, float maxHorizontalGap)
	{
		bool boundByRight = false;
		bool stopAtFirst = false;
		return this.CollectOverlapping(origin.Row, origin.Column, maxVerticalGap, maxHorizontalGap, boundByRight, stopAtFirst);
	}

	/// <summary>
	/// Recurses depth-first, so nested collections are pruned before their parent checks whether
	/// they are empty.
	/// </summary>
	internal virtual bool RemoveEmpty()
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				if (!(wrapper.Item is ElementCollection2))
				{
					continue;
				}
				ElementCollection2 child = (ElementCollection2)wrapper.Item;
				child.RemoveEmpty();
				if (child.TotalElementCount() == 0)
				{
					wrapper.Reset();
				}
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
		// Calls the base propagation directly, so this collection's own layoutDirty and fontStyle
		// are not reset by this step.
		base.PropagateToParent();
		return elementStore.RemoveSpecialItems();
	}

	internal ElementWrapper CreateSlot(int row, int column)
	{
		return new ElementWrapper(row, column, elementStore);
	}

	internal void Normalize()
	{
		elementStore.Normalize();
	}

	/// <summary>
	/// Returns true only when every row has TotalCount zero, including when there are no rows. One
	/// non-empty row makes it false.
	/// </summary>
	internal bool AreAllNonEmpty()
	{
		bool result = true;
		for (int i = 0; i < elementStore.GetLineCount(); i++)
		{
			if (this.ElementAt(i).TotalCount != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void PushFront(BaseElement element)
	{
		elementStore.PushFront(element);
	}

	/// <summary>
	/// Recalculates the store bounds, then pushes this collection onto the front of its parent's
	/// store when it has a parent.
	/// </summary>
	private void AttachToParent()
	{
		elementStore.RecalculateBounds();
		if (GetParent() != null)
		{
			((ElementCollection2)GetParent()).PushFront(this);
		}
	}

	/// <summary>
	/// Returns the first element's style if all elements share it, Mixed as soon as one differs,
	/// and Undefined for an empty sequence. For example, styles A, A, B give Mixed.
	/// </summary>
	internal static FontStyle ResolveFontStyle(IEnumerable wrappers)
	{
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle result = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		bool first = true;
		IEnumerator enumerator = wrappers.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				if (first)
				{
					result = wrapper.Item.Style();
					first = false;
				}
				if (result != wrapper.Item.Style())
				{
					result = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
					break;
				}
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
		return result;
	}

	/// <summary>
	/// Averages the elements' Anchor points. For example, anchors (0,0) and (4,2) give (2,1). An
	/// empty sequence divides 0 by 0 and yields NaN coordinates.
	/// </summary>
	internal static PointF ComputeCentroid(IEnumerable wrappers)
	{
		float sumX = 0f;
		float sumY = 0f;
		float count = 0f;
		IEnumerator enumerator = wrappers.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				BaseElement element = wrapper.Item;
				float previousX = sumX;
				PointF centroid = element.Anchor();
				sumX = previousX + centroid.X;
				float previousY = sumY;
				centroid = element.Anchor();
				sumY = previousY + centroid.Y;
				count += 1f;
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
		return new PointF(sumX / count, sumY / count);
	}

	/// <summary>
	/// Averages each element's Scale(). An empty sequence yields NaN from 0f/0f.
	/// </summary>
	internal static float ComputeAverageArea(IEnumerable wrappers)
	{
		float total = 0f;
		int count = 0;
		IEnumerator enumerator = wrappers.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				BaseElement element = wrapper.Item;
				total += element.Scale();
				count++;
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
		return total / (float)count;
	}

	/// <summary>
	/// Images count their full bounds area, and other elements count area weighted by Opacity().
	/// For example, one 10×10 element with opacity 0.5 in a 20×10 region gives 50/200 = 0.25.
	/// </summary>
	internal static float ComputeDensity(IEnumerable wrappers, float width, float height)
	{
		float total = 0f;
		IEnumerator enumerator = wrappers.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				BaseElement element = wrapper.Item;
				if (element is ImageElement)
				{
					RectangleF bounds = element.Bounds();
					total += bounds.Width * bounds.Height;
					continue;
				}
				total += element.Opacity() * element.Bounds().Width * element.Bounds().Height;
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
		// A zero region area returns 0 instead of dividing by zero.
		if (width * height == 0f)
		{
			return 0f;
		}
		return total / (width * height);
	}

	/// <summary>
	/// The origin cell itself is skipped, but every other cell in every row, including the origin's
	/// row, is a candidate.
	/// </summary>
	private ElementBuffer CollectOverlapping(int row, int column, float maxVerticalGap, float maxHorizontalGap, bool boundByRight, bool stopAtFirst)
	{
		ElementBuffer buffer = new ElementBuffer();
		BaseElement origin = this.ElementAt(row).ElementAt(column);
		for (int r = 0; r < Count(); r++)
		{
			bool more = elementStore[r].Count != 0;
			int c = 0;
			while (more)
			{
				if (r == row && c == column)
				{
					// Steps past the origin without touching more for the other rows; more is
					// recomputed at the start of each row.
					more = c + 1 < elementStore[r].Count;
					c++;
					continue;
				}
				BaseElement candidate = this.ElementAt(r).ElementAt(c);
				if (!(candidate is SeparatorElement))
				{
					// When boundByRight is set, the first non-separator whose right edge passes
					// the origin's right edge ends that row. With origin right 100 and rights 40,
					// 90, 120, 60, only 40 and 90 are tested.
					more = !boundByRight || candidate.Bounds().Right <= origin.Bounds().Right;
					if (more)
					{
						bool overlaps = GeometryComparer.OverlapsVertically(origin, candidate);
						// Without boundByRight, the candidate must also start at or right of the
						// origin's left edge.
						bool onSide = boundByRight || candidate.Bounds().Left >= origin.Bounds().Left;
						if (overlaps && onSide)
						{
							buffer.Add(new ElementWrapper(r, c, elementStore));
							if (stopAtFirst)
							{
								return buffer;
							}
						}
					}
				}
				more = more && c + 1 < elementStore[r].Count;
				c++;
			}
		}
		return buffer;
	}

	private ElementBuffer CollectRows(int row, int column, float maxVerticalGap, float maxHorizontalGap, bool forward, bool stopAtFirst)
	{
		return this.CollectRows(row, column, maxVerticalGap, maxHorizontalGap, forward, stopAtFirst, false);
	}

	/// <summary>
	/// Moves one row at a time away from row, in the chosen direction, until it runs past either
	/// end or a stop condition is met.
	/// </summary>
	private ElementBuffer CollectRows(int row, int column, float maxVerticalGap, float maxHorizontalGap, bool forward, bool stopAtFirst, bool stopAtMisaligned)
	{
		ElementBuffer buffer = new ElementBuffer();
		BaseElement origin = this.ElementAt(row).ElementAt(column);
		int current = row;
		ElementCollectionRow originRow = this.ElementAt(row);
		bool searching = true;
		while (searching)
		{
			if (forward)
			{
				current++;
			}
			else
			{
				current--;
			}
			if (forward ? current >= Count() : current < 0)
			{
				searching = false;
				continue;
			}
			ElementCollectionRow candidateRow = this.ElementAt(current);
			if (candidateRow.TotalCount == 0)
			{
				// Empty rows and rows with empty bounds are passed over without ending the scan.
				continue;
			}
			RectangleF rowBounds = candidateRow.Bounds();
			if (rowBounds.IsEmpty)
			{
				continue;
			}
			if (!GeometryHelper.AreRowsAligned(originRow, candidateRow))
			{
				// A misaligned row ends the scan when moving forward or when stopAtMisaligned is
				// set; otherwise it is skipped.
				if (forward || stopAtMisaligned)
				{
					searching = false;
				}
				continue;
			}
			ArrayList neighbours = this.FindNeighbours(origin, candidateRow, maxHorizontalGap, maxVerticalGap);
			// A row without neighbours does not stop the scan, even when stopAtFirst is set.
			if (neighbours.Count == 0)
			{
				continue;
			}
			foreach (int index in neighbours)
			{
				buffer.Add(new ElementWrapper(current, index, elementStore));
			}
			if (stopAtFirst)
			{
				searching = false;
			}
		}
		return buffer;
	}

	/// <summary>
	/// Returns the column indexes, as boxed ints, of non-separator cells within maxVerticalGap
	/// vertically that either overlap the element horizontally or lie within maxHorizontalGap of
	/// it.
	/// </summary>
	private ArrayList FindNeighbours(BaseElement element, ElementCollectionRow row, float maxHorizontalGap, float maxVerticalGap)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < row.TotalCount; i++)
		{
			BaseElement candidate = row.ElementAt(i);
			if (candidate is SeparatorElement)
			{
				continue;
			}
			if (!(GeometryComparer.VerticalGap(element, candidate) < maxVerticalGap))
			{
				continue;
			}
			if (GeometryComparer.OverlapsHorizontally(element, candidate) || GeometryComparer.HorizontalGap(element, candidate) < maxHorizontalGap)
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	private void UpdateLayout()
	{
		// Cleared before the updates, because UpdateDensity reads Bounds(), which would otherwise
		// call UpdateLayout again.
		layoutDirty = false;
		if (!AreAllNonEmpty())
		{
			// The compute helpers enumerate this collection and move its shared cursor, so the
			// caller's position is saved and restored around them.
			elementStore.SavePosition();
			AttachToParent();
			UpdateCentroid();
			UpdateAverageArea();
			UpdateAnchor();
			this.UpdateDensity();
			this.UpdateFontStyle();
			elementStore.RestorePosition();
		}
		else
		{
			// With every row empty, the caches fall back to zeros and Undefined instead of being
			// computed.
			cachedCentroid = default(PointF);
			cachedAverageArea = 0f;
			anchorPoint = default(PointF);
			cachedDensity = 0f;
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
	}

	private void UpdateCentroid()
	{
		cachedCentroid = ComputeCentroid(this);
	}

	private void UpdateAverageArea()
	{
		cachedAverageArea = ComputeAverageArea(this);
	}

	private void UpdateAnchor()
	{
		// The anchor comes from the element at row 0, column 0, so that cell must hold an element
		// or this throws.
		if (elementStore.GetLineCount() == 0 || elementStore[0].Count == 0)
		{
			throw new InvalidOperationException("empty array cant have any bounds.");
		}
		anchorPoint = ((BaseElement)elementStore[0][0]).IsEnabled();
	}

	private void UpdateDensity()
	{
		cachedDensity = ComputeDensity(this, Bounds().Width, Bounds().Height);
	}

	private void UpdateFontStyle()
	{
		fontStyle = ResolveFontStyle(this);
	}

	[SpecialName]
	internal int Count()
	{
		return elementStore.GetLineCount();
	}

	[SpecialName]
	internal ElementCollectionRow ElementAt(int index)
	{
		// Wraps the row in a new ElementCollectionRow on every call.
		return new ElementCollectionRow(elementStore[index]);
	}

	[SpecialName]
	internal void SetElementAt(int index, ElementCollectionRow path)
	{
		// Replaces the whole row with the row's contents as an ArrayList.
		elementStore[index] = path.ToArrayList();
	}

	[SpecialName]
	internal override RectangleF Bounds()
	{
		// Refreshes the caches first, since UpdateLayout's AttachToParent is what recalculates the
		// store bounds.
		if (layoutDirty)
		{
			UpdateLayout();
		}
		return elementStore.GetBounds();
	}

	[SpecialName]
	internal override string Label()
	{
		// Concatenates the element labels row by row and appends a fixed separator string after
		// each row, including the last.
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < elementStore.GetLineCount(); i++)
		{
			IEnumerator enumerator = elementStore[i].GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					BaseElement element = (BaseElement)enumerator.Current;
					stringBuilder.Append(element.Label());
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
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("㝑㝰㝿㞎㞝ㅃ㙐㙟㙰㚴", 19));
		}
		return stringBuilder.ToString();
	}

	[SpecialName]
	internal override PointF Anchor()
	{
		if (layoutDirty)
		{
			UpdateLayout();
		}
		return cachedCentroid;
	}

	[SpecialName]
	internal override float Scale()
	{
		if (layoutDirty)
		{
			UpdateLayout();
		}
		return cachedAverageArea;
	}

	[SpecialName]
	internal override PointF IsEnabled()
	{
		if (layoutDirty)
		{
			UpdateLayout();
		}
		return anchorPoint;
	}

	[SpecialName]
	internal override void SetPosition(PointF value)
	{
		anchorPoint = value;
	}

	[SpecialName]
	internal override float Opacity()
	{
		if (layoutDirty)
		{
			UpdateLayout();
		}
		return cachedDensity;
	}

	[SpecialName]
	internal override FontStyle Style()
	{
		if (layoutDirty)
		{
			UpdateLayout();
		}
		return fontStyle;
	}

	[SpecialName]
	internal double Extent()
	{
		return elementStore.MeasureSpacing();
	}

	[SpecialName]
	ItemLocation ILayerStateful.Layer()
	{
		return elementStore.Cursor;
	}

	[SpecialName]
	internal override RectangleF GetArea()
	{
		// Delegates to the first element of the first row, so that cell must be filled.
		return ((BaseElement)elementStore[0][0]).GetArea();
	}

	internal override void SetArea(RectangleF bounds)
	{
	}

	/// <summary>
	/// Returns the store's cursor; the enumeration loops in this class cast it to ElementWrapper.
	/// </summary>
	public override object Current { get {
		return elementStore.Cursor;
	} }

	[SpecialName]
	internal int TotalElementCount()
	{
		int total = 0;
		for (int i = 0; i < elementStore.GetLineCount(); i++)
		{
			total += elementStore[i].Count;
		}
		return total;
	}

	[SpecialName]
	internal override bool IsVisible()
	{
		return true;
	}

	/// <summary>
	/// Tracks the largest row weight by comparing absolute values against the running value. With
	/// no rows, the negative-infinity start value is reported as 0.
	/// </summary>
	[SpecialName]
	internal override float Weight()
	{
		float maximum = float.NegativeInfinity;
		for (int i = 0; i < Count(); i++)
		{
			if (maximum < Math.Abs(this.ElementAt(i).Weight()))
			{
				maximum = this.ElementAt(i).Weight();
			}
		}
		if (maximum == float.NegativeInfinity)
		{
			return 0f;
		}
		return maximum;
	}

	[SpecialName]
	internal override string Caption()
	{
		// Reads the first element of row 0 before the loop, so that cell must hold an element
		// whenever any row is non-empty.
		if (AreAllNonEmpty())
		{
			return "";
		}
		string text = this.ElementAt(0).ElementAt(0).Caption();
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				string other = wrapper.Item.Caption();
				if (text != other)
				{
					// Any caption that differs from the first replaces the result with a fixed
					// string.
					text = LanvoDex.Actions.PdfNamedAction.b("㝑㝮㝻⡃㯋㴅㺔㻀㵊", 2);
					break;
				}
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
		return text;
	}

	[SpecialName]
	internal override float Width()
	{
		float total = 0f;
		for (int i = 0; i < Count(); i++)
		{
			total += this.ElementAt(i).Width();
		}
		if (AreAllNonEmpty())
		{
			return 0f;
		}
		return total / (float)Count();
	}

	[SpecialName]
	internal override bool IsSelected()
	{
		return true;
	}

	/// <summary>
	/// Sets the class-wide defaults: -1 for emptyIndex and positive infinity for unsetDimension.
	/// </summary>
	static ElementCollection2()
	{
		emptyIndex = -1;
		unsetDimension = float.PositiveInfinity;
	}
}
