/*
 * ElementGroup keeps layout nodes in ElementColumns, a list of columns each holding an ordered
 * list of elements, and exposes them as cells through its own cursor. AddElement, AddElementRange
 * and RemoveElement change the columns and call Traverse, which marks the cached metrics dirty.
 * The next read of Bounds, Anchor, Scale, Position, Height or Style then runs Recalculate. The
 * group is its own enumerator, so every foreach over it shares one cursor in columns. Selection
 * methods wrap their loops in PushPosition/PopPosition to keep that cursor. The Select* methods
 * build ElementSelection results by region overlap or by neighbouring columns and lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ElementGroup : LayoutNode, IElementList, IEnumerator, IEnumerable
{
	/// <summary>
	/// Starts dirty so the first read of any cached metric recomputes it.
	/// </summary>
	internal ElementGroup()
	{
		isDirty = true;
		columns = new ElementColumns();
	}

	/// <summary>
	/// Each element goes through AddElement, so each gets its Parent set and triggers its own
	/// Traverse.
	/// </summary>
	internal ElementGroup(ArrayList elements)
	{
		isDirty = true;
		columns = new ElementColumns();
		foreach (LayoutNode item in elements)
		{
			AddElement(item);
		}
	}

	/// <summary>
	/// Returns true in every case; Traverse afterwards resets the cached font style and sets
	/// isDirty.
	/// </summary>
	internal virtual bool AddElement(LayoutNode element)
	{
		columns.Add(element);
		element.Parent = this;
		Traverse();
		return true;
	}

	/// <summary>
	/// Elements are added to this group but not removed from the source group; AddElement reassigns
	/// their Parent to this group.
	/// </summary>
	internal void AddGroupElements(ElementGroup group)
	{
		foreach (ElementCell cell in group)
		{
			AddElement(cell.Element);
		}
	}

	/// <summary>
	/// Order is column by column, then row order within each column.
	/// </summary>
	internal ArrayList FlattenElements()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < columns.GetCount(); i++)
		{
			for (int j = 0; j < columns[i].Count; j++)
			{
				arrayList.Add(columns[i][j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Clearing fontStyle and setting isDirty here is what makes the lazy getters call Recalculate
	/// on their next read.
	/// </summary>
	internal override void Traverse()
	{
		fontStyle = FontStyle.Undefined;
		isDirty = true;
		base.Traverse();
	}

	/// <summary>
	/// Draws a short highlight line two units long from Position, then attaches every child;
	/// reading Position may first run Recalculate.
	/// </summary>
	internal override void Attach(LayoutDocument document)
	{
		PointF pointF = Position;
		float x = pointF.X + 2f;
		PointF pointF2 = Position;
		PointF location = new PointF(x, pointF2.Y);
		BrushedPath path = BrushedPath.CreateLine(Position, location);
		path.SetFill(new SolidFill2(ColorValue.Highlight));
		document.AddNode((ContentNode)path);
		foreach (ElementCell cell in this)
		{
			cell.Element.Attach(document);
		}
	}

	/// <summary>
	/// The cached selection is reused: it is cleared and re-sorted, then refilled with one cell per
	/// element in column-major order and sorted again. Two columns holding 3 and 1 elements give 4
	/// cells.
	/// </summary>
	internal ElementSelection SortSelection(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (selection == null)
		{
			selection = new ElementSelection(dimension, ascending);
		}
		else
		{
			selection.Clear();
			selection.Sort(dimension, ascending);
		}
		for (int i = 0; i < ColumnCount; i++)
		{
			for (int j = 0; j < columns[i].Count; j++)
			{
				selection.Add(new ElementCell(i, j, columns));
			}
		}
		selection.Sort(dimension, ascending);
		return selection;
	}

	/// <summary>
	/// Unlike AddElement, this sets each Parent and calls Traverse only once for the whole range.
	/// </summary>
	internal virtual void AddElementRange(ArrayList elements)
	{
		columns.AddRange(elements);
		foreach (LayoutNode item in elements)
		{
			item.Parent = this;
		}
		Traverse();
	}

	/// <summary>
	/// Stops at the first ContainerElement found.
	/// </summary>
	internal bool ContainsContainer()
	{
		bool result = false;
		foreach (ElementCell item in this)
		{
			if (item.Element is ContainerElement)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The removed element keeps its Parent reference.
	/// </summary>
	internal void RemoveElement(LayoutNode element)
	{
		columns.Remove(element);
		Traverse();
	}

	void IElementList.Rewind()
	{
		columns.Reset();
	}

	public override void ClearAll()
	{
		columns.Reset();
	}

	bool IElementList.MoveNextColumn()
	{
		return columns.MoveNextColumn();
	}

	bool IElementList.MoveNextElement()
	{
		return columns.MoveNextElement();
	}

	/// <summary>
	/// Advances within the current column; when it is exhausted, moves to the next column and tries
	/// again, so empty columns are skipped. Returns false once no column is left.
	/// </summary>
	public override bool MoveNext2()
	{
		bool flag = columns.MoveNextElement();
		while (!flag && columns.MoveNextColumn())
		{
			flag = columns.MoveNextElement();
		}
		return flag;
	}

	internal IElementList ResetAndGet()
	{
		IElementList list = this;
		list.Rewind();
		return list;
	}

	/// <summary>
	/// Returns the group itself after Reset, so nested or concurrent enumerations of one group
	/// share a single cursor.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		IEnumerator enumerator = this;
		enumerator.Reset();
		return enumerator;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((LayoutNode)this).GetEnumerator();
	}

	internal bool NeedsSorting()
	{
		return columns.NeedsSorting();
	}

	/// <summary>
	/// Passes requireContainment true, so a cell must also satisfy Geometry2.Contains(bounds,
	/// region), not only intersect.
	/// </summary>
	internal ElementSelection SelectIntersecting(RectangleF region)
	{
		return SelectRegion(region, requireContainment: true);
	}

	/// <summary>
	/// Non-strict bounding with threshold 2 picks cells whose overlap with region is wider and
	/// taller than 2. Each is moved into the new TextLayout and removed from here. Nested groups
	/// left empty are then pruned.
	/// </summary>
	internal TextLayout BuildGroup(RectangleF region)
	{
		ElementSelection found = SelectBounded(region, 2f, strict: false);
		TextLayout layout = new TextLayout();
		foreach (ElementCell cell in found)
		{
			((ElementGroup)layout).AddElement(cell.Element);
			cell.Remove();
		}
		PruneEmptyGroups();
		return layout;
	}

	/// <summary>
	/// Returns null, not an empty selection, when region is empty.
	/// </summary>
	internal ElementSelection SelectRegion(RectangleF region, bool requireContainment)
	{
		if (region.IsEmpty)
		{
			return null;
		}
		ElementSelection result = new ElementSelection();
		// The foreach below resets the shared cursor, so the caller's position is saved and
		// restored around it.
		columns.PushPosition();
		foreach (ElementCell cell in this)
		{
			RectangleF rectangleF = RectangleF.Intersect(cell.Element.Bounds, region);
			if (!rectangleF.IsEmpty && (!requireContainment || Geometry2.Contains(cell.Element.Bounds, region)))
			{
				result.Add(cell);
			}
		}
		columns.PopPosition();
		return result;
	}

	internal ElementSelection SelectNearby(RectangleF region, float threshold)
	{
		return SelectBounded(region, threshold, strict: true);
	}

	internal ElementSelection SelectContained(RectangleF region, float threshold)
	{
		ElementSelection result = new ElementSelection();
		foreach (ElementCell cell in SelectNearby(region, threshold))
		{
			if (cell.Element is ElementGroup)
			{
				result.AddRange(((ElementGroup)cell.Element).SelectContained(region, threshold));
				continue;
			}
			result.Add(cell);
		}
		return result;
	}

	/// <summary>
	/// Returns null for an empty region. A cell qualifies when its bounds intersect region and then
	/// passes IsSignificantOverlap when strict, or ExceedsSize otherwise.
	/// </summary>
	internal ElementSelection SelectBounded(RectangleF region, float threshold, bool strict)
	{
		if (region.IsEmpty)
		{
			return null;
		}
		ElementSelection result = new ElementSelection();
		columns.PushPosition();
		foreach (ElementCell cell in this)
		{
			RectangleF rectangleF = RectangleF.Intersect(cell.Element.Bounds, region);
			if (!rectangleF.IsEmpty && (strict ? IsSignificantOverlap(cell, threshold, rectangleF, region) : ExceedsSize(threshold, rectangleF)))
			{
				result.Add(cell);
			}
		}
		columns.PopPosition();
		return result;
	}

	/// <summary>
	/// Three tests, in order. First, the intersection area divided by region area: intersection 5x4
	/// in a 10x10 region gives 0.2, which passes a threshold of 0.1. Second, OverlapRatio of bounds
	/// to region when Coverage of bounds by region is 1. Third, the same with region and bounds
	/// swapped.
	/// </summary>
	private static bool IsSignificantOverlap(ElementCell cell, float threshold, RectangleF intersection, RectangleF region)
	{
		if (Geometry2.Area(intersection) / Geometry2.Area(region) > threshold)
		{
			return true;
		}
		if (Geometry2.Coverage(cell.Element.Bounds, region) == 1f && Geometry2.OverlapRatio(cell.Element.Bounds, region) > threshold)
		{
			return true;
		}
		if (Geometry2.Coverage(region, cell.Element.Bounds) != 1f)
		{
			return false;
		}
		return Geometry2.OverlapRatio(region, cell.Element.Bounds) > threshold;
	}

	/// <summary>
	/// Both sides must exceed the threshold: a 3x1 intersection fails a threshold of 2.
	/// </summary>
	private static bool ExceedsSize(float threshold, RectangleF rectangle)
	{
		if (rectangle.Width > threshold)
		{
			return rectangle.Height > threshold;
		}
		return false;
	}

	/// <summary>
	/// Walks columns backward, keeps only the first column with matching rows, and skips misaligned
	/// columns instead of stopping.
	/// </summary>
	internal ElementSelection SelectAroundCell(ElementCell cell, float toleranceY, float toleranceX)
	{
		bool forward = false;
		bool firstOnly = true;
		return SelectAdjacent(cell.ColumnIndex, cell.RowIndex, toleranceY, toleranceX, forward, firstOnly);
	}

	/// <summary>
	/// As SelectAroundCell, but the backward walk ends at the first misaligned column.
	/// </summary>
	internal ElementSelection SelectAroundCellExpanded(ElementCell cell, float toleranceY, float toleranceX)
	{
		bool forward = false;
		bool firstOnly = true;
		return SelectAdjacent(cell.ColumnIndex, cell.RowIndex, toleranceY, toleranceX, forward, firstOnly, stopAtMisaligned: true);
	}

	/// <summary>
	/// With forward true, SelectAdjacent already stops at a misaligned column, so stopAtMisaligned
	/// changes nothing and this yields the same cells as SelectBelowCell.
	/// </summary>
	internal ElementSelection SelectAboveCell(ElementCell cell, float toleranceY, float toleranceX)
	{
		bool forward = true;
		bool firstOnly = true;
		return SelectAdjacent(cell.ColumnIndex, cell.RowIndex, toleranceY, toleranceX, forward, firstOnly, stopAtMisaligned: true);
	}

	internal ElementSelection SelectBelowCell(ElementCell cell, float toleranceY, float toleranceX)
	{
		bool forward = true;
		bool firstOnly = true;
		return SelectAdjacent(cell.ColumnIndex, cell.RowIndex, toleranceY, toleranceX, forward, firstOnly);
	}

	/// <summary>
	/// Collects matching rows from every aligned column after this one, then appends nearby rows
	/// from the cell's own column, excluding the cell itself.
	/// </summary>
	internal ElementSelection SelectColumnsAround(ElementCell cell, float toleranceY, float toleranceX)
	{
		bool forward = true;
		bool firstOnly = false;
		ElementSelection result = SelectAdjacent(cell.ColumnIndex, cell.RowIndex, toleranceY, toleranceX, forward, firstOnly);
		ArrayList arrayList = FindNearbyRows(cell.Element, this[cell.ColumnIndex], toleranceX, toleranceY);
		foreach (int row in arrayList)
		{
			if (row == cell.RowIndex)
			{
				continue;
			}
			result.Append(new ElementCell(cell.ColumnIndex, row, columns));
		}
		return result;
	}

	/// <summary>
	/// Same as SelectColumnsAround but the column walk runs backward.
	/// </summary>
	internal ElementSelection SelectColumnsBefore(ElementCell cell, float toleranceY, float toleranceX)
	{
		bool forward = false;
		bool firstOnly = false;
		ElementSelection result = SelectAdjacent(cell.ColumnIndex, cell.RowIndex, toleranceY, toleranceX, forward, firstOnly);
		ArrayList arrayList = FindNearbyRows(cell.Element, this[cell.ColumnIndex], toleranceX, toleranceY);
		foreach (int row in arrayList)
		{
			if (row == cell.RowIndex)
			{
				continue;
			}
			result.Append(new ElementCell(cell.ColumnIndex, row, columns));
		}
		return result;
	}

	/// <summary>
	/// Scans every column for non-image elements on the same line as the cell and not to its right.
	/// </summary>
	internal ElementSelection SelectLeftOfCell(ElementCell cell, float toleranceY, float toleranceX)
	{
		bool leftward = true;
		bool firstOnly = false;
		ElementSelection result = SelectOnSameLine(cell.ColumnIndex, cell.RowIndex, toleranceY, toleranceX, leftward, firstOnly);
		return result;
	}

	internal ElementSelection SelectRightOfCell(ElementCell cell, float toleranceY, float toleranceX)
	{
		bool leftward = false;
		bool firstOnly = false;
		ElementSelection result = SelectOnSameLine(cell.ColumnIndex, cell.RowIndex, toleranceY, toleranceX, leftward, firstOnly);
		return result;
	}

	/// <summary>
	/// Recurses first, so a group that becomes empty after its own pruning is removed too. Only
	/// base.Traverse runs afterwards, so isDirty and fontStyle are not reset here. Returns what
	/// Compact reports.
	/// </summary>
	internal virtual bool PruneEmptyGroups()
	{
		foreach (ElementCell cell in this)
		{
			if (!(cell.Element is ElementGroup group))
			{
				continue;
			}
			group.PruneEmptyGroups();
			if (group.TotalElementCount == 0)
			{
				cell.Remove();
			}
		}
		base.Traverse();
		return columns.Compact();
	}

	internal ElementCell CreateCell(int column, int row)
	{
		return new ElementCell(column, row, columns);
	}

	internal void TrimColumns()
	{
		columns.TrimColumns();
	}

	/// <summary>
	/// True when no column holds an element, including when there are no columns at all.
	/// </summary>
	internal bool HasEmptyRows()
	{
		bool result = true;
		for (int i = 0; i < columns.GetCount(); i++)
		{
			if (this[i].ElementCount != 0)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Unlike AddElement, this neither sets Parent nor calls Traverse.
	/// </summary>
	internal void InsertElement(LayoutNode element)
	{
		columns.Insert(element);
	}

	/// <summary>
	/// Called from Recalculate; the cast assumes any Parent is an ElementGroup.
	/// </summary>
	private void SortAndReattach()
	{
		columns.Sort();
		if (Parent != null)
		{
			((ElementGroup)Parent).InsertElement(this);
		}
	}

	/// <summary>
	/// Returns Undefined for no cells, the shared style when all match, or Mixed at the first
	/// difference.
	/// </summary>
	internal static FontStyle GetCommonFontStyle(IEnumerable cells)
	{
		FontStyle result = FontStyle.Undefined;
		bool first = true;
		foreach (ElementCell cell in cells)
		{
			if (first)
			{
				result = cell.Element.Style;
				first = false;
			}
			else if (result != cell.Element.Style)
			{
				result = FontStyle.Mixed;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Mean of the elements' Anchor points: (0,0) and (4,2) give (2,1). With no cells this divides
	/// 0 by 0 and yields NaN components.
	/// </summary>
	internal static PointF ComputeCentroid(IEnumerable cells)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		foreach (ElementCell cell in cells)
		{
			LayoutNode node = cell.Element;
			num += node.Anchor.X;
			num2 += node.Anchor.Y;
			num3 += 1f;
		}
		return new PointF(num / num3, num2 / num3);
	}

	/// <summary>
	/// Mean of Scale values; the float divided by a zero int count gives NaN when there are no
	/// cells.
	/// </summary>
	internal static float ComputeAverageHeight(IEnumerable cells)
	{
		float num = 0f;
		int num2 = 0;
		foreach (ElementCell cell in cells)
		{
			LayoutNode node = cell.Element;
			num += node.Scale;
			num2++;
		}
		return num / num2;
	}

	/// <summary>
	/// Block elements add their bounds area; other elements add area weighted by Height. One 2x3
	/// block in a 6x4 box gives 6/24 = 0.25. Returns 0 when the box area is zero.
	/// </summary>
	internal static float ComputeCoverage(IEnumerable cells, float width, float height)
	{
		float num = 0f;
		foreach (ElementCell cell in cells)
		{
			LayoutNode node = cell.Element;
			if (!(node is BlockElement))
			{
				num += node.Height * node.Bounds.Width * node.Bounds.Height;
				continue;
			}
			num += node.Bounds.Width * node.Bounds.Height;
		}
		if (width * height != 0f)
		{
			return num / (width * height);
		}
		return 0f;
	}

	/// <summary>
	/// Image elements are passed over without ending the scan or matching. Rightward, a candidate
	/// must also start at or right of the origin's left edge. firstOnly returns at the first match.
	/// </summary>
	private ElementSelection SelectOnSameLine(int column, int row, float toleranceY, float toleranceX, bool leftward, bool firstOnly)
	{
		ElementSelection result = new ElementSelection();
		LayoutNode origin = this[column][row];
		for (int i = 0; i < ColumnCount; i++)
		{
			bool more = columns[i].Count != 0;
			int j = 0;
			while (more)
			{
				if (column == i && row == j)
				{
					more = j + 1 < columns[i].Count;
					j++;
					continue;
				}
				LayoutNode candidate = this[i][j];
				if (!(candidate is ImageElement))
				{
					// Leftward, the first candidate whose right edge passes the origin's right
					// edge ends the scan of that column.
					more = !leftward || candidate.Bounds.Right <= origin.Bounds.Right;
					if (more && Geometry2.IsSameLine(origin, candidate) && (leftward || candidate.Bounds.Left >= origin.Bounds.Left))
					{
						result.Add(new ElementCell(i, j, columns));
						if (firstOnly)
						{
							return result;
						}
					}
				}
				more = more && j + 1 < columns[i].Count;
				j++;
			}
		}
		return result;
	}

	private ElementSelection SelectAdjacent(int column, int row, float toleranceY, float toleranceX, bool forward, bool firstOnly)
	{
		return SelectAdjacent(column, row, toleranceY, toleranceX, forward, firstOnly, stopAtMisaligned: false);
	}

	/// <summary>
	/// Steps one column at a time from the origin and skips columns with no elements or empty
	/// bounds. A misaligned column ends the walk when moving forward or when stopAtMisaligned is
	/// set, and is skipped otherwise. From column 2 backward with firstOnly, column 1 is tried, and
	/// column 0 only if column 1 gave no rows.
	/// </summary>
	private ElementSelection SelectAdjacent(int column, int row, float toleranceY, float toleranceX, bool forward, bool firstOnly, bool stopAtMisaligned)
	{
		ElementSelection result = new ElementSelection();
		LayoutNode element = this[column][row];
		int num = column;
		ElementColumn origin = this[column];
		while (true)
		{
			if (forward)
			{
				num++;
				if (num >= ColumnCount)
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
			ElementColumn candidate = this[num];
			if (candidate.ElementCount == 0 || candidate.Bounds.IsEmpty)
			{
				continue;
			}
			if (!Geometry2.AreAligned(origin, candidate))
			{
				if (forward || stopAtMisaligned)
				{
					break;
				}
				continue;
			}
			ArrayList arrayList = FindNearbyRows(element, candidate, toleranceX, toleranceY);
			if (arrayList.Count == 0)
			{
				continue;
			}
			foreach (int item in arrayList)
			{
				result.Add(new ElementCell(num, item, columns));
			}
			if (firstOnly)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns row indices of non-image elements that are vertically closer than toleranceY and
	/// either overlap the element or are horizontally closer than toleranceX.
	/// </summary>
	private ArrayList FindNearbyRows(LayoutNode element, ElementColumn column, float toleranceX, float toleranceY)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < column.ElementCount; i++)
		{
			LayoutNode candidate = column[i];
			if (candidate is ImageElement)
			{
				continue;
			}
			if (!(Geometry2.DistanceY(element, candidate) < toleranceY))
			{
				continue;
			}
			if (Geometry2.Overlaps(element, candidate) || Geometry2.DistanceX(element, candidate) < toleranceX)
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// isDirty is cleared first because UpdateTotalArea reads Bounds; leaving it set would re-enter
	/// Recalculate. An empty group zeroes every cached value. The Update steps enumerate this
	/// group, so the cursor is saved around them.
	/// </summary>
	private void Recalculate()
	{
		isDirty = false;
		if (HasEmptyRows())
		{
			centroid = default(PointF);
			meanHeight = 0f;
			anchor = default(PointF);
			totalArea = 0f;
			fontStyle = FontStyle.Undefined;
			return;
		}
		columns.PushPosition();
		SortAndReattach();
		UpdateCentroid();
		UpdateMeanHeight();
		UpdateAnchor();
		UpdateTotalArea();
		UpdateFontStyle();
		columns.PopPosition();
	}

	private void UpdateCentroid()
	{
		centroid = ComputeCentroid(this);
	}

	private void UpdateMeanHeight()
	{
		meanHeight = ComputeAverageHeight(this);
	}

	/// <summary>
	/// Throws when the first column is empty, even if later columns hold elements.
	/// </summary>
	private void UpdateAnchor()
	{
		if (columns.GetCount() == 0)
		{
			throw new InvalidOperationException("indata");
		}
		if (columns[0].Count == 0)
		{
			throw new InvalidOperationException("indata");
		}
		anchor = ((LayoutNode)columns[0][0]).Position;
	}

	private void UpdateTotalArea()
	{
		totalArea = ComputeCoverage(this, Bounds.Width, Bounds.Height);
	}

	private void UpdateFontStyle()
	{
		fontStyle = GetCommonFontStyle(this);
	}

	internal int ColumnCount => columns.GetCount();

	/// <summary>
	/// The getter wraps the column in a new ElementColumn; the setter replaces the stored list with
	/// value.ToArrayList().
	/// </summary>
	internal ElementColumn this[int index]
	{
		get => new ElementColumn(columns[index]);
		set => columns[index] = value.ToArrayList();
	}

	/// <summary>
	/// Assignments are ignored; bounds always come from columns after any pending recalculation.
	/// </summary>
	internal override RectangleF Bounds
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return columns.GetBounds();
		}
		set
		{
		}
	}

	/// <summary>
	/// Concatenates child labels column by column, ending each column with CRLF.
	/// </summary>
	internal override string Label
	{
		get
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < columns.GetCount(); i++)
			{
				foreach (LayoutNode node in columns[i])
				{
					stringBuilder.Append(node.Label);
				}
				stringBuilder.Append("\r\n");
			}
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Reads the first element of the first column directly, so that slot must exist.
	/// </summary>
	internal override RectangleF ContentBounds
	{
		get
		{
			ArrayList arrayList = columns[0];
			return (arrayList[0] as LayoutNode).ContentBounds;
		}
	}

	/// <summary>
	/// Returns the centroid of child anchors, unlike Position, which returns the first element's
	/// position.
	/// </summary>
	internal override PointF Anchor
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return centroid;
		}
	}

	internal override float Scale
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return meanHeight;
		}
	}

	/// <summary>
	/// The setter does not clear isDirty, so a dirty group's next read recalculates and overwrites
	/// the assigned value.
	/// </summary>
	internal override PointF Position
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}

	/// <summary>
	/// Returns the coverage ratio computed by ComputeCoverage, not a geometric height.
	/// </summary>
	internal override float Height
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return totalArea;
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (isDirty)
			{
				Recalculate();
			}
			return fontStyle;
		}
	}

	internal double Ratio => columns.GetRatio();

	ElementCell IElementList.CurrentCell => columns.GetCurrent();

	public override object Value => columns.GetCurrent();

	internal int TotalElementCount
	{
		get
		{
			int num = 0;
			for (int i = 0; i < columns.GetCount(); i++)
			{
				num += columns[i].Count;
			}
			return num;
		}
	}

	internal override bool IsEnabled => true;

	/// <summary>
	/// Compares absolute values but stores the signed value. Rotations 3 then -5 give: -inf &lt; 3
	/// → 3, then 3 &lt; 5 → -5. With no columns it returns 0.
	/// </summary>
	internal override float Rotation
	{
		get
		{
			float num = float.NegativeInfinity;
			for (int i = 0; i < ColumnCount; i++)
			{
				if (num < Math.Abs(this[i].Rotation))
				{
					num = this[i].Rotation;
				}
			}
			if (num == float.NegativeInfinity)
			{
				return 0f;
			}
			return num;
		}
	}

	/// <summary>
	/// Empty when no element exists; the shared caption when all match; "&amp;" at the first
	/// mismatch.
	/// </summary>
	internal override string Caption
	{
		get
		{
			string text = "";
			if (HasEmptyRows())
			{
				return text;
			}
			text = this[0][0].Caption;
			foreach (ElementCell cell in this)
			{
				if (text != cell.Element.Caption)
				{
					text = "&";
					break;
				}
			}
			return text;
		}
	}

	/// <summary>
	/// Averages column weights over all columns, counting empty columns in the divisor; returns 0
	/// when no element exists.
	/// </summary>
	internal override float Weight
	{
		get
		{
			float num = 0f;
			if (HasEmptyRows())
			{
				return 0f;
			}
			for (int i = 0; i < ColumnCount; i++)
			{
				num += this[i].Weight;
			}
			return num / (float)ColumnCount;
		}
	}

	internal override bool IsVisible => true;

	static ElementGroup()
	{
		unsetIndex = -1;
		unboundedLimit = float.PositiveInfinity;
	}
}
