/*
 * Groups layout elements into lines of items and caches values derived from them: bounds,
 * centroid, average scale, first-item position, density and common font style. The cache is
 * rebuilt on the next read after a change marks the node dirty. The node is its own enumerator:
 * GetEnumerator resets and returns this, and MoveNext walks every item line by line through the
 * cursor held in the ElementFlow, yielding ItemLocation values. Spatial queries enumerate the
 * node, test each item's bounds against an area or an origin element, and gather the matches in an
 * ElementCollection3. Every change ends in PropagateToParent, which clears the cached state before
 * the base handling runs.
 */
using System;
using System.Drawing;

internal partial class ContentNode2 : LayoutElement, ILayerStateful, System.Collections.IEnumerator, System.Collections.IEnumerable
{
	internal ContentNode2()
	{
		// Starting dirty makes the first read of Bounds, Anchor, Scale, IsEnabled, Opacity or
		// Style run Recalculate.
		isDirty = true;
		items = new ElementFlow();
	}
	/// <summary>
	/// Each element goes through Add, so each one is reparented and marks the node dirty again,
	/// once per element rather than once for the whole list.
	/// </summary>
	internal ContentNode2(System.Collections.ArrayList elements)
	{
		isDirty = true;
		items = new ElementFlow();
		foreach (LayoutElement current in elements)
		{
			Add(current);
		}
	}
	/// <summary>
	/// The element is stored in the ElementFlow, gets this node as its parent, and the cached state
	/// is invalidated. The result is always true.
	/// </summary>
	internal virtual bool Add(LayoutElement element)
	{
		this.items.AddItem(element);
		element.SetParent(this);
		this.PropagateToParent();
		return true;
	}
	/// <summary>
	/// Enumerating the other group resets that group's own cursor, because its GetEnumerator
	/// returns the group itself. Each item is passed through Add, so it gets this node as its
	/// parent.
	/// </summary>
	internal void AppendGroup(ContentNode2 group)
	{
		System.Collections.IEnumerator enumerator = group.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				this.Add(location.Item);
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
	/// <summary>
	/// Copies the items line by line into one flat list, keeping line order and the order within
	/// each line.
	/// </summary>
	internal System.Collections.ArrayList Flatten()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < this.items.GetLineCount(); i++)
		{
			for (int j = 0; j < this.items[i].Count; j++)
			{
				arrayList.Add(this.items[i][j]);
			}
		}
		return arrayList;
	}
	/// <summary>
	/// Clearing the cached font style and setting isDirty makes the next read of any cached value
	/// run Recalculate before the base propagation continues.
	/// </summary>
	internal override void PropagateToParent()
	{
		this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		this.isDirty = true;
		base.PropagateToParent();
	}
	/// <summary>
	/// Draws a short horizontal stroke, 2 units long, from the node's position using the given pen
	/// colour, then renders each item into the same shape. The first IsEnabled call may run
	/// Recalculate, so the later calls read the refreshed position.
	/// </summary>
	internal override void Render(SizedShape shape)
	{
		PointF start = this.IsEnabled();
		PointF end = new PointF(start.X + 2f, this.IsEnabled().Y);
		PathGeometry2 path = PathGeometry2.FromLine(this.IsEnabled(), end);
		path.Matrix(new PenSettings(ArgbColor.ArgbMinus29696));
		shape.AddElement(path);
		System.Collections.IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				location.Item.Render(shape);
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
	/// <summary>
	/// The sorted collection is kept in a field and reused: the first call creates it, and later
	/// calls clear it and set the new sort. One ItemLocation is added for each row and column pair,
	/// and the collection is sorted again after filling. Callers share the same returned instance
	/// across calls.
	/// </summary>
	internal ElementCollection3 Arrange(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (this.sortedItems == null)
		{
			this.sortedItems = new ElementCollection3(dimension, ascending);
		}
		else
		{
			this.sortedItems.ClearItems();
			this.sortedItems.ApplySort(dimension, ascending);
		}
		for (int i = 0; i < this.Count(); i++)
		{
			for (int j = 0; j < this.items[i].Count; j++)
			{
				this.sortedItems.Add(new ItemLocation(i, j, this.items));
			}
		}
		this.sortedItems.ApplySort(dimension, ascending);
		return this.sortedItems;
	}
	/// <summary>
	/// All elements are added in one step and then reparented, with a single PropagateToParent at
	/// the end instead of one per element as in Add.
	/// </summary>
	internal virtual void SetItems(System.Collections.ArrayList elements)
	{
		this.items.AddItems(elements);
		System.Collections.IEnumerator enumerator = elements.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutElement element = (LayoutElement)enumerator.Current;
				element.SetParent(this);
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.PropagateToParent();
	}
	/// <summary>
	/// Stops at the first item that is a LayoutItem2. An empty node returns false.
	/// </summary>
	internal bool ContainsLink()
	{
		bool result = false;
		System.Collections.IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				if (location.Item is LayoutItem2)
				{
					result = true;
					break;
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}
	/// <summary>
	/// Removes the element from the ElementFlow and invalidates the cache. The element's parent
	/// link is left unchanged here.
	/// </summary>
	internal void RemoveElement(LayoutElement element)
	{
		this.items.RemoveItem(element);
		this.PropagateToParent();
	}
	/// <summary>
	/// Resets only the line cursor for callers that walk through ILayerStateful.
	/// </summary>
	void ILayerStateful.Reset2()
	{
		this.items.Reset();
	}
	public override void Reset()
	{
		this.items.Reset();
	}
	/// <summary>
	/// Moves the cursor to the next line, so a caller can walk lines and items separately.
	/// </summary>
	bool ILayerStateful.IsActive()
	{
		return this.items.AdvanceLine();
	}
	/// <summary>
	/// Moves to the next item within the current line only, without crossing into the next line.
	/// </summary>
	bool ILayerStateful.IsVisible()
	{
		return this.items.MoveToNextItem();
	}
	/// <summary>
	/// Tries the next item on the current line. When the line is used up, it advances lines until
	/// one yields an item, so empty lines are skipped. It returns false once no line is left.
	/// </summary>
	public override bool MoveNext()
	{
		bool flag = this.items.MoveToNextItem();
		while (!flag && this.items.AdvanceLine())
		{
			flag = this.items.MoveToNextItem();
		}
		return flag;
	}
	/// <summary>
	/// Resets the line cursor before handing out this node as an ILayerStateful, so the walk starts
	/// at the first line.
	/// </summary>
	internal ILayerStateful AsElementCollection()
	{
		ILayerStateful layer = this;
		layer.Reset2();
		return layer;
	}
	/// <summary>
	/// No separate enumerator object is created. Two enumerations of the same node at once share
	/// one cursor, and each GetEnumerator call restarts it.
	/// </summary>
	public override System.Collections.IEnumerator GetEnumerator()
	{
		System.Collections.IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}
	internal bool HasOverflow()
	{
		return this.items.RemoveKeyedItems();
	}
	/// <summary>
	/// Strict mode of FilterIntersecting: an item must intersect the area and also overlap it on
	/// both axes.
	/// </summary>
	internal ElementCollection3 Layout(RectangleF area)
	{
		return this.FilterIntersecting(area, true);
	}
	/// <summary>
	/// Keeps items whose overlap with the area is more than 2 units both wide and tall. Each item
	/// is added to a new TextFlowLayout and its location is then Reset. ApplyNested runs only after
	/// all of them are handled.
	/// </summary>
	internal TextFlowLayout CollectElements(RectangleF area)
	{
		ElementCollection3 found = this.ArrangeWithinFiltered(area, 2f, false);
		TextFlowLayout flow = new TextFlowLayout();
		System.Collections.IEnumerator enumerator = found.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				flow.Add(location.Item);
				location.Reset();
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.ApplyNested();
		return flow;
	}
	/// <summary>
	/// An empty area returns null, not an empty collection. The ElementFlow position is saved
	/// before and restored after the loop, because GetEnumerator resets the shared cursor that an
	/// outer enumeration of this node may still be using.
	/// </summary>
	internal ElementCollection3 FilterIntersecting(RectangleF area, bool strict)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementCollection3 result = new ElementCollection3();
		this.items.SavePosition();
		System.Collections.IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				// Any non-empty intersection passes when strict is false. When strict is true, the
				// item must also pass the both-axes overlap test.
				RectangleF intersection = RectangleF.Intersect(location.Item.Bounds(), area);
				if (!intersection.IsEmpty)
				{
					if (!strict || LayoutGeometry.OverlapsInBothAxesRects(location.Item.Bounds(), area))
					{
						result.Add(location);
					}
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.items.RestorePosition();
		return result;
	}
	internal ElementCollection3 ArrangeWithin(RectangleF area, float tolerance)
	{
		return this.ArrangeWithinFiltered(area, tolerance, true);
	}
	/// <summary>
	/// Descends into nested ContentNode2 items and collects only their leaf matches, merged through
	/// AddMissingFrom. Nested groups do not appear in the result themselves; other items are added
	/// directly.
	/// </summary>
	internal ElementCollection3 ArrangeWithinDeep(RectangleF area, float tolerance)
	{
		ElementCollection3 result = new ElementCollection3();
		ElementCollection3 found = this.ArrangeWithin(area, tolerance);
		System.Collections.IEnumerator enumerator = found.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				if (location.Item is ContentNode2)
				{
					result.AddMissingFrom(((ContentNode2)location.Item).ArrangeWithinDeep(area, tolerance));
				}
				else
				{
					result.Add(location);
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}
	/// <summary>
	/// Like FilterIntersecting, this returns null for an empty area and saves and restores the
	/// cursor. With checkOverlap it applies the ratio tests in IsSignificantOverlap; without it,
	/// the intersection only has to exceed the tolerance in both width and height.
	/// </summary>
	internal ElementCollection3 ArrangeWithinFiltered(RectangleF area, float tolerance, bool checkOverlap)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementCollection3 result = new ElementCollection3();
		this.items.SavePosition();
		System.Collections.IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				RectangleF intersection = RectangleF.Intersect(location.Item.Bounds(), area);
				if (!intersection.IsEmpty)
				{
					if (checkOverlap)
					{
						if (IsSignificantOverlap(location, tolerance, intersection, area))
						{
							result.Add(location);
						}
					}
					else if (IsLargerThan(tolerance, intersection))
					{
						result.Add(location);
					}
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.items.RestorePosition();
		return result;
	}
	/// <summary>
	/// Accepts in three cases. The first is when the intersection covers more than the tolerance
	/// fraction of the area. The second is when the item's horizontal overlap with the area is
	/// exactly 1 and its vertical overlap is above the tolerance. The third is the same test with
	/// the area and item bounds swapped.
	/// </summary>
	private static bool IsSignificantOverlap(ItemLocation location, float tolerance, RectangleF intersection, RectangleF area)
	{
		if (GeometryComparer.Area(intersection) / GeometryComparer.Area(area) > tolerance)
		{
			return true;
		}
		if (LayoutGeometry.GetHorizontalOverlap(location.Item.Bounds(), area) == 1f && LayoutGeometry.GetVerticalOverlap(location.Item.Bounds(), area) > tolerance)
		{
			return true;
		}
		if (LayoutGeometry.GetHorizontalOverlap(area, location.Item.Bounds()) != 1f)
		{
			return false;
		}
		return LayoutGeometry.GetVerticalOverlap(area, location.Item.Bounds()) > tolerance;
	}
	/// <summary>
	/// Both sides must exceed the size. For size 2, a 3 by 1.5 rectangle fails because its height
	/// does not pass.
	/// </summary>
	private static bool IsLargerThan(float size, RectangleF rect)
	{
		if (rect.Width > size)
		{
			return rect.Height > size;
		}
		return false;
	}
	/// <summary>
	/// Searches toward lower line indexes and returns the first line that has close elements.
	/// Misaligned lines are skipped, not treated as a stop.
	/// </summary>
	internal ElementCollection3 LayoutRow(ItemLocation location, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool firstOnly = true;
		return this.CollectRows(location.Row, location.Column, verticalTolerance, horizontalTolerance, forward, firstOnly);
	}
	/// <summary>
	/// Same backward, first-line search, but the first misaligned line ends it.
	/// </summary>
	internal ElementCollection3 LayoutRowCompact(ItemLocation location, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool firstOnly = true;
		return this.CollectRows(location.Row, location.Column, verticalTolerance, horizontalTolerance, forward, firstOnly, true);
	}
	/// <summary>
	/// When forward is set, the stop flag changes nothing, since CollectRows already breaks on a
	/// misaligned line when moving forward.
	/// </summary>
	internal ElementCollection3 LayoutRowFlipped(ItemLocation location, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool firstOnly = true;
		return this.CollectRows(location.Row, location.Column, verticalTolerance, horizontalTolerance, forward, firstOnly, true);
	}
	internal ElementCollection3 LayoutRowWide(ItemLocation location, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool firstOnly = true;
		return this.CollectRows(location.Row, location.Column, verticalTolerance, horizontalTolerance, forward, firstOnly);
	}
	/// <summary>
	/// Collects close elements from every following aligned line. It then adds the close elements
	/// on the origin's own line, except the origin column itself, through InsertFirst.
	/// </summary>
	internal ElementCollection3 LayoutColumn(ItemLocation location, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool firstOnly = false;
		ElementCollection3 result = this.CollectRows(location.Row, location.Column, verticalTolerance, horizontalTolerance, forward, firstOnly);
		System.Collections.ArrayList arrayList = this.FindClose(location.Item, this.ItemAt(location.Row), horizontalTolerance, verticalTolerance);
		System.Collections.IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int column = (int)enumerator.Current;
				if (column != location.Column)
				{
					result.InsertFirst(new ItemLocation(location.Row, column, this.items));
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}
	/// <summary>
	/// Same as LayoutColumn, but the search goes through all earlier lines instead of the following
	/// ones.
	/// </summary>
	internal ElementCollection3 LayoutRowAlternate(ItemLocation location, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool firstOnly = false;
		ElementCollection3 result = this.CollectRows(location.Row, location.Column, verticalTolerance, horizontalTolerance, forward, firstOnly);
		System.Collections.ArrayList arrayList = this.FindClose(location.Item, this.ItemAt(location.Row), horizontalTolerance, verticalTolerance);
		System.Collections.IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int column = (int)enumerator.Current;
				if (column != location.Column)
				{
					result.InsertFirst(new ItemLocation(location.Row, column, this.items));
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}
	internal ElementCollection3 LayoutRowFit(ItemLocation location, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = true;
		bool firstOnly = false;
		return this.CollectNeighbors(location.Row, location.Column, verticalTolerance, horizontalTolerance, forward, firstOnly);
	}
	internal ElementCollection3 LayoutRowTight(ItemLocation location, float verticalTolerance, float horizontalTolerance)
	{
		bool forward = false;
		bool firstOnly = false;
		return this.CollectNeighbors(location.Row, location.Column, verticalTolerance, horizontalTolerance, forward, firstOnly);
	}
	/// <summary>
	/// Processes nested groups depth first and resets the location of any group left with no items.
	/// Calling base.PropagateToParent instead of this class's override leaves this node's isDirty
	/// flag and cached font style unchanged. The return value is whatever RemoveSpecialItems
	/// reports.
	/// </summary>
	internal virtual bool ApplyNested()
	{
		System.Collections.IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				if (location.Item is ContentNode2)
				{
					ContentNode2 group = (ContentNode2)location.Item;
					group.ApplyNested();
					if (group.ItemCount() == 0)
					{
						location.Reset();
					}
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		base.PropagateToParent();
		return this.items.RemoveSpecialItems();
	}
	internal ItemLocation CreateElement(int row, int column)
	{
		return new ItemLocation(row, column, this.items);
	}
	internal void ClearLayout()
	{
		this.items.Clear();
	}
	/// <summary>
	/// Checks each line's FlatCount and stops at the first one that is not zero. A node with no
	/// lines counts as empty.
	/// </summary>
	internal bool IsEmpty()
	{
		bool result = true;
		for (int i = 0; i < this.items.GetLineCount(); i++)
		{
			if (this.ItemAt(i).FlatCount() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Grows the ElementFlow bounds to include the element. Child groups call this on their parent
	/// from UpdateBounds.
	/// </summary>
	internal void AppendElement(LayoutElement element)
	{
		this.items.ExpandBounds(element);
	}
	/// <summary>
	/// Recomputes this node's bounds and then pushes them into the parent's bounds. This assumes
	/// any parent is a ContentNode2, given the cast.
	/// </summary>
	private void UpdateBounds()
	{
		this.items.RecalculateBounds();
		if (this.GetParent() != null)
		{
			((ContentNode2)this.GetParent()).AppendElement(this);
		}
	}
	/// <summary>
	/// Takes the first item's style and returns Mixed as soon as an item differs. For no items it
	/// returns Undefined, and for a single item it returns that item's style.
	/// </summary>
	internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle CommonFontStyle(System.Collections.IEnumerable locations)
	{
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		bool flag = true;
		System.Collections.IEnumerator enumerator = locations.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				if (flag)
				{
					fontStyle = location.Item.Style();
					flag = false;
				}
				if (fontStyle != location.Item.Style())
				{
					fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
					break;
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return fontStyle;
	}
	/// <summary>
	/// Averages the items' Anchor points. With no items the count stays 0 and both coordinates come
	/// out NaN, which is why Recalculate handles the empty case before calling it.
	/// </summary>
	internal static PointF Centroid(System.Collections.IEnumerable locations)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		System.Collections.IEnumerator enumerator = locations.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutElement element = ((ItemLocation)enumerator.Current).Item;
				num += element.Anchor().X;
				num2 += element.Anchor().Y;
				num3 += 1f;
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return new PointF(num / num3, num2 / num3);
	}
	/// <summary>
	/// Averages the items' Scale values. With no items the division is 0 by 0 and gives NaN.
	/// </summary>
	internal static float AverageArea(System.Collections.IEnumerable locations)
	{
		float num = 0f;
		int num2 = 0;
		System.Collections.IEnumerator enumerator = locations.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutElement element = ((ItemLocation)enumerator.Current).Item;
				num += element.Scale();
				num2++;
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return num / num2;
	}
	/// <summary>
	/// Adds up the bounds area of each item, weighted by its Opacity, except PageElementSequence
	/// items, which count at full area. It divides the total by width times height. For example,
	/// two 10 by 10 items with opacity 0.5 give 100, and within 20 by 10 bounds the density is 0.5.
	/// A zero width or height returns 0.
	/// </summary>
	internal static float Density(System.Collections.IEnumerable locations, float width, float height)
	{
		float num = 0f;
		System.Collections.IEnumerator enumerator = locations.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				LayoutElement element = location.Item;
				if (element is PageElementSequence)
				{
					num += element.Bounds().Width * element.Bounds().Height;
				}
				else
				{
					num += element.Opacity() * element.Bounds().Width * element.Bounds().Height;
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (width * height == 0f)
		{
			return 0f;
		}
		return num / (width * height);
	}
	/// <summary>
	/// Scans every line in order and skips the origin itself and EmptyProperties placeholders. In
	/// forward mode the first candidate whose right edge passes the origin's right edge ends the
	/// scan of that line only. Otherwise a candidate must start at or to the right of the origin's
	/// left edge. When firstOnly is set, the first match is returned alone.
	/// </summary>
	private ElementCollection3 CollectNeighbors(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool firstOnly)
	{
		ElementCollection3 result = new ElementCollection3();
		LayoutElement origin = this.ItemAt(row).ElementAt(column);
		for (int line = 0; line < this.Count(); line++)
		{
			bool more = this.items[line].Count != 0;
			int index = 0;
			while (more)
			{
				if (line != row || index != column)
				{
					LayoutElement candidate = this.ItemAt(line).ElementAt(index);
					if (!(candidate is EmptyProperties))
					{
						if (forward && candidate.Bounds().Right > origin.Bounds().Right)
						{
							break;
						}
						bool neighbor = LayoutGeometry.IsHorizontalNeighbor(origin, candidate);
						bool after = forward || candidate.Bounds().Left >= origin.Bounds().Left;
						if (neighbor && after)
						{
							result.Add(new ItemLocation(line, index, this.items));
							if (firstOnly)
							{
								return result;
							}
						}
					}
				}
				more = index + 1 < this.items[line].Count;
				index++;
			}
		}
		return result;
	}
	private ElementCollection3 CollectRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool firstOnly)
	{
		return this.CollectRows(row, column, verticalTolerance, horizontalTolerance, forward, firstOnly, false);
	}
	/// <summary>
	/// Steps one line at a time away from the origin row: upward when forward is false, downward
	/// when it is true. Lines with no items or empty bounds are skipped. A line that fails
	/// IsSameLine ends the walk when moving forward or when stopAtMisaligned is set, and is skipped
	/// otherwise. Each aligned line adds its close elements, and firstOnly stops after the first
	/// line that has any.
	/// </summary>
	private ElementCollection3 CollectRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool firstOnly, bool stopAtMisaligned)
	{
		ElementCollection3 result = new ElementCollection3();
		LayoutElement origin = this.ItemAt(row).ElementAt(column);
		int line = row;
		RowCollection originRow = this.ItemAt(row);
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
			RowCollection current = this.ItemAt(line);
			if (current.FlatCount() == 0)
			{
				continue;
			}
			RectangleF bounds = current.Bounds();
			if (bounds.IsEmpty)
			{
				continue;
			}
			if (!LayoutGeometry.IsSameLine(originRow, current))
			{
				if (forward || stopAtMisaligned)
				{
					break;
				}
				continue;
			}
			System.Collections.ArrayList arrayList = this.FindClose(origin, current, horizontalTolerance, verticalTolerance);
			if (arrayList.Count == 0)
			{
				continue;
			}
			System.Collections.IEnumerator enumerator = arrayList.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					int index = (int)enumerator.Current;
					result.Add(new ItemLocation(line, index, this.items));
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			if (firstOnly)
			{
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// An element is close when it is not an EmptyProperties placeholder and its vertical gap to
	/// the origin is below the vertical tolerance. It must also overlap the origin horizontally or
	/// be within the horizontal tolerance. The result holds column indexes as boxed ints.
	/// </summary>
	private System.Collections.ArrayList FindClose(LayoutElement origin, RowCollection row, float horizontalTolerance, float verticalTolerance)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		int num = 0;
		while (num < row.FlatCount())
		{
			LayoutElement candidate = row.ElementAt(num);
			if (!(candidate is EmptyProperties) && GeometryComparer.VerticalGap(origin, candidate) < verticalTolerance)
			{
				if (GeometryComparer.OverlapsHorizontally(origin, candidate))
				{
					arrayList.Add(num);
				}
				else if (GeometryComparer.HorizontalGap(origin, candidate) < horizontalTolerance)
				{
					arrayList.Add(num);
				}
			}
			num++;
		}
		return arrayList;
	}
	/// <summary>
	/// isDirty is cleared first because the update steps read Bounds and enumerate this node. With
	/// the flag still set, those reads would call Recalculate again without end. Bounds are updated
	/// before density because density divides by them. The cursor is saved and restored because
	/// Centroid, AverageArea, Density and CommonFontStyle all enumerate this node.
	/// </summary>
	private void Recalculate()
	{
		this.isDirty = false;
		if (this.IsEmpty())
		{
			this.centroid = default(PointF);
			this.averageArea = 0f;
			this.location = default(PointF);
			this.density = 0f;
			this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
			return;
		}
		this.items.SavePosition();
		this.UpdateBounds();
		this.UpdateCentroid();
		this.UpdateAverageArea();
		this.UpdateLocation();
		this.UpdateDensity();
		this.UpdateFontStyle();
		this.items.RestorePosition();
	}
	private void UpdateCentroid()
	{
		this.centroid = Centroid(this);
	}
	private void UpdateAverageArea()
	{
		this.averageArea = AverageArea(this);
	}
	private void UpdateLocation()
	{
		// The node's position is taken from the first item of the first line, so a first line with
		// no items causes an exception even when later lines have items.
		if (this.items.GetLineCount() == 0 || this.items[0].Count == 0)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("䈹㴲䴴㰶䐸āᜀ", 0));
		}
		this.location = ((LayoutElement)this.items[0][0]).IsEnabled();
	}
	private void UpdateDensity()
	{
		this.density = Density(this, this.Bounds().Width, this.Bounds().Height);
	}
	private void UpdateFontStyle()
	{
		this.fontStyle = CommonFontStyle(this);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int Count()
	{
		return this.items.GetLineCount();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal RowCollection ItemAt(int index)
	{
		// Builds a new RowCollection wrapper around the stored line on every call.
		return new RowCollection(this.items[index]);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetItemAt(int index, RowCollection row)
	{
		// Stores the row in flattened form, which replaces that line's items.
		this.items[index] = row.Flatten();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF Bounds()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.items.GetBounds();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Label()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < this.items.GetLineCount(); i++)
		{
			System.Collections.ArrayList arrayList = this.items[i];
			System.Collections.IEnumerator enumerator = arrayList.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					LayoutElement element = (LayoutElement)enumerator.Current;
					stringBuilder.Append(element.Label());
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("ȅȆ", 6));
		}
		return stringBuilder.ToString();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF GetArea()
	{
		System.Collections.ArrayList arrayList = this.items[0];
		return (arrayList[0] as LayoutElement).GetArea();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetArea(RectangleF bounds)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Anchor()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.centroid;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Scale()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.averageArea;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF IsEnabled()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.location;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetPosition(PointF value)
	{
		this.location = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Opacity()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.density;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.fontStyle;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal double TotalLength()
	{
		return this.items.MeasureSpacing();
	}
	[System.Runtime.CompilerServices.SpecialName]
	ItemLocation ILayerStateful.Layer()
	{
		return this.items.Cursor;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override object Current { get {
		return this.items.Cursor;
	} }
	[System.Runtime.CompilerServices.SpecialName]
	internal int ItemCount()
	{
		int num = 0;
		for (int i = 0; i < this.items.GetLineCount(); i++)
		{
			num += this.items[i].Count;
		}
		return num;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsSelected()
	{
		return true;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Weight()
	{
		float num = float.NegativeInfinity;
		for (int i = 0; i < this.Count(); i++)
		{
			if (num < System.Math.Abs(this.ItemAt(i).Weight()))
			{
				num = this.ItemAt(i).Weight();
			}
		}
		if (num == float.NegativeInfinity)
		{
			return 0f;
		}
		return num;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Caption()
	{
		if (this.IsEmpty())
		{
			return "";
		}
		string text = this.ItemAt(0).ElementAt(0).Caption();
		System.Collections.IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemLocation location = (ItemLocation)enumerator.Current;
				string text2 = location.Item.Caption();
				if (text != text2)
				{
					text = LanvoDex.Actions.PdfNamedAction.b("㐹䄲䀴नȆ", 12);
					break;
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return text;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Width()
	{
		if (this.IsEmpty())
		{
			return 0f;
		}
		float num = 0f;
		for (int i = 0; i < this.Count(); i++)
		{
			num += this.ItemAt(i).Width();
		}
		return num / this.Count();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsVisible()
	{
		return true;
	}
	/// <summary>
	/// Sets the shared static values: -1 for noIndex and positive infinity for minimalValue.
	/// </summary>
	static ContentNode2()
	{
		ContentNode2.noIndex = -1;
		ContentNode2.minimalValue = float.PositiveInfinity;
	}
}
