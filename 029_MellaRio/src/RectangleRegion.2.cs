/*
 * Keeps a set of cell-coordinate rectangles in which Right and Bottom are the last covered column
 * and row, so two rectangles touch when one's Bottom equals the other's Top minus one. New
 * rectangles enter through AddMerged, which joins them onto a stored rectangle sharing a full edge
 * or drops them when one stored rectangle already contains them. Subtraction and intersection cut
 * rectangles apart with ExcludeRectangle and feed the leftover pieces back through AddMerged.
 * Coverage tests recurse over the same pieces. Normalize regroups the list by row and then by
 * column, repeating each pass until the count stops changing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Holds only rectangles in the cells coordinate.
/// </summary>
internal class RectangleRegion
{
    #region fields
    /// <summary>
    /// The live list of covered areas; each Rectangle is a value, so reading an entry gives a copy
    /// that must be written back to change the list.
    /// </summary>
    private List<Rectangle> m_rectangles;
    #endregion fields

    #region Constructors

    public RectangleRegion()
        : this(new List<Rectangle>())
    {
    }

    /// <summary>
    /// The given list is kept by reference, not copied, so the caller and this region share later
    /// changes.
    /// </summary>
    public RectangleRegion(List<Rectangle> originalRectangles)
    {
        m_rectangles = originalRectangles;
    }

    #endregion Constructors


    #region Properties

    /// <summary>
    /// The internal rectangles
    /// </summary>
    public virtual List<Rectangle> GetRectangles()
    {
        // Returns the live list itself. ContainsRectangle, IndexOfContaining, AddMerged and
        // SubtractRectangle read through this virtual method, while other members use m_rectangles
        // directly.
        return m_rectangles;
    }

    public virtual void SetRectangles(List<Rectangle> rectangles)
    {
        m_rectangles = rectangles;
    }

    #endregion Properties



    #region Methods
    /// <summary>
    /// Tests the specified rectangles.
    /// </summary>
    /// <param name="rectangles">Rectangles to test.</param>
    /// <returns>True if model content contains all cells from Rectangles, false if not.</returns>
    public bool ContainsAll(Rectangle[] rectangles)
    {
        return ContainsAll(rectangles, 0);
    }

    /// <summary>
    /// A null or empty input counts as contained, and a negative startIndex is treated as 0. The
    /// first rectangle that is not covered ends the loop with false.
    /// </summary>
    public bool ContainsAll(Rectangle[] rectangles, int startIndex)
    {
        if (rectangles == null)
            return true;

        int length = rectangles.Length;
        if (length == 0)
            return true;

        if (startIndex < 0)
            startIndex = 0;

        for (int i = 0; i < length; i++)
        {
            if (!ContainsRectangle(rectangles[i], startIndex))
                return false;
        }

        return true;
    }


    public bool ContainsAll(IList<Rectangle> rectangles)
    {
        return ContainsAll(rectangles, 0);
    }

    /// <summary>
    /// Same rules as the array overload; ContainsRectangle calls this on the leftover pieces during
    /// its recursion.
    /// </summary>
    public bool ContainsAll(IList<Rectangle> rectangles, int startIndex)
    {
        if (rectangles == null)
            return true;

        int length = rectangles.Count;
        if (length == 0)
            return true;

        if (startIndex < 0)
            startIndex = 0;

        for (int i = 0; i < length; i++)
        {
            if (!ContainsRectangle(rectangles[i], startIndex))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Test the original rectangles contains the specified rectangle or not
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public bool ContainsRectangle(Rectangle rect)
    {
        return ContainsRectangle(rect, 0);
    }

    /// <summary>
    /// Finds the first stored rectangle, from startIndex on, that overlaps rect. It then checks
    /// recursively that every piece of rect outside that rectangle is covered, starting again at
    /// the same index. For example, a rect lying wholly inside a stored one leaves an empty piece
    /// list, and ContainsAll returns true for it. If no stored rectangle overlaps, the result is
    /// false.
    /// </summary>
    public bool ContainsRectangle(Rectangle rect, int startIndex)
    {
        List<Rectangle> rectList = GetRectangles();
        int count = rectList.Count;

        for (int index = startIndex; index < count; index++)
        {
            Rectangle cell = rectList[index];
            IList<Rectangle> remainned = ExcludeRectangle(rect, cell);

            // A null result means no overlap, so the search moves on. Any non-null result, even an
            // empty list, settles the answer here.
            if (remainned != null)
                return ContainsAll(remainned, index);
        }

        return false;
    }

    #region Pack and Combine
    /// <summary>
    /// Despite returning an int, this counts the stored rectangles that overlap rect rather than
    /// giving a position.
    /// </summary>
    public int IndexOfContaining(Rectangle rect)
    {
        List<Rectangle> rectList = GetRectangles();
        int found = 0;
        int count = rectList.Count;

        for (int i = 0; i < count; i++)
        {
            Rectangle cell = rectList[i];
            if (ExcludeRectangle(rect, cell) != null)
                found++;
        }

        return found;
    }

    public void AddRange(IList<Rectangle> rectangles)
    {
        if (rectangles == null)
            return;

        int iCount = rectangles.Count;
        for (int i = 0; i < iCount; i++)
        {
            Rectangle rect = rectangles[i];
            AddMerged(rect);
        }
    }

    /// <summary>
    /// Does the same as AddRange(IList): each rectangle goes through AddMerged, so joins and drops
    /// apply one by one.
    /// </summary>
    public void AddAll(IList<Rectangle> rectangles)
    {
        if (rectangles == null)
            return;

        int iCount = rectangles.Count;
        for (int i = 0; i < iCount; i++)
        {
            Rectangle rect = rectangles[i];
            AddMerged(rect);
        }
    }

    public void AddRange(IXLSRange range)
    {
        if (range == null)
        { throw new ArgumentNullException("cell"); }

        // The cast throws InvalidCastException when the range does not also implement
        // ICombinedRange.
        MellaRio.Core.ICombinedRange crTemp = (MellaRio.Core.ICombinedRange)range;
        Rectangle[] rectList = crTemp.GetRectangles();

        int iCount = rectList.Length;
        for (int i = 0; i < iCount; i++)
        {
            AddMerged(rectList[i]);
        }
    }

    /// <summary>
    /// Add the cell range.
    /// </summary>
    /// <param name="rect">Cell range.</param>
    public void AddMerged(Rectangle rect)
    {
        List<Rectangle> rectList = GetRectangles();
        int count = rectList.Count;

        // Pre-pass over stored pairs at even positions in the first half of the list: an
        // edge-sharing pair collapses into one entry at the pair's position.
        for (int index = 0; index < count / 2; index += 2)
        {
            Rectangle joined = rectList[index];

            if (TryJoinRect(ref joined, rectList[index + 1]))
            {
                rectList.RemoveAt(index);
                rectList.RemoveAt(index);
                rectList.Insert(index, joined);
            }
        }

        int iCount = rectList.Count;
        // The first stored rectangle that shares a full edge with rect absorbs it. A stored
        // rectangle that contains rect makes the add a no-op. Only containment of rect by a stored
        // entry is tested, not the reverse.
        for (int i = 0; i < iCount; i++)
        {
            Rectangle cell = rectList[i];

            if (TryJoinRect(ref cell, rect))
            {
                rectList[i] = cell;
                return;
            }

            if (cell.Contains(rect))
                return;
        }

        rectList.Add(rect);
    }

    /// <summary>
    /// Collects the overlap of each stored rectangle with rect, shifted by outerColumn on X and
    /// outerRow on Y, into a new region. When remove is true, rect is then cut out of this region.
    /// Returns null rather than an empty region when nothing overlaps.
    /// </summary>
    internal RectangleRegion Intersect(Rectangle rect, bool remove, int outerRow, int outerColumn)
    {
        RectangleRegion cells = new RectangleRegion();
        int count = m_rectangles.Count;

        for (int i = 0; i < count; i++)
        {
            Rectangle cell = m_rectangles[i];

            if (UtilityMethods.Intersect(cell, rect))
            {
                // The overlap is clipped with Max of the left and top edges and Min of the right
                // and bottom edges. These are inclusive last cells, so a one-cell overlap keeps
                // Width and Height at 0.
                Rectangle newRect = Rectangle.FromLTRB(Math.Max(cell.X, rect.X), Math.Max(cell.Y, rect.Y), Math.Min(cell.Right, rect.Right), Math.Min(cell.Bottom, rect.Bottom));
                newRect.Offset(outerColumn, outerRow);
                cells.AddMerged(newRect);
            }
        }

        if (remove)
            SubtractRectangle(rect);

        if (cells.m_rectangles.Count > 0)
            return cells;

        return null;
    }

    public void Clear()
    { m_rectangles.Clear(); }

    /// <summary>
    /// Joins rect2 into rect1 when both share a whole edge.
    /// </summary>
    /// <param name="rect1"></param>
    /// <param name="rect2"></param>
    /// <returns>if join , return true</returns>
    private bool TryJoinRect(ref Rectangle rect1, Rectangle rect2)
    {
        // Joins only when both spans match exactly and the rectangles are directly adjacent. A
        // vertical join is tried first; a horizontal join is tried only if that fails.
        bool isHasJoint = false;
        bool hasSameWidth = rect1.Left == rect2.Left && rect1.Right == rect2.Right;

        if (hasSameWidth)
        {
            if (rect1.Bottom == rect2.Top - 1)
            {
                rect1.Height = rect2.Bottom - rect1.Top;
                isHasJoint = true;
            }
            else if (rect2.Bottom == rect1.Top - 1)
            {
                // Example: rect2 rows 0..2 (Y 0, Height 2) above rect1 rows 3..5 (Y 3, Height 2)
                // gives Height 3-2+2+2 = 5 and Y 0, so the result covers rows 0..5.
                rect1.Height = rect1.Top - rect2.Bottom + rect1.Height + rect2.Height;
                rect1.Y = rect2.Y;
                isHasJoint = true;
            }
        }

        if (isHasJoint)
            return isHasJoint;

        bool hasSameHeight = rect1.Top == rect2.Top && rect1.Bottom == rect2.Bottom;

        if (!hasSameHeight)
            return isHasJoint;

        if (rect1.Right == rect2.Left - 1)
        {
            rect1.Width = rect2.Right - rect1.Left;
            isHasJoint = true;
        }
        else if (rect2.Right == rect1.Left - 1)
        {
            rect1.Width = rect1.Left - rect2.Right + rect1.Width + rect2.Width;
            rect1.X = rect2.X;
            isHasJoint = true;
        }

        return isHasJoint;
    }

    public void Subtract(Rectangle[] rects)
    {
        if (rects == null)
            return;

        int iCount = rects.Length;
        for (int index = 0; index < iCount; index++)
        {
            Rectangle rect = rects[index];
            SubtractRectangle(rect);
        }
    }

    /// <summary>
    /// Clone a new RectangleRegion object and keep all previous inforamations.
    /// </summary>
    /// <returns></returns>
    internal RectangleRegion Clone()
    {
        // MemberwiseClone copies the fields, and a fresh list then replaces the shared reference.
        // This lets the clone be changed without touching this region.
        RectangleRegion objCells = (RectangleRegion)this.MemberwiseClone();
        objCells.m_rectangles = new List<Rectangle>();

        int count = m_rectangles.Count;
        for (int i = 0; i < count; i++)
        {
            objCells.m_rectangles.Add(m_rectangles[i]);
        }

        return objCells;
    }

    /// <summary>
    /// Each stored rectangle that overlaps rect is swapped to the end of the kept zone. keepCount
    /// shrinks, and i steps back so the entry swapped in is checked too. The tail is then removed
    /// in one call, and the leftover pieces are re-added through AddMerged. The return value is the
    /// number of untouched rectangles before those pieces are added.
    /// </summary>
    private int SubtractRectangle(Rectangle rect)
    {
        List<Rectangle> rectList = GetRectangles();
        int removeCount = 0;
        int count = rectList.Count;
        List<Rectangle> remainedRects = null;
        int keepCount = count;

        for (int i = 0; i < keepCount; i++)
        {
            Rectangle cell = rectList[i];

            if (!UtilityMethods.Intersect(cell, rect))
                continue;

            int last = keepCount - 1;
            Rectangle tmpRect = rectList[last];
            rectList[last] = rectList[i];
            rectList[i] = tmpRect;

            removeCount++;
            keepCount--;
            i--;

            // The pieces of the removed rectangle that lie outside rect survive the subtraction.
            IList<Rectangle> remainned = ExcludeRectangle(cell, rect);

            if (remainned != null)
            {
                if (remainedRects == null)
                    remainedRects = new List<Rectangle>(remainned);
                else
                    remainedRects.AddRange(remainned);
            }
        }

        if (removeCount > 0)
            rectList.RemoveRange(count - removeCount, removeCount);

        if (remainedRects != null)
            AddAll(remainedRects);

        return keepCount;
    }

    /// <summary>
    /// Splits rect1 into the parts outside rect2. It returns null when they do not overlap and an
    /// empty list when rect2 covers rect1. rect2 is a local copy, so clipping it to rect1 does not
    /// affect the caller.
    /// </summary>
    private IList<Rectangle> ExcludeRectangle(Rectangle rect1, Rectangle rect2)
    {
        if (!UtilityMethods.Intersect(rect2, rect1))
            return null;

        rect2.Intersect(rect1);
        List<Rectangle> rectList = new List<Rectangle>(4);

        // Top and bottom bands span rect1's full width, and left and right bands span only the
        // overlap rows, so the pieces never overlap. Example: rect1 LTRB(0,0,9,9) minus
        // LTRB(3,3,5,5) gives (0,0,9,2), (0,6,9,9), (0,3,2,5) and (6,3,9,5).
        if (rect1.Top < rect2.Top)
        { Rectangle rect0 = Rectangle.FromLTRB(rect1.Left, rect1.Top, rect1.Right, rect2.Top - 1); rectList.Add(rect0); }

        if (rect1.Bottom > rect2.Bottom)
        { Rectangle rect4 = Rectangle.FromLTRB(rect1.Left, rect2.Bottom + 1, rect1.Right, rect1.Bottom); rectList.Add(rect4); }

        if (rect1.Left < rect2.Left)
        { Rectangle rect3 = Rectangle.FromLTRB(rect1.Left, rect2.Top, rect2.Left - 1, rect2.Bottom); rectList.Add(rect3); }

        if (rect1.Right > rect2.Right)
        { Rectangle rect5 = Rectangle.FromLTRB(rect2.Right + 1, rect2.Top, rect1.Right, rect2.Bottom); rectList.Add(rect5); }

        return rectList;
    }

    /// <summary>
    /// Rows are packed first: grouped by Top, ordered by Left and joined sideways. Columns are
    /// packed next: grouped by Left, ordered by Top and joined downward.
    /// </summary>
    public void Normalize()
    {
        CombineUntilStable(new RectangleKeySelector(GetCellsTop), new RectangleKeySelector(GetCellsLeft), new RectangleListTransform(CombineHorizontally));

        CombineUntilStable(new RectangleKeySelector(GetCellsLeft), new RectangleKeySelector(GetCellsTop), new RectangleListTransform(CombineVertically));
    }


    private void CombineUntilStable(RectangleKeySelector firstIDGetter, RectangleKeySelector insideIDGetter, RectangleListTransform combineMethod)
    {
        if (m_rectangles.Count <= 1)
            return;

        int curY = m_rectangles.Count;
        int lastY;

        // Each pass rebuilds the list from the grouped copies, because Clear empties m_rectangles
        // but the dictionary holds its own values. The loop ends once a pass leaves the count
        // unchanged.
        do
        {
            lastY = curY;
            SortedDictionary<int, SortedList<int, Rectangle>> dic = GetCellsSortedList(firstIDGetter, insideIDGetter);
            Clear();
            Combine(dic, combineMethod);
            curY = m_rectangles.Count;
        }
        while (curY != lastY);
    }

    private void Combine(SortedDictionary<int, SortedList<int, Rectangle>> dic, RectangleListTransform combine)
    {
        foreach (int key in dic.Keys)
        {
            IList<Rectangle> rangList = dic[key].Values;
            rangList = combine(rangList);
            int listCount = rangList.Count;

            for (int i = 0; i < listCount; i++)
            { AddMerged(rangList[i]); }
        }
    }

    private int GetCellsTop(Rectangle cell)
    { return cell.Top; }

    private int GetCellsLeft(Rectangle cell)
    { return cell.Left; }

    private SortedDictionary<int, SortedList<int, Rectangle>> GetCellsSortedList(RectangleKeySelector firstIDGetter, RectangleKeySelector insideIDGetter)
    {
        SortedDictionary<int, SortedList<int, Rectangle>> dic = new SortedDictionary<int, SortedList<int, Rectangle>>();
        int count = 0;

        count = m_rectangles.Count;
        for (int i = 0; i < count; i++)
        {
            int dicKey = 0;
            Rectangle rect = m_rectangles[i];
            dicKey = firstIDGetter(rect);

            SortedList<int, Rectangle> list;
            if (!dic.TryGetValue(dicKey, out list))
            {
                list = new SortedList<int, Rectangle>();
                dic.Add(dicKey, list);
            }

            // SortedList.Add throws ArgumentException when two rectangles share both the group key
            // and the inner key in the same pass.
            list.Add(insideIDGetter(rect), rect);
        }

        return dic;
    }

    /// <summary>
    /// Expects one group ordered by Left. Each rectangle with the same Top and Bottom whose Left is
    /// one past the previous Right is folded into it; for example (0,2,3,2) and (4,2,7,2) give
    /// (0,2,7,2).
    /// </summary>
    private IList<Rectangle> CombineHorizontally(IList<Rectangle> rectList)
    {
        if (rectList == null || rectList.Count == 0)
            return rectList;

        List<Rectangle> list = new List<Rectangle>();
        list.Add(rectList[0]);

        int count = rectList.Count;
        for (int i = 1; i < count; i++)
        {
            int tmpItemIndex = list.Count - 1;
            Rectangle rect1Item = list[tmpItemIndex];
            Rectangle rect2Item = rectList[i];

            if (rect1Item.Top != rect2Item.Top || rect1Item.Bottom != rect2Item.Bottom || rect1Item.Right + 1 != rect2Item.Left)
            {
                list.Add(rect2Item);
                continue;
            }

            rect1Item = Rectangle.FromLTRB(rect1Item.Left, rect1Item.Top, rect2Item.Right, rect1Item.Bottom);
            list[tmpItemIndex] = rect1Item;
        }

        return list;
    }

    /// <summary>
    /// Mirror of CombineHorizontally for a group ordered by Top: equal Left and Right and a Top one
    /// past the previous Bottom extend the previous rectangle downward.
    /// </summary>
    private IList<Rectangle> CombineVertically(IList<Rectangle> rectList)
    {
        if (rectList == null || rectList.Count == 0)
            return rectList;

        List<Rectangle> list = new List<Rectangle>();
        list.Add(rectList[0]);

        int iCount = rectList.Count;
        for (int i = 1; i < iCount; i++)
        {
            int tmpItemIndex = list.Count - 1;
            Rectangle rect1Item = list[tmpItemIndex];
            Rectangle rect2Item = rectList[i];

            if (rect1Item.Left != rect2Item.Left || rect1Item.Right != rect2Item.Right || rect1Item.Bottom + 1 != rect2Item.Top)
            {
                list.Add(rect2Item);
                continue;
            }

            rect1Item = Rectangle.FromLTRB(rect1Item.Left, rect1Item.Top, rect2Item.Right, rect2Item.Bottom);
            list[tmpItemIndex] = rect1Item;
        }

        return list;
    }

    #endregion Pack and Combine

    #endregion Methods

    #region Tools

    /// <summary>
    /// Shifts every rectangle by the outer offsets, then clamps it to the workbook. Moving X or Y
    /// keeps the size, so the far edge is clamped afterwards. Example: MaxColumnCount 256, X 250,
    /// Width 10 gives Right 260, then Width 10-260+255 = 5, so Right becomes 255.
    /// </summary>
    internal void ValidateCellsRectangles(int outerRow, int outerColumn, XlsWorkbook workbook)
    {
        int count = m_rectangles.Count;

        for (int i = 0; i < count; i++)
        {
            Rectangle rect = m_rectangles[i];
            rect.Offset(outerColumn, outerRow);

            if (rect.X >= workbook.MaxColumnCount)
            {
                rect.X = workbook.MaxColumnCount - 1;
            }

            if (rect.Y >= workbook.MaxRowCount)
            {
                rect.Y = workbook.MaxRowCount - 1;
            }

            if (rect.Right >= workbook.MaxColumnCount)
            {
                rect.Width = rect.Width - rect.Right + workbook.MaxColumnCount - 1;
            }

            if (rect.Bottom >= workbook.MaxRowCount)
            {
                rect.Height = rect.Height - rect.Bottom + workbook.MaxRowCount - 1;
            }

            m_rectangles[i] = rect;
        }
    }

    /// <summary>
    /// Despite the parameter name, row is a list position: every entry from that position to the
    /// end is dropped, and a position at or past the count does nothing.
    /// </summary>
    public void Remove(int row)
    {
        if (m_rectangles.Count <= row)
            return;

        m_rectangles.RemoveRange(row, (m_rectangles.Count - row));
    }

    private delegate int RectangleKeySelector(Rectangle rect);
    private delegate IList<Rectangle> RectangleListTransform(IList<Rectangle> rects);

    #endregion Tools
}
