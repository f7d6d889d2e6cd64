/*
 * Keeps a list of System.Drawing rectangles used as blocks of spreadsheet cells, with X as the
 * column and Y as the row, and treats Right and Bottom as the last covered column and row when
 * testing adjacency, so two blocks abut when one's Bottom is one less than the other's Top. Add is
 * the insertion path for the range methods, Remove's leftovers, the offset Clone and the Normalize
 * passes: it merges a block into an adjacent stored one or drops it when already contained.
 * Subtract splits one block into the parts lying outside another and underlies Contains,
 * GetIntersectionCount and Remove. Normalize regroups the list by row and by column and rejoins
 * neighbours until the count stops changing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Class contains collection of rectangles. Has ability to add rectangles with merging and get non-intersected rectangles.
/// </summary>
internal class RectangleRegion
{
    #region Constructor
    /// <summary>
    /// Create new instance of this class with empty list.
    /// </summary>
    public RectangleRegion()
        : this(new List<Rectangle>())
    {}

    /// <summary>
    /// Create new instance of this class that uses the passed list.
    /// </summary>
    public RectangleRegion(List<Rectangle> rects)
    {
        // The list is stored by reference, not copied, so every Add, Remove, Clear or Normalize on
        // this region changes the caller's list as well, and changes the caller makes show up
        // here.
        m_lstRects = rects;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Contains, GetIntersectionCount, Add and Remove read the list through this virtual property,
    /// while the Clone methods, Clear, the Join passes, OffsetAll and Delete use m_lstRects
    /// directly; the setter swaps in the given list without copying it.
    /// </summary>
    public virtual List<Rectangle> Rectangles
    {
        get
        {
            return m_lstRects;
        }
        set
        {
            m_lstRects = value;
        }
    }

    #endregion

    #region Contains
    public bool ContainsAll(Rectangle[] rectangles)
    {
        return this.ContainsAll(rectangles, 0);
    }

    /// <summary>
    /// startIndex is handed to Contains for each rectangle, so it limits which stored rectangles
    /// are searched, not which elements of the array are checked; a null or empty array gives true
    /// and a negative index is raised to 0.
    /// </summary>
    public bool ContainsAll(Rectangle[] rectangles, int startIndex)
    {
        if (rectangles == null)
            return true;

        int count = rectangles.Length;
        if (count == 0)
            return true;

        if (startIndex < 0)
            startIndex = 0;

        for (int i = 0; i < count; i++)
        {
            if (!Contains(rectangles[i], startIndex))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Return true if all rect in collection rect contains.
    /// </summary>
    public bool ContainsAll(IList<Rectangle> rectangles)
    {
        return ContainsAll(rectangles, 0);
    }

    /// <summary>
    /// Return true if all rect in collection rect contains.
    /// </summary>
    /// <param name="rectangles">Contains rectangles.</param>
    /// <param name="startIndex">Index of the first rectangle in collection to check.</param>
    /// <returns></returns>
    public bool ContainsAll(IList<Rectangle> rectangles, int startIndex)
    {
        // Same rules as the array overload; Contains also recurses into this overload with the
        // leftover pieces of a rectangle and the index of the stored rectangle that produced them.
        if (rectangles == null)
            return true;

        int count = rectangles.Count;
        if (count == 0)
            return true;

        if (startIndex < 0)
            startIndex = 0;

        for (int i = 0; i < count; i++)
        {
            if (!Contains(rectangles[i], startIndex))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Return true if rectangle rect totally contains in rectangles of collection.
    /// </summary>
    public bool Contains(Rectangle rect)
    {
        return Contains(rect, 0);
    }

    /// <summary>
    /// Returns true if rectangle rect totally contains in rectangles of collection.
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="startIndex"></param>
    /// <returns></returns>
    public bool Contains(Rectangle rect, int startIndex)
    {
        // Finds the first stored rectangle from startIndex that Subtract accepts, then requires
        // the pieces of rect outside it to be covered by stored rectangles from that same index
        // on; later stored rectangles are never tried as the first match. Unlike ContainsAll, a
        // negative startIndex is not clamped here.
        List<Rectangle> rects = Rectangles;
        for (int i = startIndex, count = rects.Count; i < count; i++)
        {
            Rectangle existing = rects[i];

            // Subtract(rect, existing) yields the parts of the queried rect lying outside
            // existing.
            IList<Rectangle> subrect = Subtract(rect, existing);

            if (subrect == null)
                continue;

            // Example: stored FromLTRB(0,0,10,10) and rect FromLTRB(2,2,5,5): existing clipped to
            // rect is rect itself, Subtract returns no pieces, and ContainsAll of an empty list
            // gives true.
            return ContainsAll(subrect, i);
        }

        // Reached when the list is empty or no stored rectangle from startIndex is accepted by
        // Subtract.
        return false;
    }

    /// <summary>
    /// Counts stored rectangles for which Subtract(rect, existing) returns a list, that is where
    /// UtilityMethods.baia(existing, rect) holds; the pieces themselves are ignored.
    /// </summary>
    public int GetIntersectionCount(Rectangle rect)
    {
        List<Rectangle> rects = Rectangles;
        int result = 0;
        for (int i = 0, count = rects.Count; i < count; i++)
        {
            Rectangle existing = rects[i];

            IList<Rectangle> subrect = Subtract(rect, existing);

            if (subrect == null)
                continue;

            result++;
        }

        return result;
    }

    /// <summary>
    /// Each element goes through Add, so it may merge into a stored rectangle or be dropped when
    /// already contained; null is ignored.
    /// </summary>
    public void AddRange(IList<Rectangle> rectangles)
    {
        if (rectangles == null)
            return;

        for (int i = 0, count = rectangles.Count; i < count; i++)
        {
            Add(rectangles[i]);
        }
    }

    /// <summary>
    /// Does the same as AddRange; Remove uses it to put back the leftover pieces of cut rectangles.
    /// </summary>
    public void AppendRange(IList<Rectangle> rectangles)
    {
        if (rectangles == null)
            return;

        for (int i = 0, count = rectangles.Count; i < count; i++)
        {
            Add(rectangles[i]);
        }
    }

    public void AddRange(IXLSRange range)
    {
        if (range == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("韑腓ा醽机", 7));
        }

        // The cast throws InvalidCastException when range does not also implement ICombinedRange;
        // its rectangles are then inserted one by one through Add.
        ICombinedRange cr = (ICombinedRange)range;

        Rectangle[] rects = cr.GetRectangles();
        for (int i = 0, count = rects.Length; i < count; ++i)
        {
            Add(rects[i]);
        }
    }

    public void Add(Rectangle rect)
    {
        List<Rectangle> rects = Rectangles;
        int count = rects.Count;
        // Before inserting, tries to merge neighbour pairs at even indices in the first half of
        // the list. With count 8 the loop visits i = 0 and 2; if items 0 and 1 merge, the old
        // items 2, 3, 4 shift to 1, 2, 3, so i = 2 then pairs the old items 3 and 4. With count 5
        // only i = 0 is visited.
        for (int i = 0; i < count / 2; i += 2)
        {
            Rectangle merged = rects[i];
            if (!MergeRanges(ref merged, rects[i + 1]))
                continue;

            rects.RemoveAt(i);
            rects.RemoveAt(i);
            rects.Insert(i, merged);
        }

        for (int i = 0, cnt = rects.Count; i < cnt; i++)
        {
            Rectangle existing = rects[i];

            // rect goes into the first stored rectangle it abuts, and for each element the merge
            // is tried before the containment check; after a merge the method returns at once.
            if (MergeRanges(ref existing, rect))
            {
                rects[i] = existing;
                return;
            }

            // A rectangle already covered by a stored one, including an exact duplicate, is not
            // added.
            if (existing.Contains(rect))
                return;
        }

        // No merge and no container was found, so rect is appended at the end.
        rects.Add(rect);
    }
    #endregion

    #region Clone

    /// <summary>
    /// Collects the overlap of value with each stored rectangle accepted by UtilityMethods.baia,
    /// shifts it by the offsets and adds it to a new region through Add. Example: stored
    /// FromLTRB(0,0,10,10) and value FromLTRB(5,5,20,20) overlap in (5,5,10,10); with rowOffset 3
    /// and columnOffset 2 this becomes (7,8,12,13).
    /// </summary>
    internal RectangleRegion Clone(Rectangle value, bool bAdd, int rowOffset, int columnOffset)
    {
        RectangleRegion ret = new RectangleRegion();

        for (int i = 0, count = this.m_lstRects.Count; i < count; ++i)
        {
            Rectangle rng = this.m_lstRects[i];
            if (!UtilityMethods.baia(rng, value))
            {
                continue;
            }

            int left = Math.Max(rng.X, value.X);
            int top = Math.Max(rng.Y, value.Y);
            int right = Math.Min(rng.Right, value.Right);
            int bottom = Math.Min(rng.Bottom, value.Bottom);

            Rectangle commonRng = Rectangle.FromLTRB(left, top, right, bottom);
            commonRng.Offset(columnOffset, rowOffset);
            ret.Add(commonRng);
        }

        if (bAdd)
        {
            // With bAdd set, value is cut out of this region after the copy, so the overlap moves
            // rather than being copied.
            Remove(value);
        }

        if (ret.m_lstRects.Count > 0)
        {
            return ret;
        }
        // Null rather than an empty region when nothing overlapped.
        return null;
    }

    /// <summary>
    /// Clears all rectangles in this collection
    /// </summary>
    public void Clear()
    {
        // Clears the list in place, so a list passed to the constructor or setter is emptied too.
        m_lstRects.Clear();
    }

    internal RectangleRegion Clone()
    {
        RectangleRegion other = (RectangleRegion)base.MemberwiseClone();
        // MemberwiseClone would share the list, so a new one is made; Rectangle is a struct, so
        // the copied elements are independent of this region's.
        other.m_lstRects = new List<Rectangle>();

        for (int i = 0, count = m_lstRects.Count; i < count; ++i)
        {
            other.m_lstRects.Add(m_lstRects[i]);
        }

        return other;
    }
    #endregion

    #region MergeRanges
    /// <summary>
    /// Tries to grow extRange in place to also cover range, first when both span the same columns
    /// and abut vertically, then when both span the same rows and abut horizontally; returns true
    /// only on a merge, and extRange is left unchanged otherwise.
    /// </summary>
    private bool MergeRanges(ref Rectangle extRange, Rectangle range)
    {
        bool result = false;

        // First determine if ranges have the same columns
        bool sameColumns = extRange.Left == range.Left && extRange.Right == range.Right;

        if (sameColumns)
        {
            // Example below: extRange Y 0, Height 3 (Bottom 3) and range Y 4, Height 2 (Bottom 6):
            // Height becomes 6 - 0 = 6, so extRange ends at row 6.
            if (extRange.Bottom == range.Top - 1)
            {
                extRange.Height = range.Bottom - extRange.Top;
                result = true;
            }
            else if (range.Bottom == extRange.Top - 1)
            {
                // Example above: extRange Y 10, Height 3 (Bottom 13) and range Y 6, Height 3
                // (Bottom 9): Height becomes 10 - 9 + 3 + 3 = 7 and Y becomes 6, so the merged
                // block still ends at 13.
                extRange.Height = extRange.Top - range.Bottom + extRange.Height + range.Height;
                extRange.Y = range.Y;
                result = true;
            }
            else if (extRange.Top == range.Bottom + 1)
            {
                extRange.Y = range.Top;
                result = true;
            }
        }

        if (result)
            return result;

        // Second determine if ranges have the same rows
        bool sameRows = extRange.Top == range.Top && extRange.Bottom == range.Bottom;

        if (sameRows)
        {
            // Same arithmetic along the columns: extRange X 0, Width 4 and range X 5, Width 2 give
            // Width 7 - 0 = 7.
            if (extRange.Right == range.Left - 1)
            {
                extRange.Width = range.Right - extRange.Left;
                result = true;
            }
            else if (range.Right == extRange.Left - 1)
            {
                extRange.Width = extRange.Left - range.Right + extRange.Width + range.Width;
                extRange.X = range.X;
                result = true;
            }
            else if (extRange.Left == range.Right + 1)
            {
                extRange.X = range.Left;
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Cuts each rectangle out in order; null is ignored.
    /// </summary>
    public void Remove(Rectangle[] rectangles)
    {
        if (rectangles == null) return;

        int count = rectangles.Length;

        for (int i = 0; i < count; i++)
        {
            Remove(rectangles[i]);
        }
    }

    /// <summary>
    /// Cuts passed rectangle out of the collection. Every rectangle that intersects it
    /// is replaced by its parts that lie outside of the passed rectangle.
    /// </summary>
    /// <param name="range">Rectangle to cut out of the collection.</param>
    /// <returns>Number of rectangles that were not intersected.</returns>
    private int Remove(Rectangle range)
    {
        // Partitions the list in place: each stored rectangle accepted by UtilityMethods.baia is
        // swapped into the tail beyond keptCount, and the tail is removed in one RemoveRange after
        // the scan. Example with [A, B, C] where only A is hit: A swaps with C giving [C, B, A],
        // the scan resumes at C, then A is dropped. Kept rectangles can therefore change order.
        List<Rectangle> rects = Rectangles;
        int removedCount = 0;
        int count = rects.Count;
        List<Rectangle> restRects = null;
        int keptCount = count;

        for (int i = 0; i < keptCount; i++)
        {
            Rectangle extRange = rects[i];

            if (!UtilityMethods.baia(extRange, range))
                continue;

            // Move intersected rectangle to the end of the collection
            int index = keptCount - 1;

            Rectangle temp = rects[index];
            rects[index] = rects[i];
            rects[i] = temp;

            removedCount++;
            keptCount--;
            // Steps back so the element just swapped into position i is examined too.
            i--;

            // The pieces of the hit rectangle outside range are gathered and put back after the
            // tail is removed.
            IList<Rectangle> rest = Subtract(extRange, range);

            if (rest == null)
                continue;

            if (restRects == null)
            {
                restRects = new List<Rectangle>(rest);
            }
            else
            {
                restRects.AddRange(rest);
            }
        }

        if (removedCount > 0)
        {
            // The hit rectangles occupy exactly the last removedCount slots.
            rects.RemoveRange(count - removedCount, removedCount);
        }

        if (restRects != null)
        {
            // Leftovers go in through Add, so they may merge with kept rectangles.
            AppendRange(restRects);
        }

        // keptCount counts stored rectangles that were not hit; the re-added pieces are not
        // included.
        return keptCount;
    }

    /// <summary>
    /// Returns the parts of source lying outside rect, or null when UtilityMethods.baia(rect,
    /// source) is false; an empty list means rect covers source.
    /// </summary>
    private IList<Rectangle> Subtract(Rectangle source, Rectangle rect)
    {
        if (!UtilityMethods.baia(rect, source))
            return null;

        // rect is a copy of the caller's struct, so clipping it to source changes only this local.
        rect.Intersect(source);
        List<Rectangle> rects = new List<Rectangle>(MaxSubtractParts);

        // Top and bottom bands span the full width of source, the side bands only the rows of the
        // clipped rect, so the pieces do not overlap. Example: source FromLTRB(0,0,10,10) minus
        // (2,3,5,6) gives top (0,0,10,2), bottom (0,7,10,10), left (0,3,1,6) and right (6,3,10,6).
        if (source.Top < rect.Top)
        {
            Rectangle top = Rectangle.FromLTRB(
                source.Left, source.Top, source.Right, rect.Top - 1);
            rects.Add(top);
        }

        if (source.Bottom > rect.Bottom)
        {
            Rectangle bottom = Rectangle.FromLTRB(
                source.Left, rect.Bottom + 1, source.Right, source.Bottom);
            rects.Add(bottom);
        }

        if (source.Left < rect.Left)
        {
            Rectangle left = Rectangle.FromLTRB(source.Left, rect.Top, rect.Left - 1, rect.Bottom);
            rects.Add(left);
        }

        if (source.Right > rect.Right)
        {
            Rectangle right = Rectangle.FromLTRB(
                rect.Right + 1, rect.Top, source.Right, rect.Bottom);
            rects.Add(right);
        }

        return rects;
    }
    #endregion

    #region Join
    /// <summary>
    /// Joins rectangles that share a top and bottom row and touch side by side, then those that
    /// share columns and touch top to bottom.
    /// </summary>
    public void Normalize()
    {
        JoinImpl(GetY, GetX, MergeHorizontal);
        JoinImpl(GetX, GetY, MergeVertical);
    }

    /// <summary>
    /// Join rectangles.
    /// </summary>
    /// <param name="serch">Grouping key function.</param>
    /// <param name="search2">Sorting key function.</param>
    /// <param name="join">Join function.</param>
    private void JoinImpl(RectangleKeySelector serch, RectangleKeySelector search2, RectangleListMerger join)
    {
        // Nothing to join for zero or one rectangle.
        if (m_lstRects.Count <= 1)
            return;

        int count = m_lstRects.Count;
        int old_count;
        // Repeats grouping and joining until a pass leaves the number of rectangles unchanged.
        do
        {
            old_count = count;

            SortedDictionary<int, SortedList<int, Rectangle>> dict =
                Sort(serch, search2);

            // The list is cleared only after Sort has copied every rectangle into the dictionary;
            // if Sort throws, the list is left intact.
            Clear();

            JoinImpl(dict, join);

            count = m_lstRects.Count;
        }
        while (old_count != count);
    }

    /// <summary>
    /// Joins rectangles of each group and adds them to the collection.
    /// </summary>
    /// <param name="dict">Grouped rectangles.</param>
    /// <param name="join">Join function.</param>
    private void JoinImpl(SortedDictionary<int, SortedList<int, Rectangle>> dict, RectangleListMerger join)
    {
        // Groups are processed in ascending key order, and each group's rectangles arrive sorted
        // by the second key, which the merge functions rely on.
        foreach (int key in dict.Keys)
        {
            IList<Rectangle> lst1 = dict[key].Values;

            lst1 = join(lst1);
            for (int i = 0, count = lst1.Count; i < count; ++i)
                Add(lst1[i]);
        }
    }

    /// <summary>
    /// Obtains Y from rectangle.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    /// <returns>Rectangles y.</returns>
    private int GetY(Rectangle rect)
    {
        return rect.Top;
    }

    /// <summary>
    /// Obtains X from rectangle.
    /// </summary>
    /// <param name="rect">Rectangle.</param>
    /// <returns>Rectangles x.</returns>
    private int GetX(Rectangle rect)
    {
        return rect.Left;
    }

    /// <summary>
    /// Groups rectangles by first key and sorts them by second key.
    /// </summary>
    /// <param name="serch">Grouping key function.</param>
    /// <param name="search2">Sorting key function.</param>
    /// <returns>Sorted dictionary with rectangle ranges.</returns>
    private SortedDictionary<int, SortedList<int, Rectangle>> Sort(
        RectangleKeySelector serch, RectangleKeySelector search2)
    {
        SortedDictionary<int, SortedList<int, Rectangle>> ret =
            new SortedDictionary<int, SortedList<int, Rectangle>>();

        for (int i = 0, count = m_lstRects.Count; i < count; ++i)
        {
            Rectangle rect = m_lstRects[i];

            int key = serch(rect);

            SortedList<int, Rectangle> lst;

            if (ret.TryGetValue(key, out lst) == false)
            {
                lst = new SortedList<int, Rectangle>();
                ret.Add(key, lst);
            }

            // SortedList.Add throws ArgumentException when two rectangles share both keys, for
            // example the same Top and Left in the horizontal pass.
            lst.Add(search2(rect), rect);
        }

        return ret;
    }

    /// <summary>
    /// Walks a list sorted by Left and extends the last result while the next rectangle has the
    /// same Top and Bottom and begins one column after its Right. Example: (0,2,3,5) and (4,2,7,5)
    /// in LTRB form become (0,2,7,5). A null or empty list is returned as is.
    /// </summary>
    private IList<Rectangle> MergeHorizontal(IList<Rectangle> lst)
    {
        if (lst == null || lst.Count == 0)
            return lst;

        List<Rectangle> result = new List<Rectangle>();
        result.Add(lst[0]);

        int last;

        for (int i = 1, count = lst.Count; i < count; ++i)
        {
            last = result.Count - 1;
            Rectangle latest = result[last];
            Rectangle curr = lst[i];

            if (latest.Top == curr.Top &&
                latest.Bottom == curr.Bottom &&
                latest.Right + 1 == curr.Left)
            {
                latest = Rectangle.FromLTRB(latest.Left, latest.Top,
                    curr.Right, latest.Bottom);

                result[last] = latest;
            }
            else
            {
                result.Add(curr);
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk on a list sorted by Top: the next rectangle joins when it has the same Left and
    /// Right and begins one row after the last result's Bottom.
    /// </summary>
    private IList<Rectangle> MergeVertical(IList<Rectangle> lst)
    {
        if (lst == null || lst.Count == 0)
            return lst;

        List<Rectangle> result = new List<Rectangle>();
        result.Add(lst[0]);

        int last;

        for (int i = 1, count = lst.Count; i < count; ++i)
        {
            last = result.Count - 1;
            Rectangle latest = result[last];
            Rectangle curr = lst[i];

            if (latest.Left == curr.Left &&
                latest.Right == curr.Right &&
                latest.Bottom + 1 == curr.Top)
            {
                latest = Rectangle.FromLTRB(latest.Left, latest.Top,
                    curr.Right, curr.Bottom);

                result[last] = latest;
            }
            else
            {
                result.Add(curr);
            }
        }
        return result;
    }
    #endregion

    #region Public methods

    #region Offsets

    /// <summary>
    /// Offsets all ranges in this collection.
    /// </summary>
    /// <param name="rowOffset">Row offset value.</param>
    /// <param name="columnOffset">Column offset value.</param>
    /// <param name="thisWorkBook">The workbook object.</param>
    internal void OffsetAll(int rowOffset, int columnOffset, XlsWorkbook thisWorkBook)
    {
        // Shifts every rectangle by columnOffset along X and rowOffset along Y, then clips it to
        // the workbook's MaxRowCount and MaxColumnCount; only these upper bounds are applied.
        for (int i = 0, count = m_lstRects.Count; i < count; ++i)
        {
            Rectangle rng = m_lstRects[i];
            rng.Offset(columnOffset, rowOffset);

            if (rng.Y >= thisWorkBook.MaxRowCount)
            {
                rng.Y = thisWorkBook.MaxRowCount - 1;
            }
            if (rng.Bottom >= thisWorkBook.MaxRowCount)
            {
                // Shrinks the block so Bottom ends at MaxRowCount - 1. Example with MaxRowCount
                // 100: Y 95, Height 10 gives Bottom 105, so Height drops by 6 to 4. A block moved
                // wholly past the end, say Y 120 and Height 5, is first set to Y 99 and then
                // reduced to Height 0.
                rng.Height -= rng.Bottom - thisWorkBook.MaxRowCount + 1;
            }

            if (rng.X >= thisWorkBook.MaxColumnCount)
            {
                rng.X = thisWorkBook.MaxColumnCount - 1;
            }
            if (rng.Right >= thisWorkBook.MaxColumnCount)
            {
                rng.Width -= rng.Right - thisWorkBook.MaxColumnCount + 1;
            }

            // Rectangle is a struct, so the adjusted copy must be written back.
            m_lstRects[i] = rng;
        }
    }
    #endregion

    #region Delete

    /// <summary>
    /// Removes all rectangles starting at the specified index.
    /// </summary>
    public void Delete(int index)
    {
        // An index at or past Count does nothing; a negative index passes this test and makes
        // RemoveRange throw ArgumentOutOfRangeException.
        if (m_lstRects.Count > index)
        {
            m_lstRects.RemoveRange(index, m_lstRects.Count - index);
        }
    }
    #endregion

    #endregion

    #region Private fields

    /// <summary>
    /// Initial capacity for Subtract's result, which has at most a top, bottom, left and right
    /// piece.
    /// </summary>
    private const int MaxSubtractParts = 4;

    private List<Rectangle> m_lstRects;

    /// <summary>
    /// Picks the grouping or sorting key used by Sort; GetY and GetX are the two selectors.
    /// </summary>
    private delegate int RectangleKeySelector(Rectangle rect);
    /// <summary>
    /// Joins a sorted group into fewer rectangles; MergeHorizontal and MergeVertical implement it.
    /// </summary>
    private delegate IList<Rectangle> RectangleListMerger(IList<Rectangle> rects);

    #endregion
}
