/*
 * Keeps one row's cells in an ArrayList, together with a packed options word and a height stored
 * in twentieths. The lookups use binary search and assume the cells ascend by Column().
 * InsertEvent and GetOrCreateEvent keep that order when they create cells, while AddEvent and
 * AddNewEvent only append. Additions and removals adjust the CellTotal of a CellRunList so it
 * matches the stored cells. Format methods resolve the index held in the upper half of options
 * through Owner().Records(), falling back to rhx() when flag 128 is clear or the index is out of
 * range. The CopyFrom overloads and Apply move that formatting between rows and cells, remapping
 * indices when the records differ.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents a row of cells in a spreadsheet worksheet.
/// </summary>
[DefaultMember("Item")]
internal partial class Track
{
    /// <summary>
    /// 983296 is (15 &lt;&lt; 16) | 256, so the upper half reads as 15, while flags 16, 32, 64 and
    /// 128 and the low four bits all start clear.
    /// </summary>
    private const int DEFAULT_XF_INDEX = 983296;

    /// <summary>
    /// Holds Cell objects, and the searches below need them sorted by ascending Column().
    /// </summary>
    private ArrayList cells;
    /// <summary>
    /// The row number that is passed to every Cell this class creates and that Id() returns.
    /// </summary>
    internal int channel;
    /// <summary>
    /// Height in twentieths, so Duration and Beats divide it by 20, and SetLength caps it at 8190.
    /// </summary>
    private short width;
    private bool hidden;
    /// <summary>
    /// The CellRunList whose CellTotal most add and remove paths update, and whose Owner supplies
    /// Document(), Zoom and new cells.
    /// </summary>
    internal CellRunList song;
    /// <summary>
    /// Packed word: the upper 16 bits hold a format index, bits 16, 32, 64 and 128 are flags, and
    /// bits 0 to 3 hold Pitch().
    /// </summary>
    private int options = DEFAULT_XF_INDEX;

    /// <summary>
    /// The height is truncated to a short, and the capacity is raised to at least 16.
    /// </summary>
    internal Track(int row, CellRunList runs, double height, int capacity)
    {
        channel = row;
        width = (short)height;
        song = runs;
        if (capacity < 16)
        {
            capacity = 16;
        }
        cells = new ArrayList(capacity);
    }

    /// <summary>
    /// The options word starts at the default, and SetEnabled then clears or sets bit 64 in it.
    /// </summary>
    internal Track(int row, CellRunList runs, double height, bool enabled)
    {
        channel = row;
        width = (short)height;
        song = runs;
        cells = new ArrayList(16);
        SetEnabled(enabled);
    }

    /// <summary>
    /// Leaves channel and width at 0 and reserves room for one cell.
    /// </summary>
    internal Track(CellRunList runs)
    {
        song = runs;
        cells = new ArrayList(1);
    }

    /// <summary>
    /// Gets the number of cells in run.
    /// </summary>
    [SpecialName]
    internal int Count()
    {
        return cells.Count;
    }

    /// <summary>
    /// Gets the cells.
    /// </summary>
    [SpecialName]
    internal ArrayList Events()
    {
        return cells;
    }

    /// <summary>
    /// Determines whether cell count is more than 0.
    /// </summary>
    [SpecialName]
    internal bool HasEvents()
    {
        return cells.Count > 0;
    }

    /// <summary>
    /// Removes the cells whose columns lie in the given range.
    /// </summary>
    internal void RemoveRange(int index1, int index2)
    {
        // Records the first and last positions whose column lies in index1..index2. Because
        // columns ascend, every cell between them is also in range, so a single block removal is
        // enough. For columns 1, 3, 5 and 8 with range 2..6, it gets start 1 and end 2, removes 2
        // cells and lowers CellTotal by 2.
        int startIndex = -1;
        int endIndex = -1;

        for (int i = 0; i < Count(); i++)
        {
            Cell cell = GetEvent(i);
            if (cell.Column() >= index1 && cell.Column() <= index2)
            {
                if (startIndex == -1)
                {
                    startIndex = i;
                }
                endIndex = i;
            }
        }

        if (startIndex != -1)
        {
            Owner().Document().aday();
            cells.RemoveRange(startIndex, endIndex - startIndex + 1);
            song.CellTotal -= endIndex - startIndex + 1;
        }
    }

    /// <summary>
    /// Clears range of cells.
    /// </summary>
    /// <param name="startIndex">The start index.</param>
    /// <param name="count">The number of cells.</param>
    internal void RemoveSpan(int startIndex, int count)
    {
        // Takes list positions rather than columns, and lowers CellTotal by exactly count.
        Owner().Document().aday();
        cells.RemoveRange(startIndex, count);
        song.CellTotal -= count;
    }

    /// <summary>
    /// Clears the specified cell.
    /// </summary>
    /// <param name="index">The index.</param>
    internal void RemoveEventAt(int index)
    {
        // The cell is detached only when adaa is true, and it is removed from the list and the
        // total either way.
        if (Owner().Document().adaa)
        {
            ((Cell)cells[index]).DetachFromSheet();
        }

        cells.RemoveAt(index);
        song.CellTotal--;
    }

    /// <summary>
    /// Clear this instance.
    /// </summary>
    internal void Clear()
    {
        Owner().Document().aday();
        // Subtracts before clearing, because Count drops to zero once the list is cleared.
        song.CellTotal -= cells.Count;
        cells.Clear();
    }

    /// <summary>
    /// Gets the index.
    /// </summary>
    /// <param name="cellRow">The cell row.</param>
    internal int FindIndex(int cellRow)
    {
        // Binary search that compares cellRow with each Column() and returns the position of the
        // match, or -1 when there is none.
        int mid;
        int index;
        int value;

        if (cells.Count == 0)
        {
            return -1;
        }

        index = cells.Count - 1;
        int low = 0;

        while (low <= index)
        {
            mid = (low + index) / 2;
            // A positive difference means the target lies in the upper half, and a negative one
            // means the lower half.
            value = cellRow - ((Cell)cells[mid]).Column();

            if (value > 0)
            {
                low = mid + 1;
            }
            else if (value == 0)
            {
                return mid;
            }
            else
            {
                index = mid - 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Gets the cell.
    /// </summary>
    /// <param name="index">The index.</param>
    public Cell GetEvent(int index)
    {
        return (Cell)cells[index];
    }

    /// <summary>
    /// Adds the cells.
    /// </summary>
    /// <param name="index">The index.</param>
    internal Cell AddNewEvent(int index)
    {
        // Appends without a search and without touching CellTotal, so the caller must supply a
        // column past the last one and keep the count right.
        Cell cell = new Cell(channel, (short)index, song.Owner);
        cells.Add(cell);
        return cell;
    }

    /// <summary>
    /// Adds the cell.
    /// </summary>
    /// <param name="cellRecord">The cell.</param>
    internal void AddEvent(Cell cellRecord)
    {
        cells.Add(cellRecord);
    }

    /// <summary>
    /// Determines whether all cells are empty.
    /// </summary>
    [SpecialName]
    public bool IsValid()
    {
        // Returns true for an empty row, and otherwise returns true only if every cell reports
        // IsEmptyString().
        for (int i = 0; i < cells.Count; i++)
        {
            Cell cell = (Cell)cells[i];
            if (!cell.IsEmptyString())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Gets the cell record.
    /// </summary>
    [SpecialName]
    public Cell GetItem(int index)
    {
        // Resets the cursor of song, then finds or creates the cell and counts any new one.
        song.ResetCursor();
        return InsertEvent(index, false, true);
    }

    public IEnumerator GetEnumerator()
    {
        return new ItemEnumerator(this);
    }

    /// <summary>
    /// Finds the cell at column index. When isRange is true it only looks and returns null on a
    /// miss. Otherwise it creates and inserts the cell in order, and isDivide decides whether
    /// CellTotal grows.
    /// </summary>
    internal Cell InsertEvent(int index, bool isRange, bool isDivide)
    {
        Cell cellRecord;
        int middle = -1;
        int start = 0;
        int end = cells.Count - 1;

        // Fast path: an empty row, or a column beyond the last cell, means the new cell belongs at
        // the end.
        if (cells.Count == 0 || index > ((Cell)cells[end]).Column())
        {
            if (isRange)
            {
                return null;
            }

            cellRecord = new Cell(channel, (short)index, song.Owner);
            cells.Add(cellRecord);

            if (isDivide)
            {
                song.CellTotal++;
            }
            return cellRecord;
        }

        while (start <= end)
        {
            middle = (start + end) / 2;
            Cell startCell = (Cell)cells[middle];

            if (startCell.Column() == index)
            {
                return startCell;
            }

            if (startCell.Column() <= index)
            {
                start = middle + 1;
            }
            else
            {
                end = middle - 1;
            }
        }

        if (isRange)
        {
            return null;
        }

        // Once the loop ends, middle is the last position probed, and the new cell goes after it
        // when its column is larger. Inserting 4 into columns 2 and 6 probes position 0 and then
        // position 1, ends with middle at 1, and inserts there to give 2, 4, 6.
        if (index > ((Cell)cells[middle]).Column())
        {
            middle++;
        }

        cellRecord = new Cell(channel, (short)index, song.Owner);
        cells.Insert(middle, cellRecord);

        if (isDivide)
        {
            song.CellTotal++;
        }

        return cellRecord;
    }

    /// <summary>
    /// Returns the position of column, or -(insertion point) - 1 when it is absent. The early exits
    /// and the clamp of high to column hold only when columns are distinct and non-negative, so
    /// that column c cannot sit later than position c.
    /// </summary>
    internal int BinarySearchEvent(int column, int low, int high)
    {
        if (low > column || cells.Count == 0)
        {
            return -low - 1;
        }

        int value = ((Cell)cells[low]).Column();
        if (value == column)
        {
            return low;
        }
        if (value > column)
        {
            return -low - 1;
        }

        if (high > column)
        {
            high = column;
        }
        if (low == high)
        {
            // Here cells[low] is below column and is the only candidate left, so the insertion
            // point is high + 1, encoded as -high - 2.
            return -high - 2;
        }

        value = ((Cell)cells[high]).Column();
        if (value == column)
        {
            return high;
        }
        if (value < column)
        {
            return -high - 2;
        }

        low++;
        high--;
        if (high < low)
        {
            return -low - 1;
        }

        int middle = -1;
        while (low <= high)
        {
            middle = (low + high) / 2;
            value = ((Cell)cells[middle]).Column();

            if (value == column)
            {
                return middle;
            }

            if (value <= column)
            {
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }

        // When the loop ends, low is the insertion point. If the last probe sat below it, middle
        // is moved up to match, and the result is encoded as -middle - 1.
        if (middle < low)
        {
            middle++;
        }
        return -middle - 1;
    }

    /// <summary>
    /// Same as GetItem except that it leaves the cursor alone.
    /// </summary>
    internal Cell FindEvent(int index)
    {
        return InsertEvent(index, false, true);
    }

    /// <summary>
    /// Gets the cell record.
    /// </summary>
    internal Cell GetOrCreateEvent(CellRunList runs, int index, bool isRange, bool isDivide, bool isRowRange, int block)
    {
        // Unlike InsertEvent, it always adds to the CellTotal of runs when it creates a cell. In
        // this method isDivide triggers WriteCellToBlock, and isRowRange shifts the cursor of
        // runs.
        Cell cellRecord;

        if (cells.Count == 0)
        {
            if (isRange)
            {
                return null;
            }

            cellRecord = new Cell(channel, (short)index, runs.Owner);
            cells.Add(cellRecord);
            runs.CellTotal++;

            if (isDivide)
            {
                runs.WriteCellToBlock(cellRecord, this);
            }

            // A cell created in a block before CursorBlock moves CursorRow forward by one.
            if (isRowRange && block < runs.CursorBlock)
            {
                runs.CursorRow++;
            }
            return cellRecord;
        }

        int end = cells.Count - 1;
        Cell cr = (Cell)cells[end];

        // Checks the last cell first so that appends and exact hits at the end skip the search.
        if (index == cr.Column())
        {
            return cr;
        }

        if (index > cr.Column())
        {
            if (isRange)
            {
                return null;
            }

            cellRecord = new Cell(channel, (short)index, song.Owner);
            cells.Add(cellRecord);
            runs.CellTotal++;

            if (isDivide)
            {
                runs.WriteCellToBlock(cellRecord, this);
            }

            if (isRowRange && block < runs.CursorBlock)
            {
                runs.CursorRow++;
            }
            return cellRecord;
        }

        int start = 0;
        int middle = -1;

        while (start <= end)
        {
            middle = (start + end) / 2;
            cr = (Cell)cells[middle];

            if (cr.Column() == index)
            {
                return cr;
            }

            if (cr.Column() <= index)
            {
                start = middle + 1;
            }
            else
            {
                end = middle - 1;
            }
        }

        if (isRange)
        {
            return null;
        }

        if (index > ((Cell)cells[middle]).Column())
        {
            middle++;
        }

        cellRecord = new Cell(channel, (short)index, song.Owner);
        cells.Insert(middle, cellRecord);
        runs.CellTotal++;

        if (isDivide)
        {
            runs.WriteCellToBlock(cellRecord, this);
        }

        // When the insertion lands in the cursor's own block at or before CursorCell, CursorRow
        // and CursorCell both move up by one, matching the cell that Insert shifted.
        if (isRowRange)
        {
            if (block < runs.CursorBlock)
            {
                runs.CursorRow++;
            }
            else if (block == runs.CursorBlock && middle <= runs.CursorCell)
            {
                runs.CursorRow++;
                runs.CursorCell++;
            }
        }

        return cellRecord;
    }

    public Cell FindEventAtOrAfter(int index)
    {
        // Returns only an exact match or null. It never creates a cell and never changes
        // CellTotal.
        return InsertEvent(index, true, false);
    }

    [SpecialName]
    internal int Channel()
    {
        // Channel() and SetChannel read and write the whole packed options word, not the channel
        // field.
        return options;
    }

    [SpecialName]
    internal void SetChannel(int value)
    {
        options = value;
    }

    [SpecialName]
    internal int Velocity()
    {
        // Returns 15 while flag 128 is clear. The long mask makes the shift act on a long, so a
        // negative options still gives 0..65535.
        if (!HasPitch())
        {
            return 15;
        }
        return (int)((options & 0xFFFF0000L) >> 16);
    }

    [SpecialName]
    internal void SetVelocity(int value)
    {
        // Replaces the upper half, with -1 mapped to 15. It sets flag 128 only when that flag is
        // clear and the value is not 15, and it never clears the flag. Starting from the default,
        // SetVelocity(3) gives 3 << 16 | 256 | 128.
        options &= 0xFFFF;
        if (value == -1)
        {
            value = 15;
        }
        options |= value << 16;
        if (!HasPitch())
        {
            SetPitchFlag(value != 15);
        }
    }

    internal void SetLength(ushort value)
    {
        width = (short)value;
        if (width > 8190)
        {
            width = 8190;
        }
    }

    [SpecialName]
    internal ushort Length()
    {
        return (ushort)width;
    }

    [SpecialName]
    internal void SetWidth(ushort value)
    {
        // A zero sets flag 32 and leaves width as it is. A nonzero value clears the flag first,
        // and since that may load width from Zoom, the value is stored afterwards.
        if (value > 0)
        {
            SetSelected(false);
            width = (short)value;
            return;
        }
        SetSelected(true);
    }

    [SpecialName]
    internal bool IsLocked()
    {
        return hidden;
    }

    [SpecialName]
    internal void SetLocked(bool value)
    {
        hidden = value;
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    [SpecialName]
    public double Duration()
    {
        // Flag 32 forces 0. Otherwise a width of 300 gives 15.0.
        if (IsSelected())
        {
            return 0d;
        }
        return width / 20d;
    }

    /// <summary>
    /// Sets the height.
    /// </summary>
    [SpecialName]
    public void SetDuration(double value)
    {
        // Rounds value * 20 to the nearest twentieth, so 15 gives 300. A value of zero or less
        // also sets flag 32, while a positive value leaves that flag alone. Every call sets bit
        // 64, which makes IsEnabled false.
        if (value <= 0d)
        {
            SetSelected(true);
        }
        width = (short)(value * 20d + 0.5);
        SetEnabled(false);
    }

    [SpecialName]
    public bool IsSelected()
    {
        return (options & 32) != 0;
    }

    [SpecialName]
    public void SetSelected(bool value)
    {
        if (value)
        {
            options |= 32;
            return;
        }

        // When flag 32 is cleared on a row with no stored width, the width is taken from Zoom so
        // that Duration does not return 0.
        options &= ~32;
        if (width == 0)
        {
            width = (short)song.Owner.Zoom;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this row is collapsed.
    /// </summary>
    /// <value><c>true</c> if collapsed; otherwise, <c>false</c>.</value>
    [SpecialName]
    internal bool IsHighlighted()
    {
        return (options & 16) != 0;
    }

    /// <summary>
    /// Sets the collapsed.
    /// </summary>
    [SpecialName]
    internal void SetHighlighted(bool value)
    {
        if (value)
        {
            options |= 16;
            return;
        }
        options &= ~16;
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    [SpecialName]
    internal double Beats()
    {
        // Unlike Duration, this ignores flag 32.
        return Length() / 20d;
    }

    [SpecialName]
    internal bool HasPitch()
    {
        return (options & 128) != 0;
    }

    [SpecialName]
    internal void SetPitchFlag(bool value)
    {
        if (value)
        {
            options |= 128;
            return;
        }
        options &= ~128;
    }

    internal void ResetFormat()
    {
        // Restores the default options word, which drops any format index, and takes the width
        // from ZoomRounded.
        width = (short)song.Owner.ZoomRounded;
        options = DEFAULT_XF_INDEX;
    }

    [SpecialName]
    public int Id()
    {
        return channel;
    }

    internal void SetId(int value)
    {
        channel = value;
    }

    [SpecialName]
    internal byte Pitch()
    {
        // The low four bits, which Octave() also returns.
        return (byte)(options & 15);
    }

    [SpecialName]
    internal void SetPitch(byte value)
    {
        // Only bits 0 to 3 are cleared before the OR, so the value must fit in 0..15 to leave the
        // flags untouched.
        options &= ~15;
        options |= value;
    }

    [SpecialName]
    public byte Octave()
    {
        return Pitch();
    }

    [SpecialName]
    public bool IsEnabled()
    {
        // The sense is inverted: a clear bit 64 means enabled.
        return (options & 64) == 0;
    }

    [SpecialName]
    public void SetEnabled(bool value)
    {
        if (value)
        {
            options &= ~64;
            return;
        }
        options |= 64;
    }

    /// <summary>
    /// Gets the style.
    /// </summary>
    [SpecialName]
    public CellFormat7 CopySelection()
    {
        // Builds a new CellFormat7. It attaches that object to the indexed record when flag 128 is
        // set and the index is below rhv().Count, and otherwise fills it from rhx().
        CellFormat7 style = new CellFormat7(Owner().Records());

        if (HasPitch())
        {
            int index = Velocity();
            if (index < Owner().Records().rhv().Count)
            {
                style.AttachTo(Owner().Records(), index);
                return style;
            }
        }

        style.CopyFrom(Owner().Records().rhx());
        return style;
    }

    internal void SetFormat(CellFormat7 style)
    {
        // The flag is set first, so HasPitch stays true even when rfl returns 15.
        SetPitchFlag(true);
        SetVelocity(Owner().Records().rfl(style));
    }

    internal CellFormat7 GetSelectionEvent()
    {
        // Uses the same fallback as CopySelection but returns what rhv().yqz(index) or rhx()
        // gives, without building a new CellFormat7.
        if (HasPitch())
        {
            int index = Velocity();
            if (index < Owner().Records().rhv().Count)
            {
                return Owner().Records().rhv().yqz(index);
            }
        }
        return Owner().Records().rhx();
    }

    [SpecialName]
    internal bool HasSelection()
    {
        // True only when flag 128 is set and the index differs from 15.
        if (HasPitch())
        {
            return Velocity() != 15;
        }
        return false;
    }

    internal void CopyFrom(Track source)
    {
        // Copies the raw options first. The index is remapped through rfl only when the source has
        // one and its Records() differ from this row's.
        options = source.options;

        if (source.HasSelection() && !ReferenceEquals(Owner().Records(), source.Owner().Records()))
        {
            SetVelocity(Owner().Records().rfl(source.GetSelectionEvent()));
        }

        width = source.width;
    }

    [SpecialName]
    internal Worksheet2 Owner()
    {
        // Reached through song.Owner.Document(), so song must be set before any format or removal
        // method runs.
        return song.Owner.Document();
    }

    internal void CopyFrom(Track source, PropertyBag bag)
    {
        // bag.LocalTable maps a source index to a local index, so each distinct index is converted
        // once per bag. A detached bag, or shared records, keeps the index unchanged, and a null
        // source style falls back to 15.
        options = source.options;

        if (source.HasSelection())
        {
            if (bag.IsDetached || ReferenceEquals(Owner().Records(), source.Owner().Records()))
            {
                SetVelocity(source.Velocity());
            }
            else if (bag.LocalTable[source.Velocity()] != null)
            {
                SetVelocity((int)bag.LocalTable[source.Velocity()]);
            }
            else
            {
                int index = source.Velocity();
                CellFormat7 style = source.GetSelectionEvent();

                if (style != null)
                {
                    SetVelocity(Owner().Records().rfl(style));
                }
                else
                {
                    SetVelocity(15);
                }

                bag.LocalTable.Add(index, Velocity());
            }
        }

        width = source.width;
    }

    [SpecialName]
    internal int FirstTime()
    {
        // An empty row gives 0, the same value as a row whose first cell is at column 0.
        if (Count() == 0)
        {
            return 0;
        }
        return ((Cell)cells[0]).Column();
    }

    [SpecialName]
    internal int LastTime()
    {
        if (Count() == 0)
        {
            return 0;
        }
        return ((Cell)cells[Count() - 1]).Column();
    }

    [SpecialName]
    public Cell FirstEvent()
    {
        if (Count() == 0)
        {
            return null;
        }
        return (Cell)cells[0];
    }

    [SpecialName]
    public Cell LastEvent()
    {
        if (Count() == 0)
        {
            return null;
        }
        return (Cell)cells[Count() - 1];
    }

    /// <summary>
    /// Gets the last cell that is not empty.
    /// </summary>
    [SpecialName]
    public Cell PreviousEvent()
    {
        if (Count() == 0)
        {
            return null;
        }

        // Scans back from the end and returns the last cell that is not empty, or null if every
        // cell is empty.
        for (int i = Count() - 1; i >= 0; i--)
        {
            Cell cell = (Cell)cells[i];
            if (!cell.IsEmptyString())
            {
                return cell;
            }
        }

        return null;
    }

    /// <summary>
    /// With Flag1, the new format replaces the row format and every cell gets its index. Otherwise
    /// each cell's style is merged with format through CopyStyleFlags. The hashtable maps an old
    /// index to its new one, so cells that share a format are converted only once. Valid
    /// FormatTable entries for which GetCellOrCreate returns null then get a cell from
    /// GetCellFlagged and the same conversion. Last, the row format is merged.
    /// </summary>
    public virtual void Apply(CellFormat7 format, FlagSet2 flags)
    {
        Allocator allocator = song.Owner;
        EntryList3 table = allocator.FormatTable();

        if (flags.Flag1)
        {
            SetFormat(format);
            int index = Velocity();
            for (int i = 0; i < cells.Count; i++)
            {
                Cell cell = (Cell)cells[i];
                cell.SetState(index);
            }
            return;
        }

        Hashtable converted = new Hashtable();
        CellFormat7 style;

        for (int i = 0; i < cells.Count; i++)
        {
            Cell cell = (Cell)cells[i];
            int key = cell.ComputeIndex();

            if (converted[key] != null)
            {
                cell.SetState((int)converted[key]);
            }
            else
            {
                style = cell.CreateCellRange();
                SpreadsheetUtilities.CopyStyleFlags(format, style, flags);
                cell.CompareKey(style);
                converted.Add(key, cell.ComputeIndex());
            }
        }

        for (int i = 0; i < table.Count; i++)
        {
            AttributeValue entry = table.ReadEntry(i);
            if (!entry.IsHandleValid())
            {
                continue;
            }

            Cell cell = allocator.GetCellOrCreate(channel, entry.GetCode());
            if (cell != null)
            {
                continue;
            }

            cell = allocator.GetCellFlagged(channel, entry.GetCode(), false);
            int key = cell.ComputeIndex();

            if (converted[key] != null)
            {
                cell.SetState((int)converted[key]);
            }
            else
            {
                style = cell.CreateCellRange();
                SpreadsheetUtilities.CopyStyleFlags(format, style, flags);
                cell.CompareKey(style);
                converted[key] = cell.ComputeIndex();
            }
        }

        style = CopySelection();
        SpreadsheetUtilities.CopyStyleFlags(format, style, flags);
        SetFormat(style);
    }

    internal bool Equals3(Track other)
    {
        // A null other counts as equal when this row has no format index of its own. Otherwise the
        // resolved formats are compared with Equals.
        if (other == null)
        {
            return !HasSelection();
        }
        return GetSelectionEvent().Equals(other.GetSelectionEvent());
    }
}
