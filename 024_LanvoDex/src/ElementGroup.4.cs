/*
 * ElementGroup is a LayoutElement that holds child elements in rows inside an ElementStore and
 * acts as its own enumerator, handing out IPageNode slots (row, column) over that store. Adding or
 * removing children calls Invalidate, and the cached center, weight, anchor, extent and style are
 * rebuilt lazily by Recalculate the next time a getter sees isDirty set. The spatial queries walk
 * the rows and return NodeCollections of slots chosen by intersection, overlap ratio or distance
 * to an origin element. Every foreach over the group resets the one cursor kept in the store, so
 * queries that may run inside another enumeration wrap their loop in SaveCursor and RestoreCursor.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

[DefaultMember("Item")]
internal partial class ElementGroup : LayoutElement, IElementCursor, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts dirty so the first getter call computes the cached values.
	/// </summary>
	internal ElementGroup()
	{
		this.isDirty = true;
		this.store = new ElementStore();
	}

	/// <summary>
	/// Each element goes through AddElement, so every one is parented to this group. A
	/// non-LayoutElement entry in the list throws InvalidCastException in the foreach.
	/// </summary>
	internal ElementGroup(ArrayList elements)
	{
		this.isDirty = true;
		this.store = new ElementStore();
		foreach (LayoutElement current in elements)
		{
			this.AddElement(current);
		}
	}

	/// <summary>
	/// Stores the element, makes this group its parent, then invalidates so the cached values are
	/// rebuilt on the next read. This version always returns true.
	/// </summary>
	internal virtual bool AddElement(LayoutElement element)
	{
		this.store.Add(element);
		element.SetParent(this);
		this.Invalidate();
		return true;
	}

	/// <summary>
	/// Adds the element of every slot in the other group, which reparents it to this group; nothing
	/// here removes it from the source group's store.
	/// </summary>
	internal void AppendGroup(ElementGroup group)
	{
		foreach (IPageNode current in group)
		{
			this.AddElement(current.Element());
		}
	}

	/// <summary>
	/// Flattens the rows in order, each row left to right by column index.
	/// </summary>
	internal ArrayList ToArrayList()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.store.RowCount(); i++)
		{
			for (int j = 0; j < this.store.GetRow(i).Count; j++)
			{
				arrayList.Add(this.store.GetRow(i)[j]);
			}
		}
		return arrayList;
	}

	internal override void Invalidate()
	{
		this.style = FontStyle.Undefined;
		this.isDirty = true;
		base.Invalidate();
	}

	/// <summary>
	/// Draws a line two units long from the anchor as a marker, then renders each child in
	/// enumeration order. Reading Anchor may trigger Recalculate first.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		PointF end = new PointF(this.Anchor().X + 2f, this.Anchor().Y);
		TextElement marker = TextElement.CreateLine(this.Anchor(), end);
		marker.SetBrush(new ColorBrush(ArgbColor.Marker));
		context.Draw(marker);
		foreach (IPageNode current in this)
		{
			current.Element().Render(context);
		}
	}

	/// <summary>
	/// The sortedNodes collection is reused between calls: it is cleared and refilled with one node
	/// per slot, then sorted. ElementCount is the row count, so the outer loop runs over rows.
	/// </summary>
	internal NodeCollection BuildLines(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (this.sortedNodes == null)
		{
			this.sortedNodes = new NodeCollection(dimension, ascending);
		}
		else
		{
			this.sortedNodes.Clear();
			this.sortedNodes.Sort(dimension, ascending);
		}
		for (int i = 0; i < this.ElementCount(); i++)
		{
			for (int j = 0; j < this.store.GetRow(i).Count; j++)
			{
				this.sortedNodes.Add(new IPageNode(i, j, this.store));
			}
		}
		this.sortedNodes.Sort(dimension, ascending);
		return this.sortedNodes;
	}

	/// <summary>
	/// Adds all elements to the store in one call and invalidates once, instead of once per element
	/// as AddElement would.
	/// </summary>
	internal virtual void AddRange(ArrayList elements)
	{
		this.store.AddRange(elements);
		foreach (LayoutElement current in elements)
		{
			current.SetParent(this);
		}
		this.Invalidate();
	}

	/// <summary>
	/// Stops at the first HeaderElement. The cursor left mid-way is reset by the next
	/// GetEnumerator.
	/// </summary>
	internal bool HasHeaderElement()
	{
		bool result = false;
		foreach (IPageNode current in this)
		{
			if (current.Element() is HeaderElement)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void RemoveElement(LayoutElement element)
	{
		this.store.Remove(element);
		this.Invalidate();
	}

	void IElementCursor.Rewind()
	{
		this.store.Reset();
	}

	public override void Reset()
	{
		this.store.Reset();
	}

	void System.Collections.IEnumerator.Reset()
	{
		((LayoutElement)this).Reset();
	}

	bool IElementCursor.NextRow()
	{
		return this.store.NextRow();
	}

	bool IElementCursor.NextElement()
	{
		return this.store.NextElement();
	}

	/// <summary>
	/// Moves to the next element in the current row, and while that fails steps to the next row and
	/// tries again. It returns false only when no row is left.
	/// </summary>
	public override bool Advance()
	{
		bool found = this.store.NextElement();
		while (!found && this.store.NextRow())
		{
			found = this.store.NextElement();
		}
		return found;
	}

	/// <summary>
	/// Returns the group itself, rewound, so cursor calls and foreach share the store's position.
	/// </summary>
	internal IElementCursor AsCursor()
	{
		IElementCursor cursor = this;
		cursor.Rewind();
		return cursor;
	}

	/// <summary>
	/// Returns this same object after Reset, so each foreach restarts from the first slot and ends
	/// any other walk in progress.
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

	internal bool HasElements()
	{
		return this.store.HasElements();
	}

	/// <summary>
	/// Same as ClipLines with the extra overlap test turned on.
	/// </summary>
	internal NodeCollection FitLines(RectangleF area)
	{
		return this.ClipLines(area, true);
	}

	/// <summary>
	/// Picks slots whose intersection with the area is both wider and taller than 2. Each one's
	/// element moves into a new ContentConverter and its slot is removed here. Compact then drops
	/// emptied subgroups and compacts the store.
	/// </summary>
	internal ContentConverter CollectWithin(RectangleF area)
	{
		NodeCollection nodes = this.WrapLinesCore(area, 2f, false) ?? new NodeCollection();
		ContentConverter converter = new ContentConverter();
		foreach (IPageNode current in nodes)
		{
			((ElementGroup)converter).AddElement(current.Element());
			current.Remove();
		}
		this.Compact();
		return converter;
	}

	/// <summary>
	/// Returns null for an empty area; otherwise a collection, possibly empty, of slots whose
	/// bounds intersect the area. With requireOverlap, MeasureHelper.Overlaps must also accept
	/// them.
	/// </summary>
	internal NodeCollection ClipLines(RectangleF area, bool requireOverlap)
	{
		NodeCollection result = null;
		if (!area.IsEmpty)
		{
			result = new NodeCollection();
			this.store.SaveCursor();
			foreach (IPageNode node in this)
			{
				// RectangleF.IsEmpty is true when width or height is zero or less, so elements
				// that only touch the area's edge are skipped.
				RectangleF intersection = RectangleF.Intersect(node.Element().Bounds(), area);
				if (intersection.IsEmpty)
				{
					continue;
				}
				if (requireOverlap && !MeasureHelper.Overlaps(node.Element().Bounds(), area))
				{
					continue;
				}
				result.Add(node);
			}
			this.store.RestoreCursor();
		}
		return result;
	}

	internal NodeCollection WrapLines(RectangleF area, float threshold)
	{
		return this.WrapLinesCore(area, threshold, true);
	}

	/// <summary>
	/// Runs WrapLines and replaces each nested ElementGroup with its own FilterLines result for the
	/// same area and threshold, so only non-group slots come back. The result is never null.
	/// </summary>
	internal NodeCollection FilterLines(RectangleF area, float threshold)
	{
		NodeCollection result = new NodeCollection();
		NodeCollection nodes = this.WrapLines(area, threshold) ?? new NodeCollection();
		foreach (IPageNode current in nodes)
		{
			if (current.Element() is ElementGroup)
			{
				result.AddRange(((ElementGroup)current.Element()).FilterLines(area, threshold));
			}
			else
			{
				result.Add(current);
			}
		}
		return result;
	}

	/// <summary>
	/// Without byRatio, a slot is kept when its intersection is wider and taller than the
	/// threshold. With byRatio, IsRelevantOverlap decides. An empty area gives null.
	/// </summary>
	internal NodeCollection WrapLinesCore(RectangleF area, float threshold, bool byRatio)
	{
		NodeCollection result = null;
		if (!area.IsEmpty)
		{
			result = new NodeCollection();
			this.store.SaveCursor();
			foreach (IPageNode node in this)
			{
				RectangleF intersection = RectangleF.Intersect(node.Element().Bounds(), area);
				if (intersection.IsEmpty)
				{
					continue;
				}
				if (byRatio)
				{
					if (ElementGroup.IsRelevantOverlap(node, threshold, intersection, area))
					{
						result.Add(node);
					}
				}
				else if (ElementGroup.ExceedsSize(threshold, intersection))
				{
					result.Add(node);
				}
			}
			this.store.RestoreCursor();
		}
		return result;
	}

	/// <summary>
	/// Accepts in three cases: the intersection's area over the area's area exceeds the threshold;
	/// the node's bounds give a Containment of exactly 1 against the area and their SizeRatio
	/// exceeds the threshold; or the same two tests pass with area and bounds swapped. With
	/// threshold 0.5, an intersection covering a quarter of the area fails the first test and must
	/// pass one of the others.
	/// </summary>
	private static bool IsRelevantOverlap(IPageNode node, float threshold, RectangleF intersection, RectangleF area)
	{
		if (MeasureHelper.Area(intersection) / MeasureHelper.Area(area) > threshold)
		{
			return true;
		}
		if (MeasureHelper.Containment(node.Element().Bounds(), area) == 1f && MeasureHelper.SizeRatio(node.Element().Bounds(), area) > threshold)
		{
			return true;
		}
		if (MeasureHelper.Containment(area, node.Element().Bounds()) != 1f)
		{
			return false;
		}
		return MeasureHelper.SizeRatio(area, node.Element().Bounds()) > threshold;
	}

	/// <summary>
	/// Both sides must be strictly larger: with limit 2, a 2 by 5 rectangle fails.
	/// </summary>
	private static bool ExceedsSize(float limit, RectangleF rect)
	{
		return rect.Width > limit && rect.Height > limit;
	}

	/// <summary>
	/// The four LayoutRows variants differ only in flags. forward false searches rows above (lower
	/// index), true searches rows below. All stop after the first row that yields matches. The
	/// Clipped and Stretched forms pass stopAtGap, which also ends a backward search at the first
	/// non-overlapping row.
	/// </summary>
	internal NodeCollection LayoutRows(IPageNode node, float verticalLimit, float horizontalLimit)
	{
		bool forward = false;
		bool stopAtFirst = true;
		return this.CollectNeighbors(node.Row(), node.Column(), verticalLimit, horizontalLimit, forward, stopAtFirst);
	}

	internal NodeCollection LayoutRowsClipped(IPageNode node, float verticalLimit, float horizontalLimit)
	{
		bool forward = false;
		bool stopAtFirst = true;
		return this.CollectNeighbors(node.Row(), node.Column(), verticalLimit, horizontalLimit, forward, stopAtFirst, true);
	}

	internal NodeCollection LayoutRowsStretched(IPageNode node, float verticalLimit, float horizontalLimit)
	{
		bool forward = true;
		bool stopAtFirst = true;
		return this.CollectNeighbors(node.Row(), node.Column(), verticalLimit, horizontalLimit, forward, stopAtFirst, true);
	}

	internal NodeCollection LayoutRowsFitted(IPageNode node, float verticalLimit, float horizontalLimit)
	{
		bool forward = true;
		bool stopAtFirst = true;
		return this.CollectNeighbors(node.Row(), node.Column(), verticalLimit, horizontalLimit, forward, stopAtFirst);
	}

	/// <summary>
	/// Collects matches from all following overlapping rows, then adds the other slots in the
	/// node's own row that FindOverlapping accepts, skipping the node's own column.
	/// </summary>
	internal NodeCollection LayoutColumns(IPageNode node, float verticalLimit, float horizontalLimit)
	{
		bool forward = true;
		bool stopAtFirst = false;
		NodeCollection nodes = this.CollectNeighbors(node.Row(), node.Column(), verticalLimit, horizontalLimit, forward, stopAtFirst);
		foreach (int column in this.FindOverlapping(node.Element(), this.GetLine(node.Row()), horizontalLimit, verticalLimit))
		{
			if (column != node.Column())
			{
				nodes.Append(new IPageNode(node.Row(), column, this.store));
			}
		}
		return nodes;
	}

	/// <summary>
	/// Same as LayoutColumns, but searches the rows above the node.
	/// </summary>
	internal NodeCollection LayoutColumnsPlain(IPageNode node, float verticalLimit, float horizontalLimit)
	{
		bool forward = false;
		bool stopAtFirst = false;
		NodeCollection nodes = this.CollectNeighbors(node.Row(), node.Column(), verticalLimit, horizontalLimit, forward, stopAtFirst);
		foreach (int column in this.FindOverlapping(node.Element(), this.GetLine(node.Row()), horizontalLimit, verticalLimit))
		{
			if (column != node.Column())
			{
				nodes.Append(new IPageNode(node.Row(), column, this.store));
			}
		}
		return nodes;
	}

	/// <summary>
	/// With limitRight, elements whose right edge passes the node's right edge end the scan of
	/// their row.
	/// </summary>
	internal NodeCollection LayoutCentered(IPageNode node, float verticalLimit, float horizontalLimit)
	{
		bool limitRight = true;
		bool stopAtFirst = false;
		NodeCollection nodes = this.CollectPreceding(node.Row(), node.Column(), verticalLimit, horizontalLimit, limitRight, stopAtFirst);
		return nodes;
	}

	internal NodeCollection LayoutCenteredNoClip(IPageNode node, float verticalLimit, float horizontalLimit)
	{
		bool limitRight = false;
		bool stopAtFirst = false;
		NodeCollection nodes = this.CollectPreceding(node.Row(), node.Column(), verticalLimit, horizontalLimit, limitRight, stopAtFirst);
		return nodes;
	}

	/// <summary>
	/// Compacts nested groups depth first and removes any left with no children. It then calls the
	/// base Invalidate, which skips this class's style reset and dirty flag, before compacting the
	/// store.
	/// </summary>
	internal virtual bool Compact()
	{
		foreach (IPageNode node in this)
		{
			if (node.Element() is ElementGroup)
			{
				ElementGroup group = (ElementGroup)node.Element();
				group.Compact();
				if (group.TotalChildCount() == 0)
				{
					node.Remove();
				}
			}
		}
		base.Invalidate();
		return this.store.Compact();
	}

	internal IPageNode CreateSlot(int row, int column)
	{
		return new IPageNode(row, column, this.store);
	}

	internal void ResetElements()
	{
		this.store.Clear();
	}

	/// <summary>
	/// True when every row is empty, and also when there are no rows.
	/// </summary>
	internal bool IsEmpty()
	{
		bool result = true;
		for (int i = 0; i < this.store.RowCount(); i++)
		{
			if (this.GetLine(i).Count() != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void InsertElement(LayoutElement element)
	{
		this.store.Insert(element);
	}

	/// <summary>
	/// Normalizes the store, then reinserts this group into its parent. The parent must be an
	/// ElementGroup or the cast throws.
	/// </summary>
	private void RefreshPosition()
	{
		this.store.Normalize();
		if (this.Parent() != null)
		{
			((ElementGroup)this.Parent()).InsertElement(this);
		}
	}

	/// <summary>
	/// Returns Undefined for no nodes, the shared style when all nodes agree, and Mixed at the
	/// first difference. Styles A, A, B give Mixed once the third node is read.
	/// </summary>
	internal static FontStyle CommonFontStyle(IEnumerable nodes)
	{
		FontStyle result = FontStyle.Undefined;
		bool first = true;
		IEnumerator enumerator = nodes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			IPageNode node = (IPageNode)enumerator.Current;
			if (first)
			{
				result = node.Element().Style();
				first = false;
			}
			else if (result != node.Element().Style())
			{
				result = FontStyle.Mixed;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Plain mean of child centers: (0,0) and (10,4) give (5,2). Recalculate calls this only for a
	/// non-empty group.
	/// </summary>
	internal static PointF AverageCenter(IEnumerable nodes)
	{
		float sumX = 0f;
		float sumY = 0f;
		int count = 0;
		foreach (IPageNode node in nodes)
		{
			LayoutElement element = node.Element();
			sumX += element.Center().X;
			sumY += element.Center().Y;
			count++;
		}
		return new PointF(sumX / (float)count, sumY / (float)count);
	}

	/// <summary>
	/// Returns the mean of the children's Weight, not the sum: weights 2 and 4 give 3.
	/// </summary>
	internal static float TotalWidth(IEnumerable nodes)
	{
		float sum = 0f;
		int count = 0;
		foreach (IPageNode node in nodes)
		{
			sum += node.Element().Weight();
			count++;
		}
		return sum / (float)count;
	}

	/// <summary>
	/// A TextFragment adds its full bounds area, and any other element adds its area scaled by its
	/// Extent. The sum is divided by width times height, and 0 is returned when that product is
	/// zero. A 2 by 3 fragment plus a 4 by 5 element of extent 0.5 over a 10 by 4 area gives (6 +
	/// 10) / 40 = 0.4.
	/// </summary>
	internal static float CoverageRatio(IEnumerable nodes, float width, float height)
	{
		float result = 0f;
		foreach (IPageNode node in nodes)
		{
			LayoutElement element = node.Element();
			if (element is TextFragment)
			{
				result += element.Bounds().Width * element.Bounds().Height;
			}
			else
			{
				result += element.Extent() * element.Bounds().Width * element.Bounds().Height;
			}
		}
		if (width * height == 0f)
		{
			return 0f;
		}
		return result / (width * height);
	}

	/// <summary>
	/// Scans every row and skips the origin slot and EmptyLayoutNode entries. A slot is kept when
	/// MeasureHelper.Precedes(origin, element) holds and, if limitRight is off, its left edge is
	/// not left of the origin's. With stopAtFirst, the first match is returned alone.
	/// </summary>
	private NodeCollection CollectPreceding(int row, int column, float verticalLimit, float horizontalLimit, bool limitRight, bool stopAtFirst)
	{
		NodeCollection result = new NodeCollection();
		LayoutElement origin = this.GetLine(row).GetElement(column);
		for (int i = 0; i < this.ElementCount(); i++)
		{
			bool more = this.store.GetRow(i).Count != 0;
			int j = 0;
			while (more)
			{
				if (i != row || j != column)
				{
					LayoutElement element = this.GetLine(i).GetElement(j);
					if (!(element is EmptyLayoutNode))
					{
						// With limitRight, the first element reaching past the origin's right edge
						// sets more to false, which ends this row's scan.
						more = !limitRight || element.Bounds().Right <= origin.Bounds().Right;
						if (more && MeasureHelper.Precedes(origin, element) && (limitRight || element.Bounds().Left >= origin.Bounds().Left))
						{
							result.Add(new IPageNode(i, j, this.store));
							if (stopAtFirst)
							{
								return result;
							}
						}
					}
				}
				// Ends the row after its last column even when every element matched.
				more = more && j + 1 < this.store.GetRow(i).Count;
				j++;
			}
		}
		return result;
	}

	private NodeCollection CollectNeighbors(int row, int column, float verticalLimit, float horizontalLimit, bool forward, bool stopAtFirst)
	{
		return this.CollectNeighbors(row, column, verticalLimit, horizontalLimit, forward, stopAtFirst, false);
	}

	/// <summary>
	/// Steps one row at a time away from the origin row and skips rows that are empty or have empty
	/// bounds. A row that overlaps the origin's line adds every column FindOverlapping accepts; if
	/// it has none, the search goes on. A non-overlapping row always ends a forward search, but
	/// ends a backward search only with stopAtGap.
	/// </summary>
	private NodeCollection CollectNeighbors(int row, int column, float verticalLimit, float horizontalLimit, bool forward, bool stopAtFirst, bool stopAtGap)
	{
		NodeCollection result = new NodeCollection();
		LayoutElement origin = this.GetLine(row).GetElement(column);
		int current = row;
		ElementList originLine = this.GetLine(row);
		while (true)
		{
			current = forward ? current + 1 : current - 1;
			if (forward ? current >= this.ElementCount() : current < 0)
			{
				break;
			}
			ElementList line = this.GetLine(current);
			if (line.Count() == 0 || line.Bounds().IsEmpty)
			{
				continue;
			}
			if (MeasureHelper.LinesOverlap(originLine, line))
			{
				ArrayList columns = this.FindOverlapping(origin, line, horizontalLimit, verticalLimit);
				if (columns.Count == 0)
				{
					continue;
				}
				foreach (int index in columns)
				{
					result.Add(new IPageNode(current, index, this.store));
				}
				if (stopAtFirst)
				{
					break;
				}
			}
			else if (forward || stopAtGap)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the column indexes of non-empty elements closer vertically than verticalLimit that
	/// are also adjacent or closer horizontally than horizontalLimit.
	/// </summary>
	private ArrayList FindOverlapping(LayoutElement origin, ElementList line, float horizontalLimit, float verticalLimit)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < line.Count(); i++)
		{
			LayoutElement element = line.GetElement(i);
			if (element is EmptyLayoutNode || !(MeasureHelper.VerticalDistance(origin, element) < verticalLimit))
			{
				continue;
			}
			if (MeasureHelper.AreAdjacent(origin, element) || MeasureHelper.HorizontalDistance(origin, element) < horizontalLimit)
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// isDirty is cleared first because UpdateExtent reads Bounds, which would call Recalculate
	/// again if the flag were still set. An empty group gets zeroed values and skips
	/// RefreshPosition. The cursor is saved because each update enumerates the group.
	/// </summary>
	private void Recalculate()
	{
		this.isDirty = false;
		if (this.IsEmpty())
		{
			this.center = default(PointF);
			this.weight = 0f;
			this.anchor = default(PointF);
			this.extent = 0f;
			this.style = FontStyle.Undefined;
			return;
		}
		this.store.SaveCursor();
		this.RefreshPosition();
		this.UpdateCenter();
		this.UpdateWeight();
		this.UpdateAnchor();
		this.UpdateExtent();
		this.UpdateStyle();
		this.store.RestoreCursor();
	}

	private void UpdateCenter()
	{
		this.center = ElementGroup.AverageCenter(this);
	}

	private void UpdateWeight()
	{
		this.weight = ElementGroup.TotalWidth(this);
	}

	/// <summary>
	/// Uses the anchor of the first element in the first non-empty row. The exception is only
	/// reached when every row is empty, which Recalculate rules out beforehand.
	/// </summary>
	private void UpdateAnchor()
	{
		int row = 0;
		while (row < this.store.RowCount() && this.store.GetRow(row).Count == 0)
		{
			row++;
		}
		if (row == this.store.RowCount())
		{
			throw new InvalidOperationException(PdfNamedAction.DecodeString("\U0001ac57\U0001ac6c\U0001ac7d\U0001ac56\U0001ac77\U0001ac63\U0001ac76\U0001ac7e\U0001ac6c\U0001ac68\U0001ac7d\U0001ac66\U0001ac7d\U0001ac56\U0001ac6c\U0001ac6d\U0001ac75\U0001ac6e\U0001ac75\U0001ac77\U0001ac7c\U0001ac6c\U0001ac6d\U0001ac57\U0001ac6c\U0001ac6b\U0001ac62\U0001ac78\U0001ac57\U0001ac60\U0001ac6c\U0001ac79\U0001ac76\U0001ac6d\U0001ac7d\U0001ac62\U0001ac63\U0001ac6c\U0001ac66\U0001ac78\U0001ac7c\U0001ac7d\U0001ac62\U0001ac78\U0001ac6e", 6));
		}
		this.anchor = ((LayoutElement)this.store.GetRow(row)[0]).Anchor();
	}

	private void UpdateExtent()
	{
		this.extent = ElementGroup.CoverageRatio(this, this.Bounds().Width, this.Bounds().Height);
	}

	private void UpdateStyle()
	{
		this.style = ElementGroup.CommonFontStyle(this);
	}

	/// <summary>
	/// Counts rows, not elements; TotalChildCount counts elements.
	/// </summary>
	internal int ElementCount()
	{
		return this.store.RowCount();
	}

	internal ElementList GetLine(int index)
	{
		return new ElementList(this.store.GetRow(index));
	}

	internal void SetLine(int index, ElementList line)
	{
		this.store.SetRow(index, line.ToArrayList());
	}

	/// <summary>
	/// Bounds come from the store after any pending Recalculate, which may also renormalize the
	/// rows.
	/// </summary>
	internal override RectangleF Bounds()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.store.Bounds();
	}

	/// <summary>
	/// Appends each row's element text and then the DecodeString result after every row, the last
	/// one included.
	/// </summary>
	internal override string TextContent()
	{
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		while (i < this.store.RowCount())
		{
			foreach (LayoutElement current in this.store.GetRow(i))
			{
				stringBuilder.Append(current.TextContent());
			}
			stringBuilder.Append(PdfNamedAction.DecodeString("", 2));
			i++;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads row 0 directly, so row 0 must hold at least one element; empty leading rows are not
	/// skipped as in UpdateAnchor.
	/// </summary>
	internal override RectangleF FirstBounds()
	{
		ArrayList arrayList = this.store.GetRow(0);
		return (arrayList[0] as LayoutElement).FirstBounds();
	}

	/// <summary>
	/// Ignored: a group's bounds always come from its store.
	/// </summary>
	internal override void SetBounds(RectangleF bounds)
	{
	}

	internal override PointF Center()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.center;
	}

	internal override float Weight()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.weight;
	}

	internal override PointF Anchor()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.anchor;
	}

	/// <summary>
	/// Overwrites the cached anchor, but the next Recalculate after an invalidation replaces it.
	/// </summary>
	internal override void SetAnchor(PointF point)
	{
		this.anchor = point;
	}

	internal override float Extent()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.extent;
	}

	internal override FontStyle Style()
	{
		if (this.isDirty)
		{
			this.Recalculate();
		}
		return this.style;
	}

	internal double Offset()
	{
		return this.store.Offset();
	}

	IPageNode IElementCursor.CurrentNode()
	{
		return this.store.Current();
	}

	public override object CurrentItem()
	{
		return this.store.Current();
	}

	/// <summary>
	/// Counts every stored entry across all rows, EmptyLayoutNode entries included.
	/// </summary>
	internal int TotalChildCount()
	{
		int count = 0;
		for (int i = 0; i < this.store.RowCount(); i++)
		{
			count += this.store.GetRow(i).Count;
		}
		return count;
	}

	internal override bool IsGroup()
	{
		return true;
	}

	/// <summary>
	/// Starts at negative infinity so that a group with no rows returns 0.
	/// </summary>
	internal override float MaxWidth()
	{
		float max = float.NegativeInfinity;
		for (int i = 0; i < this.ElementCount(); i++)
		{
			if (max < Math.Abs(this.GetLine(i).MaxWidth()))
			{
				max = this.GetLine(i).MaxWidth();
			}
		}
		if (max == float.NegativeInfinity)
		{
			return 0f;
		}
		return max;
	}

	/// <summary>
	/// Empty groups give an empty string. Otherwise the first element of the first non-empty row
	/// sets the title, and it is replaced by the DecodeString result as soon as any child's title
	/// differs.
	/// </summary>
	internal override string Title()
	{
		string title = "";
		if (this.IsEmpty())
		{
			return title;
		}
		int first = 0;
		while (this.GetLine(first).Count() == 0)
		{
			first++;
		}
		title = this.GetLine(first).GetElement(0).Title();
		foreach (IPageNode current in this)
		{
			string elementTitle = current.Element().Title();
			if (title != elementTitle)
			{
				title = PdfNamedAction.DecodeString("\U0001ac78\U0001ac6c\U0001ac63\U0001ac76\U0001ac7d", 12);
				break;
			}
		}
		return title;
	}

	/// <summary>
	/// Divides the sum of each line's MeanWidth by the row count, so empty rows count in the
	/// divisor.
	/// </summary>
	internal override float MeanWidth()
	{
		float result = 0f;
		if (this.IsEmpty())
		{
			return result;
		}
		for (int i = 0; i < this.ElementCount(); i++)
		{
			result += this.GetLine(i).MeanWidth();
		}
		return result / (float)this.ElementCount();
	}

	internal override bool IsVisible()
	{
		return true;
	}

	/// <summary>
	/// Runs once before the type is first used and sets its two static fields.
	/// </summary>
	static ElementGroup()
	{
		ElementGroup.undefinedIndex = -1;
		ElementGroup.unlimitedDistance = float.PositiveInfinity;
	}
}
