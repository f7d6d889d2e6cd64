/*
 * Keeps a list of cell-area rectangles, with X as the column and Y as the row, and keeps it
 * compact by merging neighbours whose edges sit one unit apart. Every addition goes through
 * AddMerged, which folds the new rectangle into a stored one or appends it. Removal cuts each
 * intersecting rectangle into up to four leftover pieces with GetRemainRectangle and re-adds those
 * pieces through the same path. Coverage queries also use GetRemainRectangle, recursively checking
 * that a query's leftovers are covered by stored entries. Normalize regroups and re-adds
 * everything until the count stops changing. The list is the only state, and it can be shared with
 * whoever supplied or set it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class RectangleSet
{
    /// <summary>
    /// Initial capacity of the leftover list built by GetRemainRectangle, which adds at most four
    /// pieces.
    /// </summary>
    private const int DefaultCapacity = 4;

    /// <summary>
    /// Backing list; the list constructor and the Rectangles setter store the given list itself, so
    /// changes made through either side are seen by the other.
    /// </summary>
    private List<Rectangle> rectangles;

    public RectangleSet()
        : this(new List<Rectangle>())
    {
    }

    public RectangleSet(List<Rectangle> list)
    {
        // No copy is made; a null list is stored as is, and later members that read Count would
        // then throw NullReferenceException.
        this.rectangles = list;
    }

    /// <summary>
    /// 获取或设置集合中的矩形
    /// </summary>
    public virtual List<Rectangle> Rectangles
    {
        get { return this.rectangles; }
        set { this.rectangles = value; }
    }

    /// <summary>
    /// 判断矩形集合是否覆盖所有指定矩形
    /// </summary>
    /// <param name="rectArray">所有矩形</param>
    public bool TryAddRange(Rectangle[] rectArray)
    {
        // Only tests coverage, starting from the first stored rectangle; nothing is added to the
        // set.
        return Contains(rectArray, 0);
    }

    /// <summary>
    /// 从指定索引开始, 判断矩形集合是否覆盖所有指定矩形
    /// </summary>
    /// <param name="rectArray">所有矩形</param>
    /// <param name="startIndex">开始比较的索引</param>
    public bool Contains(Rectangle[] rectArray, int startIndex)
    {
        // A null or empty query counts as covered, so the result is true.
        if (rectArray == null)
        {
            return true;
        }

        int count = rectArray.Length;
        if (count == 0)
        {
            return true;
        }

        // A negative start is treated as 0; a start at or past the stored count makes any nonempty
        // query return false, because no stored entry is examined.
        if (startIndex < 0)
        {
            startIndex = 0;
        }

        // Stops at the first query rectangle that is not fully covered.
        for (int i = 0; i < count; i++)
        {
            if (!Contains(rectArray[i], startIndex))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 判断矩形集合是否覆盖所有指定矩形
    /// </summary>
    /// <param name="rectArray">所有矩形</param>
    public bool TryAddAll(IList<Rectangle> rectArray)
    {
        // Same coverage test as TryAddRange, for any IList; the set is not changed.
        return Contains(rectArray, 0);
    }
    
    /// <summary>
    /// 从指定索引开始, 判断矩形集合是否覆盖所有指定矩形
    /// </summary>
    /// <param name="rectArray">所有矩形</param>
    /// <param name="startIndex">开始比较的索引</param>
    public bool Contains(IList<Rectangle> rectArray, int startIndex)
    {
        // Mirrors the array overload: null or empty is covered, and a negative start becomes 0.
        if (rectArray == null)
        {
            return true;
        }

        int count = rectArray.Count;
        if (count == 0)
        {
            return true;
        }

        if (startIndex < 0)
        {
            startIndex = 0;
        }

        for (int i = 0; i < count; i++)
        {
            if (!Contains(rectArray[i], startIndex))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 判断矩形集合是否覆盖指定矩形
    /// </summary>
    /// <param name="rect"></param>
    public bool Contains(Rectangle rect)
    {
        return Contains(rect, 0);
    }

    /// <summary>
    /// 从指定索引开始, 判断矩形集合是否覆盖指定矩形
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="startIndex">开始比较的索引</param>
    public bool Contains(Rectangle rect, int startIndex)
    {
        // Finds the first stored rectangle from startIndex that intersects rect, then asks whether
        // the leftover pieces are covered by entries from that same index on. An empty leftover
        // list, which means rect lies wholly inside that entry, returns true through the count-0
        // case.
        List<Rectangle> rectangles = Rectangles;

        for (int i = startIndex, count = rectangles.Count; i < count; i++)
        {
            IList<Rectangle> list = GetRemainRectangle(rect, rectangles[i]);
            if (list != null)
            {
                // Passes i rather than i + 1, so the pieces are checked against stored[i] again
                // before later entries.
                return Contains(list, i);
            }
        }

        // No stored rectangle from startIndex intersects rect, so it is not covered.
        return false;
    }

    /// <summary>
    /// 获取集合中与指定矩形相交的矩形数量
    /// </summary>
    /// <param name="rect"></param>
    public int FindIndex(Rectangle rect)
    {
        // Returns a count, not a position: the number of stored rectangles that GetRemainRectangle
        // reports as intersecting rect, or 0 when none do.
        IList<Rectangle> remainedRectangle;
        List<Rectangle> rectangles = Rectangles;
        int intersectCount = 0;

        for (int i = 0, count = rectangles.Count; i < count; i++)
        {
            remainedRectangle = GetRemainRectangle(rect, rectangles[i]);
            if (remainedRectangle != null)
            {
                intersectCount++;
            }
        }

        return intersectCount;
    }

    /// <summary>
    /// 添加矩形集合到当前集合中
    /// </summary>
    /// <param name="coll"></param>
    public void AddAll(IList<Rectangle> coll)
    {
        // A null collection is ignored; each item goes through AddMerged in order, so later items
        // may merge into rectangles built from earlier ones.
        if (coll == null)
        {
            return;
        }

        for (int i = 0, count = coll.Count; i < count; i++)
        {
            Rectangle rect = coll[i];
            AddMerged(rect);
        }
    }

    /// <summary>
    /// 添加矩形集合到当前集合中
    /// </summary>
    /// <param name="coll"></param>
    public void AddRange(IList<Rectangle> coll)
    {
        // Behaves exactly like AddAll.
        if (coll == null)
        {
            return;
        }

        for (int i = 0, count = coll.Count; i < count; i++)
        {
            Rectangle rect = coll[i];
            AddMerged(rect);
        }
    }

    /// <summary>
    /// 添加合并区域到集合中
    /// </summary>
    /// <param name="range"></param>
    public void AddRange(IXLSRange range)
    {
        if (range == null)
        {
            throw new ArgumentNullException("range");
        }

        // The cast throws InvalidCastException when range does not implement ICombinedRange.
        ICombinedRange combinedRange = (ICombinedRange)range;
        Rectangle[] rectangleArray = combinedRange.GetRectangles();

        for (int i = 0, count = rectangleArray.Length; i < count; i++)
        {
            AddMerged(rectangleArray[i]);
        }
    }

    /// <summary>
    /// 添加矩形到集合, 并进行合并相邻矩形
    /// </summary>
    /// <param name="rect"></param>
    public void AddMerged(Rectangle rect)
    {
        // Before adding, one compaction pass tries the stored pairs (0,1), (2,3)… while the index
        // is below half the starting count. For example, with 6 stored it tries pairs at 0 and 2.
        // A successful merge replaces the pair with one rectangle, so later pairs are read from
        // the shifted list.
        List<Rectangle> rectangles = Rectangles;
        int i;
        int count;

        //	合并前半部分中两两相邻的矩形
        for (i = 0, count = rectangles.Count; i < count / 2; i += 2)
        {
            Rectangle merged = rectangles[i];
            if (TryMerge(ref merged, rectangles[i + 1]))
            {
                // Two RemoveAt calls at the same index drop both members of the pair; the merged
                // result goes back at i.
                rectangles.RemoveAt(i);
                rectangles.RemoveAt(i);
                rectangles.Insert(i, merged);
            }
        }

        //	与已有矩形合并或已被包含时不再添加
        for (i = 0, count = rectangles.Count; i < count; i++)
        {
            // The new rectangle is merged into the first stored one it borders, or dropped if a
            // stored one already holds it; merging is checked before containment. A stored
            // rectangle that only partly overlaps it does not stop it from being appended.
            Rectangle current = rectangles[i];
            if (TryMerge(ref current, rect))
            {
                rectangles[i] = current;
                return;
            }

            if (current.Contains(rect))
            {
                return;
            }
        }

        rectangles.Add(rect);
    }

    /// <summary>
    /// 获取集合与指定矩形的相交区域并偏移, 可选择从集合中移除该区域
    /// </summary>
    internal RectangleSet GetIntersection(Rectangle rect, bool remove, int rowOffset, int columnOffset)
    {
        // Each overlap is clipped to the larger left/top edges and the smaller right/bottom edges,
        // then shifted by columnOffset along X and rowOffset along Y. For example, stored LTRB
        // (0,0,10,10) with rect (5,5,20,20) and offsets of row 1, column 2 clips to (5,5,10,10)
        // and moves to (7,6,12,11).
        RectangleSet result = new RectangleSet();

        for (int i = 0, count = rectangles.Count; i < count; i++)
        {
            Rectangle current = rectangles[i];
            if (UtilityMethods.Intersects(current, rect))
            {
                int left = Math.Max(current.X, rect.X);
                int top = Math.Max(current.Y, rect.Y);
                int right = Math.Min(current.Right, rect.Right);
                int bottom = Math.Min(current.Bottom, rect.Bottom);
                Rectangle intersection = Rectangle.FromLTRB(left, top, right, bottom);
                intersection.Offset(columnOffset, rowOffset);
                result.AddMerged(intersection);
            }
        }

        // Removal happens after all pieces are collected, so the copies reflect the set as it was
        // before.
        if (remove)
        {
            RemoveArea(rect);
        }

        // Returns null rather than an empty set when nothing overlapped.
        if (result.rectangles.Count > 0)
        {
            return result;
        }

        return null;
    }

    public void Clear()
    {
        rectangles.Clear();
    }

    // 垂直和水平相邻矩形合并方法
    private bool TryMerge(ref Rectangle rect, Rectangle other)
    {
        // rect is changed only when a merge happens, so callers can pass a working copy and ignore
        // it on false. Vertical joining (same Left and Right) is tried before horizontal joining
        // (same Top and Bottom). Two rectangles count as neighbours when one's Bottom or Right is
        // exactly one less than the other's Top or Left.
        bool merged = false;

        if (rect.Left == other.Left && rect.Right == other.Right)
        {
            if (rect.Bottom == other.Top - 1)
            {
                // other lies below rect. For example, rect Y=0, H=2 (Bottom 2) and other Y=3, H=2
                // (Bottom 5) give Height 5, so rect now ends at 5.
                rect.Height = other.Bottom - rect.Top;
                merged = true;
            }
            else if (other.Bottom == rect.Top - 1)
            {
                // other lies above rect. For example, other Y=0, H=2 (Bottom 2) and rect Y=3, H=2
                // give Height = 3-2+2+2 = 5 and Y = 0, so the result still ends at rect's old
                // Bottom of 5.
                rect.Height = rect.Top - other.Bottom + rect.Height + other.Height;
                rect.Y = other.Y;
                merged = true;
            }
        }

        if (merged)
        {
            return true;
        }

        if (rect.Top == other.Top && rect.Bottom == other.Bottom)
        {
            if (rect.Right == other.Left - 1)
            {
                // Same arithmetic as the vertical case, applied to X and Width.
                rect.Width = other.Right - rect.Left;
                merged = true;
            }
            else if (other.Right == rect.Left - 1)
            {
                rect.Width = rect.Left - other.Right + rect.Width + other.Width;
                rect.X = other.X;
                merged = true;
            }
        }

        return merged;
    }

    /// <summary>
    /// 从集合中移除指定矩形所覆盖的区域
    /// </summary>
    /// <param name="rectArray"></param>
    public void Remove(Rectangle[] rectArray)
    {
        // A null array is ignored; each rectangle is carved out in turn, so pieces re-added for
        // one can be cut again by the next.
        if (rectArray == null)
        {
            return;
        }

        for (int i = 0, count = rectArray.Length; i < count; i++)
        {
            Rectangle rect = rectArray[i];
            RemoveArea(rect);
        }
    }

    internal RectangleSet Clone()
    {
        // MemberwiseClone would share the list, so a fresh list is built; Rectangle is a struct,
        // so the copied entries are independent of the source.
        RectangleSet result = (RectangleSet)MemberwiseClone();
        result.rectangles = new List<Rectangle>();

        for (int i = 0, count = rectangles.Count; i < count; i++)
        {
            result.rectangles.Add(rectangles[i]);
        }

        return result;
    }

    private int RemoveArea(Rectangle rect)
    {
        // Intersecting entries are swapped into a tail zone from remainCount to count and dropped
        // with a single RemoveRange. Their leftover pieces outside rect are collected and re-added
        // through AddMerged. The return value is how many stored rectangles did not intersect.
        List<Rectangle> rectangles = Rectangles;
        int removedCount = 0;
        int count = rectangles.Count;
        List<Rectangle> remains = null;
        int remainCount = count;

        for (int i = 0; i < remainCount; i++)
        {
            Rectangle current = rectangles[i];
            if (!UtilityMethods.Intersects(current, rect))
            {
                continue;
            }

            //	将相交的矩形移到尾部
            int last = remainCount - 1;
            // current was read before the swap, so the leftovers below come from the intersecting
            // rectangle; i-- makes the next pass examine the element swapped into slot i.
            Rectangle temp = rectangles[last];
            rectangles[last] = rectangles[i];
            rectangles[i] = temp;
            removedCount++;
            remainCount--;
            i--;

            IList<Rectangle> remainRect = GetRemainRectangle(current, rect);
            if (remainRect != null)
            {
                if (remains != null)
                {
                    remains.AddRange(remainRect);
                }
                else
                {
                    remains = new List<Rectangle>(remainRect);
                }
            }
        }

        if (removedCount > 0)
        {
            // The intersecting entries now occupy exactly the last removedCount slots of the
            // original count.
            rectangles.RemoveRange(count - removedCount, removedCount);
        }

        if (remains != null)
        {
            AddRange(remains);
        }

        return remainCount;
    }

    /// <summary>
    /// 获取矩形剔除另一矩形后的剩余区域, 不相交时返回null
    /// </summary>
    private IList<Rectangle> GetRemainRectangle(Rectangle rect, Rectangle excluded)
    {
        // excluded is first clipped to rect, then up to four pieces are cut: full-width bands
        // above and below, and left/right bands spanning only the clipped rows. Each piece stops
        // one unit before the clipped edge. For example, LTRB (0,0,10,10) minus (2,3,5,6) gives
        // (0,0,10,2), (0,7,10,10), (0,3,1,6) and (6,3,10,6). An empty list means rect lies wholly
        // inside excluded.
        if (!UtilityMethods.Intersects(excluded, rect))
        {
            return null;
        }

        excluded.Intersect(rect);
        List<Rectangle> list = new List<Rectangle>(DefaultCapacity);

        if (rect.Top < excluded.Top)
        {
            list.Add(Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, excluded.Top - 1));
        }

        if (rect.Bottom > excluded.Bottom)
        {
            list.Add(Rectangle.FromLTRB(rect.Left, excluded.Bottom + 1, rect.Right, rect.Bottom));
        }

        if (rect.Left < excluded.Left)
        {
            list.Add(Rectangle.FromLTRB(rect.Left, excluded.Top, excluded.Left - 1, excluded.Bottom));
        }

        if (rect.Right > excluded.Right)
        {
            list.Add(Rectangle.FromLTRB(excluded.Right + 1, excluded.Top, rect.Right, excluded.Bottom));
        }

        return list;
    }

    /// <summary>
    /// 将集合中的所有矩形按顺序排列并合并相邻矩形
    /// </summary>
    public void Normalize()
    {
        // The first pass groups by Top, orders each row by Left and joins side-by-side neighbours;
        // the second pass groups by Left, orders by Top and joins stacked neighbours.
        Sort(new RectangleKey(GetTop), new RectangleKey(GetLeft), new RectangleListTransform(MergeHorizontal));
        Sort(new RectangleKey(GetLeft), new RectangleKey(GetTop), new RectangleListTransform(MergeVertical));
    }

    // Sort相关
    private void Sort(RectangleKey groupKey, RectangleKey orderKey, RectangleListTransform transform)
    {
        // Each round rebuilds the list from a snapshot, and rounds repeat until one leaves the
        // count unchanged; fewer than two rectangles need no work.
        if (rectangles.Count <= 1)
        {
            return;
        }

        int previousCount;
        int count = rectangles.Count;

        do
        {
            previousCount = count;

            // The snapshot must be taken before Clear, because Fill re-adds from it into the
            // emptied list.
            SortedDictionary<int, SortedList<int, Rectangle>> dict = Separate(groupKey, orderKey);

            Clear();

            Fill(dict, transform);

            count = rectangles.Count;
        }
        while (previousCount != count);
    }

    // 据条件排列矩形集合
    private void Fill(SortedDictionary<int, SortedList<int, Rectangle>> dict, RectangleListTransform transform)
    {
        IList<Rectangle> remainedRectangle;
        // Groups come in ascending key order and entries within a group in ascending order key;
        // each transformed group is re-added through AddMerged, which can also merge across
        // groups.
        foreach (int key in dict.Keys)
        {
            remainedRectangle = dict[key].Values;

            remainedRectangle = transform(remainedRectangle);

            for (int i = 0, count = remainedRectangle.Count; i < count; i++)
            {
                AddMerged(remainedRectangle[i]);
            }
        }
    }

    private int GetTop(Rectangle rect)
    {
        return rect.Top;
    }

    private int GetLeft(Rectangle rect)
    {
        return rect.Left;
    }

    // 据条件分类矩形集合
    private SortedDictionary<int, SortedList<int, Rectangle>> Separate(RectangleKey keyCallback, RectangleKey valueCallback)
    {
        SortedDictionary<int, SortedList<int, Rectangle>> dict = new SortedDictionary<int, SortedList<int, Rectangle>>();
        SortedList<int, Rectangle> list;
        Rectangle rect;
        int key;

        for (int i = 0, count = rectangles.Count; i < count; i++)
        {
            rect = rectangles[i];
            key = keyCallback(rect);
            if (!dict.TryGetValue(key, out list))
            {
                list = new SortedList<int, Rectangle>();
                dict.Add(key, list);
            }

            // SortedList.Add throws ArgumentException when two rectangles share both the group key
            // and the order key.
            list.Add(valueCallback(rect), rect);
        }

        return dict;
    }

    // 合并水平相邻的矩形
    private IList<Rectangle> MergeHorizontal(IList<Rectangle> list)
    {
        if (list == null || list.Count == 0)
        {
            return list;
        }

        List<Rectangle> result = new List<Rectangle>();
        result.Add(list[0]);

        for (int i = 1, count = list.Count; i < count; i++)
        {
            int lastIndex = result.Count - 1;
            Rectangle last = result[lastIndex];
            Rectangle current = list[i];

            // The input is sorted by Left, so only the last result entry can border the current
            // one.
            if (last.Top == current.Top && last.Bottom == current.Bottom && last.Right + 1 == current.Left)
            {
                last = Rectangle.FromLTRB(last.Left, last.Top, current.Right, last.Bottom);
                result[lastIndex] = last;
            }
            else
            {
                result.Add(current);
            }
        }

        return result;
    }

    // 合并垂直相邻的矩形
    private IList<Rectangle> MergeVertical(IList<Rectangle> list)
    {
        if (list == null || list.Count == 0)
        {
            return list;
        }

        List<Rectangle> result = new List<Rectangle>();
        result.Add(list[0]);

        for (int i = 1, count = list.Count; i < count; i++)
        {
            int lastIndex = result.Count - 1;
            Rectangle last = result[lastIndex];
            Rectangle current = list[i];

            // The input is sorted by Top, so only the last result entry can sit directly above the
            // current one; both share Left and Right.
            if (last.Left == current.Left && last.Right == current.Right && last.Bottom + 1 == current.Top)
            {
                last = Rectangle.FromLTRB(last.Left, last.Top, current.Right, current.Bottom);
                result[lastIndex] = last;
            }
            else
            {
                result.Add(current);
            }
        }

        return result;
    }

    internal void Offset(int rowOffset, int columnOffset, XlsWorkbook workbook)
    {
        // Shifts each rectangle by columnOffset on X and rowOffset on Y, then clamps only the
        // upper limits. A start at or past the limit moves to limit-1, and the size shrinks so
        // Right/Bottom end at limit-1. For example, with MaxRowCount 100, a shifted Y=95, H=10 has
        // Bottom 105, so Height drops by 6 to 4 and Bottom becomes 99.
        for (int i = 0, count = rectangles.Count; i < count; i++)
        {
            Rectangle rect = rectangles[i];
            rect.Offset(columnOffset, rowOffset);

            // Row
            if (rect.Y >= workbook.MaxRowCount)
            {
                rect.Y = workbook.MaxRowCount - 1;
            }

            if (rect.Bottom >= workbook.MaxRowCount)
            {
                rect.Height -= (rect.Bottom - workbook.MaxRowCount + 1);
            }

            // Col
            if (rect.X >= workbook.MaxColumnCount)
            {
                rect.X = workbook.MaxColumnCount - 1;
            }

            if (rect.Right >= workbook.MaxColumnCount)
            {
                rect.Width -= (rect.Right - workbook.MaxColumnCount + 1);
            }

            rectangles[i] = rect;
        }
    }

    public void RemoveRange(int index)
    {
        // Keeps the first index rectangles; an index at or past the count leaves the list alone,
        // and a negative index makes List.RemoveRange throw ArgumentOutOfRangeException.
        if (rectangles.Count > index)
        {
            rectangles.RemoveRange(index, this.rectangles.Count - index);
        }
    }

    /// <summary>
    /// Extracts the integer key that Separate uses for grouping or ordering.
    /// </summary>
    private delegate int RectangleKey(Rectangle rect);

    /// <summary>
    /// Per-group merge step that Fill applies before re-adding.
    /// </summary>
    private delegate IList<Rectangle> RectangleListTransform(IList<Rectangle> rectangles);
}
