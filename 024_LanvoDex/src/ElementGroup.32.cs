/*
 * ElementGroup keeps its child elements in rows inside an ElementList and enumerates itself as
 * ElementPositions through that list's shared cursor. Cached totals (center, average size, origin,
 * coverage, common font style) are rebuilt by Recalculate only when layoutDirty is set, and each
 * mutating method sets it through OnInvalidated. The spatial queries bracket their enumeration
 * with SaveState and RestoreState on the children list. The Build methods pick neighbours of one
 * position by calling CollectVertical or CollectInRows with different direction and stop flags,
 * and FindMatchingIndices tests each candidate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class ElementGroup : ElementSequenceBase, IElementIterator, System.Collections.IEnumerator, System.Collections.IEnumerable
{
	/// <summary>
	/// Starts dirty, so the first read of any cached value runs Recalculate.
	/// </summary>
	internal ElementGroup()
		:base()
	{
		layoutDirty = true;
		children = new ElementList();
	}

	internal ElementGroup(System.Collections.ArrayList elements)
		:this()
	{
		// Each element goes through AddElement, so every one gets its parent set and the group is
		// invalidated once per element.
		foreach (ElementSequenceBase element in elements)
		{
			AddElement(element);
		}
	}

	/// <summary>
	/// Appends the element to the children, points its parent at this group and invalidates the
	/// cache; always returns true here.
	/// </summary>
	internal virtual bool AddElement(ElementSequenceBase element)
	{
		children.Add(element);
		element.SetParent(this);
		OnInvalidated();
		return true;
	}

	internal void AbsorbGroup(ElementGroup group)
	{
		// Walks the other group with its own cursor and re-parents each element to this group;
		// nothing here removes them from the other group's children.
		foreach (ElementPosition position in group)
		{
			AddElement(position.Element());
		}
	}

	/// <summary>
	/// Flattens the rows into one list, row by row and then left to right within each row.
	/// </summary>
	internal System.Collections.ArrayList CopyChildSets()
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		for (int j = 0; j < children.RowCount(); j++)
		{
			for (int k = 0; k < children.GetRow(j).Count; k++)
			{
				result.Add(children.GetRow(j)[k]);
			}
		}
		return result;
	}

	/// <summary>
	/// Clears the cached font style and marks the layout dirty before the base notification runs.
	/// </summary>
	internal override void OnInvalidated()
	{
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		layoutDirty = true;
		base.OnInvalidated();
	}

	/// <summary>
	/// 将这个分组内所有的元素添加到一个指定的ElementVisitor.
	/// </summary>
	internal override void Render(ElementVisitor visitor)
	{
		// Origin() can trigger Recalculate; the marker line runs 2 units to the right of the
		// origin at the same height.
		System.Drawing.PointF pt1 = Origin();
		System.Drawing.PointF pt2 = Origin();
		System.Drawing.PointF pt3 = new System.Drawing.PointF(pt1.X + 2, pt2.Y);
		LayoutKey line = LayoutKey.CreateLine(Origin(), pt3);
		line.SetStyle(new TextStyle(Point2D.Default));
		visitor.Add(line);

		foreach (ElementPosition element in this)
		{
			element.Element().Render(visitor);
		}
	}

	/// <summary>
	/// The same lineBuffer instance is returned on every call, so a later call clears and refills a
	/// buffer that an earlier caller may still hold.
	/// </summary>
	internal ElementBuffer BuildLines(PageElementSortDimensionEnum dimension, bool ascending)
	{
		if (lineBuffer == null)
		{
			lineBuffer = new ElementBuffer(dimension, ascending);
		}
		else
		{
			lineBuffer.Clear();
			lineBuffer.Sort(dimension, ascending);
		}
		// GetChildCount is the row count; one position is added for each element in every row.
		for (int row = 0; row < GetChildCount(); row++)
		{
			for (int column = 0; column < children.GetRow(row).Count; column++)
			{
				lineBuffer.Add(new ElementPosition(row, column, children));
			}
		}
		// Sorting after all positions are added orders the full set by the requested dimension and
		// direction.
		lineBuffer.Sort(dimension, ascending);
		return lineBuffer;
	}

	/// <summary>
	/// Appends to the existing children rather than replacing them, then sets each parent and
	/// invalidates once for the whole batch.
	/// </summary>
	internal virtual void SetElements(System.Collections.ArrayList elements)
	{
		children.AddRange(elements);
		foreach (ElementSequenceBase element in elements)
		{
			element.SetParent(this);
		}

		OnInvalidated();
	}

	internal bool ContainsSpecialElement()
	{
		bool result = false;
		// Looks only at direct children and stops at the first SpacerElement.
		foreach (ElementPosition element in this)
		{
			if (element.Element() is SpacerElement)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void RemoveElement(ElementSequenceBase element)
	{
		children.Remove(element);
		OnInvalidated();
	}

	/// <summary>
	/// The explicit IElementIterator members all delegate to the children list's cursor.
	/// </summary>
	void IElementIterator.Reset()
	{
		children.Reset();
	}

	public override void ClearChildren()
	{
		children.Reset();
	}

	bool IElementIterator.MoveNext()
	{
		return this.children.MoveNext();
	}

	bool IElementIterator.HasCurrent()
	{
		return this.children.HasCurrent();
	}

	public override bool ValidateChildren()
	{
		// Advances the cursor until it rests on an element or runs out, and returns whether it
		// ended on an element.
		bool result = this.children.HasCurrent();
		while (!result && this.children.MoveNext())
		{
			result = this.children.HasCurrent();
		}
		return result;
	}

	internal IElementIterator ClearedSelf()
	{
		// Returns this group with its cursor rewound, so callers iterate the shared cursor.
		IElementIterator result = this;
		result.Reset();
		return result;
	}

	public override System.Collections.IEnumerator GetEnumerator()
	{
		// Enumerating yields this object after a reset, so two enumerations of the same group
		// share one cursor and cannot run nested.
		System.Collections.IEnumerator result = this;
		result.Reset();
		return result;
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return ((ElementSequenceBase)this).GetEnumerator();
	}

	internal bool IsEmptyGroup()
	{
		return children.IsEmpty();
	}

	internal ElementBuffer GetLinesIn(System.Drawing.RectangleF area)
	{
		// Passes containedOnly as true, so the extra containment test applies.
		return this.GetIntersectingElements(area, true);
	}

	internal GroupList CreateRunsIn(System.Drawing.RectangleF area)
	{
		// Keeps elements whose overlap with the area is wider and taller than 2 units; a null
		// result for an empty area becomes an empty buffer.
		ElementBuffer subset = this.FindElements(area, 2f, false) ?? new ElementBuffer();
		GroupList result = new GroupList();
		foreach (ElementPosition element in subset)
		{
			result.AddElement(element.Element());
			// Each picked element is removed from this group after moving into the new list; the
			// loop walks the separate subset, not this group.
			element.Remove();
		}
		// ApplyLayout drops nested groups left empty by the removals and compacts the rows.
		this.ApplyLayout();
		return result;
	}

	/// <summary>
	/// 按指定的矩形filter, 根据参数, 判断是过滤出完全包含矩形的, 还是和矩形相交的元素.
	/// </summary>
	internal ElementBuffer GetIntersectingElements(System.Drawing.RectangleF area, bool containedOnly)
	{
		// An empty area returns null rather than an empty buffer, so callers must handle null.
		if (area.IsEmpty)
		{
			return null;
		}
		ElementBuffer result = new ElementBuffer();
		// The foreach below resets the shared cursor, so its state is saved here and restored
		// after the loop.
		children.SaveState();
		foreach (ElementPosition point in this)
		{
			System.Drawing.RectangleF intersect = System.Drawing.RectangleF.Intersect(point.Element().Bounds(), area);
			if (intersect.IsEmpty)
			{
				continue;
			}
			// When containedOnly is set, a simple overlap is not enough and
			// GeometryHelper.Contains must also hold.
			if (containedOnly && !GeometryHelper.Contains(point.Element().Bounds(), area))
			{
				continue;
			}
			result.Add(point);
		}
		children.RestoreState();
		return result;
	}

	internal ElementBuffer FindElementsInArea(System.Drawing.RectangleF area, float size)
	{
		return this.FindElements(area, size, true);
	}

	/// <summary>
	/// Recurses into nested groups so only non-group elements are returned; positions found inside
	/// a nested group refer to that group's children.
	/// </summary>
	internal ElementBuffer FindContainedElements(System.Drawing.RectangleF area, float size)
	{
		ElementBuffer result = new ElementBuffer();
		ElementBuffer subSet = this.FindElementsInArea(area, size) ?? new ElementBuffer();
		foreach (ElementPosition point in subSet)
		{
			if (point.Element() is ElementGroup)
			{
				result.AddRange(((ElementGroup)point.Element()).FindContainedElements(area, size));
			}
			else
			{
				result.Add(point);
			}
		}
		return result;
	}

	/// <summary>
	/// matchArea chooses the test: MatchesArea compares areas and distances, while ExceedsSize
	/// requires the overlap to be larger than size in both directions.
	/// </summary>
	internal ElementBuffer FindElements(System.Drawing.RectangleF area, float size, bool matchArea)
	{
		if (area.IsEmpty)
		{
			return null;
		}
		ElementBuffer result = new ElementBuffer();
		children.SaveState();
		foreach (ElementPosition point in this)
		{
			System.Drawing.RectangleF intersect = System.Drawing.RectangleF.Intersect(point.Element().Bounds(), area);
			if (intersect.IsEmpty)
			{
				continue;
			}
			if (matchArea)
			{
				if (!MatchesArea(point, size, intersect, area))
				{
					continue;
				}
			}
			else
			{
				if (!ExceedsSize(size, intersect))
				{
					continue;
				}
			}
			result.Add(point);
		}
		children.RestoreState();
		return result;
	}

	/// <summary>
	/// Three routes give true: the intersection covers more than limit of the target's area, the
	/// element-to-target overlap ratio is exactly 1 with distance above limit, or the
	/// target-to-element ratio is exactly 1 with distance above limit. For example, an intersection
	/// of 50 against a target of 100 gives 0.5, which passes when limit is 0.4.
	/// </summary>
	private static bool MatchesArea(ElementPosition position, float limit, RectangleF intersect, RectangleF target)
	{
		bool result = false;

		if ((GeometryHelper.Area(intersect) / GeometryHelper.Area(target)) > limit)
		{
			result = true;
		}
		else if (GeometryHelper.OverlapRatio(position.Element().Bounds(), target) == 1f
			&& GeometryHelper.Distance(position.Element().Bounds(), target) > limit)
		{
			result = true;
		}
		else if (GeometryHelper.OverlapRatio(target, position.Element().Bounds()) == 1f)
		{
			result = GeometryHelper.Distance(target, position.Element().Bounds()) > limit;
		}
		return result;
	}

	/// <summary>
	/// Both sides must be strictly larger; with size 2, a 3 by 2 overlap fails because its height
	/// is not above 2.
	/// </summary>
	private static bool ExceedsSize(float size, RectangleF area)
	{
		if (area.Width > size)
		{
			return area.Height > size;
		}
		return false;
	}

	/// <summary>
	/// Searches upward and stops after the first row with matches; misaligned rows are skipped.
	/// </summary>
	internal ElementBuffer BuildFromStart(ElementPosition position, float maxWidth, float maxHeight)
	{
		bool down = false;
		bool stopAfterMatch = true;
		ElementBuffer result = this.CollectVertical(position.Row(), position.Column(), maxWidth, maxHeight, down, stopAfterMatch);
		return result;
	}

	/// <summary>
	/// Same upward search, but strict mode makes the first misaligned row end the search.
	/// </summary>
	internal ElementBuffer BuildFromStartEnd(ElementPosition position, float maxWidth, float maxHeight)
	{
		bool down = false;
		bool stopAfterMatch = true;
		ElementBuffer result = this.CollectVertical(position.Row(), position.Column(), maxWidth, maxHeight, down, stopAfterMatch, true);
		return result;
	}

	/// <summary>
	/// Searches downward and stops after the first matching row.
	/// </summary>
	internal ElementBuffer BuildCentered(ElementPosition position, float maxWidth, float maxHeight)
	{
		bool down = true;
		bool stopAfterMatch = true;
		ElementBuffer result = this.CollectVertical(position.Row(), position.Column(), maxWidth, maxHeight, down, stopAfterMatch, true);
		return result;
	}

	/// <summary>
	/// Searches downward and stops after the first matching row, without strict mode.
	/// </summary>
	internal ElementBuffer BuildFloating(ElementPosition position, float maxWidth, float maxHeight)
	{
		bool down = true;
		bool stopAfterMatch = true;
		ElementBuffer result = this.CollectVertical(position.Row(), position.Column(), maxWidth, maxHeight, down, stopAfterMatch);
		return result;
	}

	/// <summary>
	/// Collects every matching row below until a misaligned row ends the walk, then adds matches
	/// from the start row itself.
	/// </summary>
	internal ElementBuffer BuildFlowBoth(ElementPosition position, float maxWidth, float maxHeight)
	{
		bool down = true;
		bool stopAfterMatch = false;
		ElementBuffer result = this.CollectVertical(position.Row(), position.Column(), maxWidth, maxHeight, down, stopAfterMatch);
		// maxHeight is passed as the gap limit and maxWidth as the offset limit.
		System.Collections.ArrayList sameRow = this.FindMatchingIndices(position.Element(), this.GetChildAt(position.Row()), maxHeight, maxWidth);
		foreach (int index in sameRow)
		{
			// The start element is excluded so it is never returned as its own neighbour.
			if (index != position.Column())
			{
				result.Insert(new ElementPosition(position.Row(), index, children));
			}
		}
		return result;
	}

	/// <summary>
	/// Walks up to row 0, skipping misaligned rows, then adds matches from the start row except the
	/// start element.
	/// </summary>
	internal ElementBuffer BuildFlow(ElementPosition position, float maxWidth, float maxHeight)
	{
		bool down = false;
		bool stopAfterMatch = false;
		ElementBuffer result = this.CollectVertical(position.Row(), position.Column(), maxWidth, maxHeight, down, stopAfterMatch);
		System.Collections.ArrayList sameRow = this.FindMatchingIndices(position.Element(), this.GetChildAt(position.Row()), maxHeight, maxWidth);
		foreach (int index in sameRow)
		{
			if (index != position.Column())
			{
				result.Insert(new ElementPosition(position.Row(), index, children));
			}
		}
		return result;
	}

	/// <summary>
	/// Row scan where a candidate reaching past the start element's right edge ends the scan of
	/// that row.
	/// </summary>
	internal ElementBuffer BuildWrapped(ElementPosition position, float maxWidth, float maxHeight)
	{
		bool checkRight = true;
		bool stopAtFirst = false;
		ElementBuffer result = this.CollectInRows(position.Row(), position.Column(), maxWidth, maxHeight, checkRight, stopAtFirst);
		return result;
	}

	/// <summary>
	/// Row scan that checks all of each row and keeps only candidates starting at or right of the
	/// start element's left edge.
	/// </summary>
	internal ElementBuffer BuildSpaced(ElementPosition position, float maxWidth, float maxHeight)
	{
		bool checkRight = false;
		bool stopAtFirst = false;
		ElementBuffer result = this.CollectInRows(position.Row(), position.Column(), maxWidth, maxHeight, checkRight, stopAtFirst);
		return result;
	}

	/// <summary>
	/// Works bottom-up: nested groups are laid out first, and any left with no elements is removed
	/// from this group.
	/// </summary>
	internal virtual bool ApplyLayout()
	{
		foreach (ElementPosition sourcePoint in this)
		{
			if (sourcePoint.Element() is ElementGroup)
			{
				ElementGroup group = (ElementGroup)sourcePoint.Element();
				group.ApplyLayout();
				if (group.TotalChildCount() == 0)
				{
					sourcePoint.Remove();
				}
			}
		}

		// Calls the base OnInvalidated, not this class's override, so layoutDirty and the cached
		// font style are left as they are.
		base.OnInvalidated();
		return children.Compact();
	}

	internal ElementPosition CreateSegment(int row, int column)
	{
		return new ElementPosition(row, column, children);
	}

	internal void ResetChildren()
	{
		children.ResetRows();
	}

	/// <summary>
	/// True only when every row is empty; any element in any row sets it to false.
	/// </summary>
	internal bool IsBlank()
	{
		bool result = true;
		for (int i = 0; i < children.RowCount(); i++)
		{
			for (int j = 0; j < this.GetChildAt(i).Count(); j++)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal void RemoveChild(ElementSequenceBase element)
	{
		children.Detach(element);
	}

	private void DetachFromParent()
	{
		// The parent is cast to ElementGroup, so a parent of any other type throws an
		// InvalidCastException.
		children.Normalize();
		if (Parent() != null)
		{
			((ElementGroup)Parent()).RemoveChild(this);
		}
	}

	/// <summary>
	/// Takes the first element's style and returns Mixed at the first difference, so styles A, A, B
	/// give Mixed; an empty sequence gives Undefined.
	/// </summary>
	internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetCommonFontStyle(System.Collections.IEnumerable elements)
	{
		LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle result = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		bool flag = true;
		foreach (ElementPosition point in elements)
		{
			if (flag)
			{
				result = point.Element().CommonFontStyle();
				flag = false;
			}
			if (result != point.Element().CommonFontStyle())
			{
				result = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Mean of the element centers; centers (0,0) and (4,2) give (2,1).
	/// </summary>
	internal static System.Drawing.PointF GetCentroid(System.Collections.IEnumerable elements)
	{
		float x = 0f;
		float y = 0f;
		float num3 = 0f;
		foreach (ElementPosition point in elements)
		{
			ElementSequenceBase element = point.Element();
			x += element.Center().X;
			y += element.Center().Y;
			num3++;
		}
		return new System.Drawing.PointF(x / num3, y / num3);
	}

	/// <summary>
	/// Mean of each element's AverageSize over the enumerated positions.
	/// </summary>
	internal static float GetAverageSize(System.Collections.IEnumerable elements)
	{
		float result = 0f;
		int i = 0;
		foreach (ElementPosition point in elements)
		{
			ElementSequenceBase element = point.Element();
			result += element.AverageSize();
			i++;
		}
		return (result / ((float)i));
	}

	/// <summary>
	/// Images count their full bounds area, other elements their area times Coverage. A 10 by 10
	/// element with coverage 0.5 (50) plus a 5 by 4 image (20) over a 20 by 10 limit gives 70 / 200
	/// = 0.35; a zero limit area returns 0.
	/// </summary>
	internal static float GetCoverageRatio(System.Collections.IEnumerable elements, float maxWidth, float maxHeight)
	{
		float num = 0f;
		foreach (ElementPosition point in elements)
		{
			ElementSequenceBase element = point.Element();
			if (!(element is ImageElement))
			{
				num += element.Coverage() * element.Bounds().Width * element.Bounds().Height;
				continue;
			}
			num += element.Bounds().Width * element.Bounds().Height;
		}
		if ((maxWidth * maxHeight) == 0f)
		{
			return 0f;
		}
		return (num / (maxWidth * maxHeight));
	}

	private ElementBuffer CollectInRows(int row, int column, float maxWidth, float maxHeight, bool checkRight, bool stopAtFirst)
	{
		ElementBuffer result = new ElementBuffer();
		ElementSequenceBase element = this.GetChildAt(row).GetAt(column);
		for (int index = 0; index < GetChildCount(); index++)
		{
			// hasNext serves both as the loop condition for the row and as the filter result; an
			// empty row skips the inner loop entirely.
			bool hasNext = children.GetRow(index).Count != 0;
			for (int index2 = 0; hasNext; index2++)
			{
				if (index != row || index2 != column)
				{
					ElementSequenceBase candidate = this.GetChildAt(index).GetAt(index2);
					// Text elements are never candidates and leave hasNext unchanged.
					if (!(candidate is TextElement))
					{
						if (checkRight)
						{
							// In checkRight mode, a candidate past the start element's right edge
							// fails the filter, and the check below then ends the scan of this
							// row.
							hasNext = candidate.Bounds().Right <= element.Bounds().Right;
						}
						else
						{
							hasNext = true;
						}
						if (hasNext)
						{
							bool aligned = GeometryHelper.IsAligned(element, candidate);
							// In checkRight mode the left-edge test is skipped; otherwise the
							// candidate must start at or right of the start element.
							bool leftAligned = checkRight || candidate.Bounds().Left >= element.Bounds().Left;
							if (aligned && leftAligned)
							{
								result.Add(new ElementPosition(index, index2, children));
								if (stopAtFirst)
								{
									return result;
								}
							}
						}
					}
				}
				// Moves on only while the filter held and another column remains in this row.
				hasNext = hasNext && index2 + 1 < children.GetRow(index).Count;
			}
		}
		return result;
	}

	private ElementBuffer CollectVertical(int row, int col, float maxwidth, float maxheight, bool down, bool stopAfterMatch)
	{
		return this.CollectVertical(row, col, maxwidth, maxheight, down, stopAfterMatch, false);
	}

	/// <summary>
	/// Steps one row at a time from the start row, up or down, skipping empty rows. A misaligned
	/// row ends the walk when going down or in strict mode and is skipped otherwise, so strict adds
	/// nothing when going down. From row 3 going up without strict mode, rows 2, 1 and 0 are all
	/// tried.
	/// </summary>
	private ElementBuffer CollectVertical(int row, int col, float maxwidth, float maxheight, bool down, bool stopAfterMatch, bool strict)
	{
		ElementBuffer result = new ElementBuffer();
		ElementSequenceBase point = this.GetChildAt(row).GetAt(col);
		ElementIndexList reference = this.GetChildAt(row);
		int item = row;
		bool proceed = true;
		while (proceed)
		{
			if (down)
			{
				item++;
				if (item >= GetChildCount())
				{
					break;
				}
			}
			else
			{
				item--;
				if (item < 0)
				{
					break;
				}
			}
			ElementIndexList current = this.GetChildAt(item);
			if (current.Count() == 0 || current.Bounds().IsEmpty)
			{
				continue;
			}
			if (!GeometryHelper.RowsAligned(reference, current))
			{
				if (down || strict)
				{
					proceed = false;
				}
				continue;
			}
			System.Collections.ArrayList list = this.FindMatchingIndices(point, current, maxheight, maxwidth);
			if (list.Count == 0)
			{
				continue;
			}
			foreach (int i in list)
			{
				result.Add(new ElementPosition(item, i, children));
			}
			// With stopAfterMatch, the first row that yields any index ends the walk; rows without
			// matches do not.
			if (stopAfterMatch)
			{
				proceed = false;
			}
		}
		return result;
	}

	/// <summary>
	/// A candidate must be non-text, have an offset under offsetLimit, and then either overlap the
	/// element or have a gap under gapLimit.
	/// </summary>
	private System.Collections.ArrayList FindMatchingIndices(ElementSequenceBase element, ElementIndexList row, float gapLimit, float offsetLimit)
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		for (int i = 0; i < row.Count(); i++)
		{
			ElementSequenceBase point = row.GetAt(i);
			if (point is TextElement)
			{
				continue;
			}
			if (!(GeometryHelper.OffsetBetween(element, point) < offsetLimit))
			{
				continue;
			}
			if (GeometryHelper.Overlaps(element, point) || GeometryHelper.GapBetween(element, point) < gapLimit)
			{
				list.Add(i);
			}
		}
		return list;
	}

	private void Recalculate()
	{
		// The flag is cleared first because the update steps call Bounds(), which would otherwise
		// re-enter Recalculate without end.
		layoutDirty = false;
		if (IsBlank())
		{
			// A blank group gets zero or default values instead of running the updates, which need
			// at least one element.
			center = default(System.Drawing.PointF);
			averageSize = 0;
			origin = default(System.Drawing.PointF);
			coverage = 0;
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		else
		{
			// The update steps enumerate this group, so the cursor is saved before them and
			// restored after.
			children.SaveState();
			DetachFromParent();
			UpdateCenter();
			UpdateAverageSize();
			UpdateOrigin();
			this.UpdateCoverage();
			this.UpdateFontStyle();
			children.RestoreState();
		}
	}

	/// <summary>
	/// 获取平均质点.
	/// </summary>
	private void UpdateCenter()
	{
		center = GetCentroid(this);
	}

	/// <summary>
	/// 获取所有元素尺寸的平均值.
	/// </summary>
	private void UpdateAverageSize()
	{
		averageSize = GetAverageSize(this);
	}

	/// <summary>
	/// The origin is that of the first element in the first non-empty row; if every row is empty it
	/// throws.
	/// </summary>
	private void UpdateOrigin()
	{
		int stepwise = 10;

		int row = 0;
		while (row < children.RowCount() && children.GetRow(row).Count == 0)
		{
			row++;
		}
		if (row == children.RowCount())
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.GetString("쏎", stepwise));
		}
		origin = ((ElementSequenceBase)children.GetRow(row)[0]).Origin();
	}

	private void UpdateCoverage()
	{
		// Uses the group's own bounds as the reference area; layoutDirty is already false here, so
		// Bounds() does not recalculate again.
		coverage = GetCoverageRatio(this, Bounds().Width, Bounds().Height);
	}

	private void UpdateFontStyle()
	{
		fontStyle = GetCommonFontStyle(this);
	}

	internal int GetChildCount()
	{
		return children.RowCount();
	}

	internal ElementIndexList GetChildAt(int index)
	{
		// Wraps the row in a new ElementIndexList on every call.
		return new ElementIndexList(children.GetRow(index));
	}

	internal void SetChildAt(int index, ElementIndexList value)
	{
		children.SetRow(index, value.Items());
	}

	internal override System.Drawing.RectangleF Bounds()
	{
		// Runs Recalculate when dirty, but the bounds come from the children list and not from a
		// cached field.
		if (layoutDirty)
		{
			Recalculate();
		}
		return children.Bounds();
	}

	internal override string Text()
	{
		StringBuilder result = new StringBuilder();
		for (int index = 0; index < children.RowCount(); index++)
		{
			foreach (ElementSequenceBase element in children.GetRow(index))
			{
				result.Append(element.Text());
			}
			// Appends a fixed separator string after every row, including empty rows.
			result.Append(LanvoDex.Actions.PdfNamedAction.GetString("쏎", 9));
		}
		return result.ToString();
	}

	/// <summary>
	/// 获取第一个元素的矩形.
	/// </summary>
	internal override System.Drawing.RectangleF FirstBounds()
	{
		// Reads the first element of row 0, so row 0 must hold at least one element.
		return ((ElementSequenceBase)children.GetRow(0)[0]).FirstBounds();
	}

	internal override void SetFirstBounds(System.Drawing.RectangleF value)
	{
	}

	internal override System.Drawing.PointF Center()
	{
		if (layoutDirty)
		{
			Recalculate();
		}
		return center;
	}

	internal override float AverageSize()
	{
		if (layoutDirty)
		{
			Recalculate();
		}
		return averageSize;
	}

	internal override System.Drawing.PointF Origin()
	{
		if (layoutDirty)
		{
			Recalculate();
		}
		return origin;
	}

	/// <summary>
	/// The value lasts only until the next Recalculate, which overwrites origin.
	/// </summary>
	internal override void SetOrigin(System.Drawing.PointF value)
	{
		origin = value;
	}

	internal override float Coverage()
	{
		if (layoutDirty)
		{
			Recalculate();
		}
		return coverage;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle CommonFontStyle()
	{
		if (layoutDirty)
		{
			Recalculate();
		}
		return fontStyle;
	}

	internal double TotalLength()
	{
		return children.TotalLength();
	}

	ElementPosition IElementIterator.Current()
	{
		return children.Current();
	}

	public override object Source()
	{
		// Returns whatever the shared cursor is on now.
		return children.Current();
	}

	/// <summary>
	/// 返回这个分组内储存的所有元素的个数.
	/// </summary>
	internal int TotalChildCount()
	{
		// Sums the element counts of all rows.
		int result = 0;
		for (int index = 0; index < children.RowCount(); index++)
		{
			result += children.GetRow(index).Count;
		}
		return result;
	}

	internal override bool IsContainer()
	{
		return true;
	}

	internal override float MaxMeasure()
	{
		// Replaces the running value with a row's signed MaxMeasure when the absolute value of
		// that measure exceeds it; with no rows it returns 0.
		float result = float.NegativeInfinity;
		for (int index = 0; index < GetChildCount(); index++)
		{
			ElementIndexList row = this.GetChildAt(index);
			if (result < System.Math.Abs(row.MaxMeasure()))
			{
				result = row.MaxMeasure();
			}
		}
		if (result == float.NegativeInfinity)
		{
			return 0f;
		}
		return result;
	}

	internal override string Label()
	{
		// Returns the label shared by all elements, a fixed marker string as soon as one differs,
		// or an empty string for a blank group.
		string str = "";
		if (IsBlank())
		{
			return "";
		}
		int first = 0;
		// IsBlank was checked above, so this search for the first non-empty row always finds one.
		while (this.GetChildAt(first).Count() == 0)
		{
			first++;
		}
		str = this.GetChildAt(first).GetAt(0).Label();
		foreach (ElementPosition point in this)
		{
			if (str != point.Element().Label())
			{
				str = LanvoDex.Actions.PdfNamedAction.GetString("쏎", 14);
				break;
			}
		}
		return str;
	}

	/// <summary>
	/// Sums each row's AverageLength and divides by the row count, empty rows included; a blank
	/// group returns 0.
	/// </summary>
	internal override float AverageLength()
	{
		float result = 0;
		for (int j = 0; j < GetChildCount(); j++)
		{
			result += this.GetChildAt(j).AverageLength();
		}
		if (IsBlank())
		{
			return 0f;
		}
		return (result / ((float)GetChildCount()));
	}

	internal override bool IsComposite()
	{
		return true;
	}

	static ElementGroup()
	{
		emptyIndex = -1;
		positiveInfinity = float.PositiveInfinity;
	}
}
