/*
 * Groups layout items into rows by vertical position and keeps a row and item cursor for walking
 * them. Rows are a list of lists. InsertItem scans rows from the top with the cursor and matches
 * an item to a row by start Y or bounds Y. Inside a matched row it places the item left to right
 * by start X; an unmatched item gets a new row above or below. The cursor indices are shared
 * state, so InsertItem and the Bounds getter bracket their scans with SavePosition and
 * RestorePosition to keep a caller's position. Cleanup methods strip image elements, items with
 * particular text and emptied rows, and TotalCost scores gap ratios within rows.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class RowLayout
{
    /// <summary>
    /// Cursor row index; -1 means before the first row.
    /// </summary>
    private int rowIndex;
    /// <summary>
    /// Cursor item index within the current row; -1 means before the first item. After AdvanceItem
    /// fails it is left at the row's Count, which InsertAtCursor relies on to append.
    /// </summary>
    private int itemIndex;
    /// <summary>
    /// Static, so it is shared by every instance; it starts true, which keeps AllowEdits false
    /// until some caller sets it.
    /// </summary>
    private static bool editsDisabled;
    /// <summary>
    /// Text values that RemoveMatchingItems drops; both are produced by PdfNamedAction.b at type
    /// initialization.
    /// </summary>
    private static readonly string skipText;
    private static readonly string skipTextAlt;
    /// <summary>
    /// Vertical tolerance for matching an item's start Y to a row; half of it is also the nudge
    /// given to container items that share a start X.
    /// </summary>
    private static readonly float tolerance;
    /// <summary>
    /// Cached union of item bounds; an empty rectangle tells the Bounds getter to rebuild it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Each element is an ArrayList of LayoutItem2 forming one row, placed top to bottom by
    /// InsertItem.
    /// </summary>
    private readonly ArrayList rows = new ArrayList();
    /// <summary>
    /// Holds saved cursor pairs, row pushed before item, so saves can nest.
    /// </summary>
    private readonly Stack positionStack = new Stack();

    static RowLayout()
    {
        editsDisabled = true;
        skipText = LanvoDex.Actions.PdfNamedAction.b("P法㸘呄䏪䶊伬愰唲却", 5);
        skipTextAlt = LanvoDex.Actions.PdfNamedAction.b("怆混ത䋈䑊䉌", 5);
        tolerance = 0.15f;
    }

    internal RowLayout()
    {
        // Puts the cursor before the first row so the first AdvanceRow lands on row 0.
        this.ResetPosition();
    }

    /// <summary>
    /// Strips every ImageElement2 from every row, then deletes rows left empty, returning true only
    /// if some row was deleted. Indices step back after each RemoveAt so the element that shifted
    /// into the freed slot is still checked.
    /// </summary>
    internal bool RemoveEmptyRows()
    {
        bool flag = false;
        for (int i = 0; i < this.RowCount; i++)
        {
            ArrayList list = (ArrayList) this.rows[i];
            for (int j = 0; j < list.Count; j++)
            {
                if (list[j] is ImageElement2)
                {
                    list.RemoveAt(j);
                    j--;
                }
            }
            if (list.Count == 0)
            {
                this.rows.RemoveAt(i);
                i--;
                flag = true;
            }
        }
        return flag;
    }

    internal void SavePosition()
    {
        this.positionStack.Push(this.rowIndex);
        this.positionStack.Push(this.itemIndex);
    }

    /// <summary>
    /// Pops in the reverse order SavePosition pushed; with no matching save, Stack.Pop throws
    /// InvalidOperationException.
    /// </summary>
    internal void RestorePosition()
    {
        this.itemIndex = (int) this.positionStack.Pop();
        this.rowIndex = (int) this.positionStack.Pop();
    }

    internal void AddRow(ArrayList row)
    {
        this.rows.Add(row);
    }

    internal void AddItem(LayoutItem2 item)
    {
        this.InsertItem(item, false);
    }

    /// <summary>
    /// Places an item by scanning rows from the top with the cursor, which is saved and restored
    /// around the scan. A row matches when AlmostEqual accepts the start Y within tolerance or the
    /// bounds Y within 1.5, and InsertIntoRow then positions it by X. If the item's bounds lie
    /// above the row's first non-image item, it becomes a new row just before that row, so ordered
    /// rows stay ordered. An unmatched item gets a new last row, and the cached bounds grow either
    /// way.
    /// </summary>
    internal void InsertItem(LayoutItem2 item, bool allowMerge)
    {
        this.SavePosition();
        bool flag = false;
        this.ResetPosition();
        while (!flag && this.AdvanceRow())
        {
            // AdvanceItem skips images, so comparisons use the row's first non-image item; a row
            // with none goes to AppendOrRemoveRow.
            if (this.AdvanceItem())
            {
                PointF ef = item.StartPoint;
                if (LayoutGeometry.AlmostEqual(ef.Y, this.Cursor.GetItem().StartPoint.Y, (double) tolerance)
                    || LayoutGeometry.AlmostEqual(item.Bounds.Y, this.Cursor.GetItem().Bounds.Y, 1.5))
                {
                    // Container status of either side is passed on, so an equal start X nudges the
                    // item instead of inserting it at the cursor.
                    bool isContainer = (item is ContainerElement) || (this.Cursor.GetItem() is ContainerElement);
                    this.InsertIntoRow(item, allowMerge, isContainer);
                    flag = true;
                }
                else if (item.Bounds.Y < this.Cursor.GetItem().Bounds.Y)
                {
                    ArrayList list = new ArrayList();
                    list.Add(item);
                    this.rows.Insert(this.rowIndex, list);
                    flag = true;
                }
            }
            else
            {
                // When the row was removed, rowIndex was stepped back, so the next AdvanceRow
                // revisits the same index, which now holds the following row.
                flag = this.AppendOrRemoveRow(item);
            }
        }
        if (!flag)
        {
            this.AddNewRow(item);
        }
        this.ExpandBounds(item);
        this.RestorePosition();
    }

    /// <summary>
    /// Each element is cast with as, so anything that is not a LayoutItem2 arrives at AddItem as
    /// null.
    /// </summary>
    internal void AddItems(ArrayList items)
    {
        foreach (object obj in items)
        {
            this.AddItem(obj as LayoutItem2);
        }
    }

    /// <summary>
    /// Moves to the next row and resets the item index to -1, so AdvanceItem must run before the
    /// cursor item is read. On the last row it returns false and leaves the cursor unchanged.
    /// </summary>
    internal bool AdvanceRow()
    {
        bool flag = this.rowIndex < (this.rows.Count - 1);
        if (flag)
        {
            this.rowIndex++;
            this.itemIndex = -1;
        }
        return flag;
    }

    /// <summary>
    /// Steps the item index forward until it lands on a non-image item and refreshes the cursor
    /// there. On failure the index ends at the row's Count: at index 2 of a three-item row, a
    /// failed call leaves it at 3. With rowIndex -1 it returns false without moving.
    /// </summary>
    internal bool AdvanceItem()
    {
        bool found = false;
        if (this.rowIndex != -1)
        {
            bool hasMore;
            do
            {
                hasMore = this.itemIndex < (((ArrayList) this.rows[this.rowIndex]).Count - 1);
                this.itemIndex++;
                if (hasMore)
                {
                    this.Cursor.Update();
                    if (!(this.Cursor.GetItem() is ImageElement2))
                    {
                        found = true;
                        break;
                    }
                }
            }
            while (hasMore);
        }
        return found;
    }

    /// <summary>
    /// Finds the first row whose first item has exactly the same start Y as the item, with no
    /// tolerance. ArrayList.Remove then drops the first element in that row equal to the item.
    /// </summary>
    internal void RemoveItem(LayoutItem2 item)
    {
        ArrayList list = null;
        int index = 0;
        while (index < this.rows.Count)
        {
            list = (ArrayList) this.rows[index];
            PointF ef = item.StartPoint;
            if (ef.Y != ((LayoutItem2) list[0]).StartPoint.Y)
            {
                index++;
                continue;
            }
            break;
        }
        if (list != null)
        {
            list.Remove(item);
        }
    }

    internal void ResetPosition()
    {
        this.rowIndex = -1;
        this.itemIndex = -1;
    }

    /// <summary>
    /// Leaves the cached bounds and the cursor as they are.
    /// </summary>
    internal void ClearRows()
    {
        this.rows.Clear();
    }

    /// <summary>
    /// Grows the cached bounds to cover the item, taking its bounds outright when the cache is
    /// empty (RectangleF.IsEmpty holds for zero or negative width or height). Width grows before X
    /// moves, so the right edge stays fixed: with X 10, width 20 and an item whose left is 5, width
    /// becomes 25 and X becomes 5, so the right edge stays at 30.
    /// </summary>
    internal void ExpandBounds(LayoutItem2 item)
    {
        RectangleF ef;
        if (this.bounds.IsEmpty)
        {
            this.bounds = item.Bounds;
        }
        else
        {
            ef = item.Bounds;
            if (ef.Left < this.bounds.Left)
            {
                this.bounds.Width += this.bounds.Left - ef.Left;
                ef = item.Bounds;
                this.bounds.X = ef.X;
            }
            ef = item.Bounds;
            if (ef.Right > this.bounds.Right)
            {
                this.bounds.Width += ef.Right - this.bounds.Right;
            }
            ef = item.Bounds;
            if (ef.Top < this.bounds.Top)
            {
                this.bounds.Height += this.bounds.Top - ef.Top;
                ef = item.Bounds;
                this.bounds.Y = ef.Y;
            }
            ef = item.Bounds;
            if (ef.Bottom > this.bounds.Bottom)
            {
                this.bounds.Height += ef.Bottom - this.bounds.Bottom;
            }
        }
    }

    /// <summary>
    /// Recomputes the bounds from scratch as the union of all non-image items, ignoring items with
    /// empty bounds. With no such items the result is empty, so the next Bounds read rebuilds it.
    /// </summary>
    internal void UnionBounds()
    {
        RectangleF ef = new RectangleF();
        foreach (ArrayList list in this.rows)
        {
            foreach (LayoutItem2 item in list)
            {
                if (item is ImageElement2)
                {
                    continue;
                }
                if (ef.IsEmpty)
                {
                    ef = item.Bounds;
                }
                else if (!item.Bounds.IsEmpty)
                {
                    ef = RectangleF.Union(item.Bounds, ef);
                }
            }
        }
        this.bounds = ef;
    }

    /// <summary>
    /// Walks rows and items from the end so RemoveAt never shifts an index still to be visited.
    /// Drops items whose text equals either stored value, deletes rows left empty and writes the
    /// others back through SetRow.
    /// </summary>
    internal bool RemoveMatchingItems()
    {
        bool flag = false;
        int num = this.RowCount - 1;
        while (num >= 0)
        {
            ArrayList list = this.GetRow(num);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if ((((LayoutItem2) list[i]).Text == skipText) || (((LayoutItem2) list[i]).Text == skipTextAlt))
                {
                    list.RemoveAt(i);
                }
            }
            if (list.Count == 0)
            {
                this.rows.RemoveAt(num);
            }
            else
            {
                this.SetRow(num, list);
            }
            num--;
        }
        return flag;
    }

    private void AddNewRow(LayoutItem2 item)
    {
        ArrayList list = new ArrayList();
        list.Add(item);
        this.rows.Add(list);
    }

    /// <summary>
    /// Handles a row with no non-image item. With a single row the item is appended there and
    /// counts as placed. Otherwise that row is removed and rowIndex steps back one, so the caller's
    /// scan continues at the same index.
    /// </summary>
    private bool AppendOrRemoveRow(LayoutItem2 item)
    {
        bool flag = this.rows.Count == 1;
        if (flag)
        {
            ArrayList list = (ArrayList) this.rows[this.rowIndex];
            list.Add(item);
        }
        else
        {
            this.rows.RemoveAt(this.rowIndex);
            this.rowIndex--;
        }
        return flag;
    }

    /// <summary>
    /// Walks the matched row from the cursor item and inserts before the first item whose start X
    /// is greater than the new item's; for a TextBlock, any of its parts can trigger insertion
    /// before the block. An equal start X goes to InsertChecked, or for containers nudges the item
    /// right by tolerance/2 (0.075) and stops, after which it is appended. Falling off the row
    /// appends it, unless merging is allowed and TryMerge joins it into the row's last GuideName.
    /// </summary>
    private void InsertIntoRow(LayoutItem2 item, bool allowMerge, bool isContainer)
    {
        bool inserted = false;
        do
        {
            TextBlock block = this.Cursor.GetItem() as TextBlock;
            if (block != null)
            {
                foreach (LayoutItem part in block)
                {
                    PointF ef2 = item.StartPoint;
                    if (ef2.X < part.GetItem().StartPoint.X)
                    {
                        ArrayList list = (ArrayList) this.rows[this.rowIndex];
                        list.Insert(this.itemIndex, item);
                        return;
                    }
                }
            }
            else
            {
                PointF start = item.StartPoint;
                if (start.X < this.Cursor.GetItem().StartPoint.X)
                {
                    ArrayList list = (ArrayList) this.rows[this.rowIndex];
                    list.Insert(this.itemIndex, item);
                    inserted = true;
                    break;
                }
                start = item.StartPoint;
                if (LayoutGeometry.AlmostEqual(start.X, this.Cursor.GetItem().StartPoint.X))
                {
                    if (!isContainer)
                    {
                        // Counts as inserted even when InsertAtCursor declines to add the item, so
                        // nothing is appended afterwards.
                        this.InsertChecked(item);
                        inserted = true;
                    }
                    else
                    {
                        PointF ef5 = item.StartPoint;
                        ef5.X += tolerance / 2f;
                        item.SetStartPoint(ef5);
                    }
                    break;
                }
            }
        }
        while (this.AdvanceItem());
        if (inserted)
        {
            return;
        }
        // The cursor item index may be past the end here, but rowIndex still names the matched
        // row.
        ArrayList l = (ArrayList) this.rows[this.rowIndex];
        bool merged = false;
        if (allowMerge)
        {
            GuideName last = l[l.Count - 1] as GuideName;
            GuideName next = item as GuideName;
            if ((last != null) && (next != null))
            {
                merged = this.TryMerge(last, next);
            }
            if (merged)
            {
                // Normalize runs on the incoming item after TryMerge has called Merge on the row's
                // last item with it.
                next.Normalize();
            }
        }
        if (!merged)
        {
            l.Add(item);
        }
    }

    /// <summary>
    /// Two null fonts count as equal and one null as unequal; otherwise style, family name and size
    /// must all match exactly.
    /// </summary>
    internal static bool AreEqual(FontMetrics first, FontMetrics second)
    {
        if ((first == null) || (second == null))
        {
            return (first == second);
        }
        return (((first.Style == second.Style) && (first.FamilyName == second.FamilyName)) && (first.Size == second.Size));
    }

    /// <summary>
    /// Tests containment after growing the outer rectangle on every side by 0.5 without a font, or
    /// else by 5% of the font size. Size 12 gives 0.6 per side, so the rectangle grows 1.2 in width
    /// and height.
    /// </summary>
    internal static bool ContainsWithMargin(RectangleF outer, RectangleF inner, FontMetrics font)
    {
        float num;
        if (font == null)
        {
            num = 0.5f;
        }
        else
        {
            num = font.Size * 0.05f;
        }
        RectangleF ef = outer;
        ef.Inflate(num, num);
        return ef.Contains(inner);
    }

    /// <summary>
    /// Merges only when both items share a font and the gap from first's right edge to second's
    /// left edge is under the font's space width; an overlap gives a negative gap and passes. It
    /// also requires that second does not already sit inside first, unless first also sits inside
    /// second.
    /// </summary>
    private bool TryMerge(GuideName first, GuideName second)
    {
        bool flag = false;
        if (AreEqual(first.GetFont(), second.GetFont()))
        {
            RectangleF ef = second.Bounds;
            if ((ef.Left - first.Bounds.Right) < LayoutGeometry.MeasureSpaceWidth(first.GetFont()))
            {
                if (!ContainsWithMargin(first.Bounds, second.Bounds, first.GetFont()) || ContainsWithMargin(second.Bounds, first.Bounds, first.GetFont()))
                {
                    first.Merge(second);
                    flag = true;
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Requires the static AllowEdits switch, which is off by default; with it off, an
    /// InvalidOperationException is thrown.
    /// </summary>
    private void InsertChecked(LayoutItem2 item)
    {
        if (AllowEdits)
        {
            this.InsertAtCursor(item);
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
    }

    /// <summary>
    /// Does nothing for items that IsDistinctFromCurrent rejects. Otherwise it pushes the item
    /// right by 0.025 and advances the cursor while the item's start X still matches the cursor
    /// item, then inserts at itemIndex. If the row runs out, the index is already the row's Count,
    /// so the insertion appends.
    /// </summary>
    private void InsertAtCursor(LayoutItem2 item)
    {
        if (this.IsDistinctFromCurrent(item))
        {
            PointF ef = item.StartPoint;
            while (LayoutGeometry.AlmostEqual(ef.X, this.Cursor.GetItem().StartPoint.X))
            {
                item.SetStartPoint(new PointF(item.StartPoint.X + 0.025f, item.StartPoint.Y));
                if (!this.AdvanceItem())
                {
                    break;
                }
                ef = item.StartPoint;
            }
            ArrayList list = (ArrayList) this.rows[this.rowIndex];
            list.Insert(this.itemIndex, item);
        }
    }

    /// <summary>
    /// Label elements and element collections are never distinct; other items are distinct when
    /// their text differs from the cursor item's text.
    /// </summary>
    private bool IsDistinctFromCurrent(LayoutItem2 item)
    {
        if ((item is LabelElement) || (item is ElementCollection2))
        {
            return false;
        }
        return this.Cursor.GetItem().Text != item.Text;
    }

    internal ArrayList GetRow(int index)
    {
        return (ArrayList) this.rows[index];
    }

    internal void SetRow(int index, ArrayList row)
    {
        this.rows[index] = row;
    }

    /// <summary>
    /// Builds a new LayoutItem from the current indices and this layout on every read, so it
    /// reflects the cursor at that moment.
    /// </summary>
    internal LayoutItem Cursor
    {
        get
        {
            return new LayoutItem(this.rowIndex, this.itemIndex, this);
        }
    }

    internal int RowCount
    {
        get
        {
            return this.rows.Count;
        }
    }

    /// <summary>
    /// Fills an empty cache lazily by walking every non-image item with the cursor, saving and
    /// restoring the caller's position around the walk.
    /// </summary>
    internal RectangleF Bounds
    {
        get
        {
            if (this.bounds.IsEmpty)
            {
                this.SavePosition();
                this.ResetPosition();
                while (this.AdvanceRow())
                {
                    while (this.AdvanceItem())
                    {
                        this.ExpandBounds(this.Cursor.GetItem());
                    }
                }
                this.RestorePosition();
            }
            return this.bounds;
        }
    }

    /// <summary>
    /// Static switch stored inverted in editsDisabled; it gates InsertChecked for every instance.
    /// </summary>
    internal static bool AllowEdits
    {
        get
        {
            return !editsDisabled;
        }
        set
        {
            editsDisabled = !value;
        }
    }

    /// <summary>
    /// Collects the HorizontalGapRatio values below 1.0 for each adjacent pair within each row. It
    /// returns their mean plus 1.8 times their deviation, or 0 when no pair qualifies; a mean of
    /// 0.3 and a deviation of 0.1 give 0.48.
    /// </summary>
    internal double TotalCost
    {
        get
        {
            ArrayList elements = new ArrayList();
            for (int i = 0; i < this.RowCount; i++)
            {
                ArrayList list = (ArrayList) this.rows[i];
                for (int k = 1; k < list.Count; k++)
                {
                    LayoutItem2 previous = (LayoutItem2) list[k - 1];
                    LayoutItem2 current = (LayoutItem2) list[k];
                    double ratio = LayoutGeometry.HorizontalGapRatio(previous, current);
                    if (ratio < 1.0)
                    {
                        elements.Add(ratio);
                    }
                }
            }
            double mean = 0.0;
            double deviation = 0.0;
            if (elements.Count != 0)
            {
                StatisticsHelper.ComputeMeanAndDeviation(elements, out mean, out deviation);
            }
            return (mean + (1.8f * deviation));
        }
    }
}
