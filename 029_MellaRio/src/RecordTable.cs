/*
 * Holds a list of FormulaCell3 records together with a list of RangeBounds rectangles, and tracks
 * the Worksheet2 whose Zoom2 value numbers each new record. Records are created through AddRecord
 * or AddRecordWithId, copied from another table through the CopyFrom variants, or moved into a new
 * table by SplitRecords, which appends that table through the sheet's Subtotals2. Ranges can be
 * added, removed, cut around a rectangle by ExcludeRect, read from bytes by LoadRanges and written
 * by WriteRange. GetTopLeft reduces the ranges to one corner, and UpdateRecords passes that corner
 * to every record.
 */
using System;
using System.Collections;

internal partial class RecordTable
{
    internal RowCollection Book;
    private ArrayList records;
    /// <summary>
    /// Holds RangeBounds objects; SplitRecords gives the split table this same list instance, so
    /// changes through either table show in both.
    /// </summary>
    internal ArrayList Ranges;
    internal bool OptionFlag;
    internal bool IsFiltered;
    /// <summary>
    /// Each added record takes this sheet's current Zoom2 value as its Position, and the sheet
    /// value is then raised by one.
    /// </summary>
    internal Worksheet2 Counter;

    /// <summary>
    /// Takes Book from the argument and Counter from its Owner.
    /// </summary>
    internal RecordTable(RowCollection a){
        Book = a;
        Ranges = new ArrayList(4);
        records = new ArrayList(3);
        OptionFlag = false;
        Counter = a.Owner;
    }

    /// <summary>
    /// Sets only Counter, so Book keeps its default value.
    /// </summary>
    internal RecordTable(Worksheet2 a){
        Ranges = new ArrayList(4);
        records = new ArrayList(3);
        OptionFlag = false;
        Counter = a;
    }

    internal ArrayList Records { get{return records;} }

    public int RecordCount()
    {
        return records.Count;
    }

    public int RangeCount { get{return Ranges.Count;} }

    /// <summary>
    /// Valid indexes run from 0 to RecordCount() - 1; any other index throws ArgumentException with
    /// the index appended to the message.
    /// </summary>
    public FormulaCell3 this[int index]
    {
        get
        {
            if (index < 0 || index >= RecordCount())
            {
                throw new ArgumentException(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("\x62\x92\xb", 15), index));
            }

            return (FormulaCell3)records[index];
        }
    }

    // The record at an index under the names the name collection and the writers give it.
    internal FormulaCell3 GetRecord(int index) { return this[index]; }

    internal FormulaCell3 aygd(int index) { return this[index]; }

    /// <summary>
    /// True as soon as any record's ValueType is one of the four listed kinds; false for an empty
    /// table.
    /// </summary>
    internal bool HasMarkedRecord
    {
        get
        {
            foreach (FormulaCell3 cell in records)
            {
                switch (cell.ValueType)
                {
                    case RecordKind.ContainsText:
                    case RecordKind.NotContainsText:
                    case RecordKind.ContainsBlanks:
                    case RecordKind.ContainsErrors:
                        return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Each source record is copied into a new FormulaCell3 owned by this table with no options,
    /// while Ranges is left as a new empty list.
    /// </summary>
    internal void CopyFrom(RecordTable a){
        OptionFlag = a.OptionFlag;
        Ranges = new ArrayList(a.Ranges.Count);
        records = new ArrayList(a.RecordCount());
        IsFiltered = a.IsFiltered;
        for (int i = 0; i < a.RecordCount(); i++)
        {
            FormulaCell3 o;
            o = new FormulaCell3(this);
            o.CopyFromWithOptions(a[i], null);
            records.Add(o);
        }
    }

    /// <summary>
    /// Same record copy as CopyFrom, but Ranges then holds only the given range.
    /// </summary>
    internal void CopyFromWithRange(RecordTable a, RangeBounds range){
        OptionFlag = a.OptionFlag;
        Ranges = new ArrayList(a.Ranges.Count);
        records = new ArrayList(a.RecordCount());
        IsFiltered = a.IsFiltered;
        Ranges.Add(range);
        for (int i = 0; i < a.RecordCount(); i++)
        {
            FormulaCell3 o;
            o = new FormulaCell3(this);
            o.CopyFromWithOptions(a[i], null);
            records.Add(o);
        }
    }

    internal void CopyFromRanges(RecordTable a, ArrayList ranges){
        OptionFlag = a.OptionFlag;
        Ranges = new ArrayList(a.Ranges.Count);
        records = new ArrayList(a.RecordCount());
        IsFiltered = a.IsFiltered;
        // The given list instance is used as Ranges, replacing the list allocated two lines above.
        Ranges = ranges;
        for (int i = 0; i < a.RecordCount(); i++)
        {
            FormulaCell3 o;
            o = new FormulaCell3(this);
            o.CopyFromWithOptions(a[i], null);
            records.Add(o);
        }
    }

    /// <summary>
    /// Does nothing on an empty table; otherwise index must already exist, since ArrayList's
    /// indexer setter cannot append.
    /// </summary>
    internal void SetRecordAt(FormulaCell3 l, int index){
        if (RecordCount() > 0)
        {
            Records[index] = l;
        }
    }

    /// <summary>
    /// Nothing is split when there is one record, or when every record requires recalc, which
    /// includes an empty table.
    /// </summary>
    internal void SplitRecords(){
        if (RecordCount() == 1)
        {
            return;
        }

        if (HasPendingRecords())
        {
            return;
        }

        // Reached only with a mix, so the split table gets the records that require recalc and
        // this table keeps the rest.
        if (HasEmptyRecords())
        {
            RecordTable split = new RecordTable(Book);
            split.Ranges = Ranges;
            for (int i = 0; i < RecordCount(); i++)
            {
                FormulaCell3 o = new FormulaCell3(split);
                if (this[i].RequiresRecalc())
                {
                    o = this[i];
                    split.records.Add(o);
                    records.RemoveAt(i);
                    // RemoveAt shifts the later records down, so the index steps back to test the
                    // record that moved into slot i.
                    i--;
                }
            }

            Counter.Subtotals2().AppendRow(split);
        }
    }

    /// <summary>
    /// Returns true for an empty table because the loop finds no counterexample.
    /// </summary>
    internal bool HasPendingRecords(){
        foreach (FormulaCell3 l in records)
        {
            if (!l.RequiresRecalc())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True when any record's Rules report colors.
    /// </summary>
    internal bool HasFlaggedRecords(){
        if (RecordCount() > 0)
        {
            foreach (FormulaCell3 l in records)
            {
                if (l.Rules.HasColors())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when at least one record requires recalc; false when empty.
    /// </summary>
    internal bool HasEmptyRecords(){
        if (RecordCount() <= 0)
        {
            return false;
        }

        foreach (FormulaCell3 l in records)
        {
            if (l.RequiresRecalc())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when at least one record has an inline value; false when empty.
    /// </summary>
    internal bool HasRemovableRecords(){
        if (RecordCount() <= 0)
        {
            return false;
        }

        foreach (FormulaCell3 l in records)
        {
            if (l.HasInlineValue())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Records are tested in order and the first decisive one wins, so a DataBar record returns the
    /// argument even if a later record would match.
    /// </summary>
    internal bool ContainsMatchingRecord(bool value){
        if (RecordCount() > 0)
        {
            foreach (FormulaCell3 l in records)
            {
                RecordKind kind = l.ValueType;
                switch (kind)
                {
                    case RecordKind.DataBar:
                        return value;
                    case RecordKind.Formula:
                        if (l.RequiresRecalc())
                        {
                            return true;
                        }

                        if (l.Rules.HasColors())
                        {
                            return true;
                        }

                        break;
                    case RecordKind.ContainsText:
                    case RecordKind.NotContainsText:
                    case RecordKind.BeginsWith:
                    case RecordKind.EndsWith:
                        string text = l.Text;
                        // The text must start with '=' and have at least one more character, so
                        // "=A1" matches and "=" alone does not.
                        if (text != null && text.Length > 1 && text[0] == '=')
                        {
                            return true;
                        }

                        break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike CopyFrom, each range is copied field by field into a new RangeBounds, so later edits
    /// to either table's ranges leave the other untouched, and the options are passed to every
    /// record copy.
    /// </summary>
    internal void CopyWithStyle(RecordTable a, PropertyBag options){
        OptionFlag = a.OptionFlag;
        Ranges = new ArrayList(a.Ranges.Count);
        records = new ArrayList(a.RecordCount());
        IsFiltered = a.IsFiltered;
        foreach (RangeBounds range in a.Ranges)
        {
            RangeBounds copy = new RangeBounds();
            copy.FirstX = range.FirstX;
            copy.FirstY = range.FirstY;
            copy.LastX = range.LastX;
            copy.LastY = range.LastY;
            Ranges.Add(copy);
        }

        for (int i = 0; i < a.RecordCount(); i++)
        {
            FormulaCell3 o;
            o = new FormulaCell3(this);
            o.CopyFromWithOptions(a[i], options);
            records.Add(o);
        }
    }

    /// <summary>
    /// Returns the new record index in slot 0 and the new range index in slot 1.
    /// </summary>
    public int[] AddRangeWithRecord(RangeBounds range, RecordKind kind, PhaseKind phase, string formula, string value){
        int[] result = new int[2];
        result[0] = AddRecord(kind, phase, formula, value);
        result[1] = Ranges.Add(range);
        return result;
    }

    public int AddRange(RangeBounds range){
        int index = Ranges.Add(range);
        // Records refresh their encoded forms only when the first range is added, that is, when
        // the returned index is 0.
        if (index == 0)
        {
            for (int i = 0; i < Records.Count; i++)
            {
                ((FormulaCell3)Records[i]).RefreshEncodedForms();
            }
        }

        return index;
    }

    /// <summary>
    /// Returns the index of the new record, which is always the last one.
    /// </summary>
    public int AddRecord(RecordKind kind, PhaseKind phase, string formula, string value){
        FormulaCell3 o = new FormulaCell3(this);
        o.ValueType = kind;
        o.Kind = phase;
        o.FormulaText = formula;
        o.ValueText = value;
        records.Add(o);
        o.Position = Counter.Zoom2();
        Worksheet2 sheet = Counter;
        sheet.SetZoom(sheet.Zoom2() + 1);
        return records.Count - 1;
    }

    public int AddRecordWithId(RecordKind kind){
        FormulaCell3 o = new FormulaCell3(this);
        o.ValueType = kind;
        o.Position = Counter.Zoom2();
        Worksheet2 sheet = Counter;
        sheet.SetZoom(sheet.Zoom2() + 1);
        return records.Add(o);
    }

    internal int AddRecordItem(FormulaCell3 l){
        return records.Add(l);
    }

    public RangeBounds GetRange(int index){
        CheckRangeIndex(index);
        return (RangeBounds)Ranges[index];
    }

    public void RemoveRange(int index){
        CheckRangeIndex(index);
        Ranges.RemoveAt(index);
    }

    /// <summary>
    /// Removes the rectangle of the given width and height at (x, y) from every range by splitting
    /// each overlapped range into up to four pieces that lie outside it. For example, a range
    /// (0,0)-(9,9) and a rectangle at (3,3) of size 2 by 2 give the pieces x 0-2 and x 5-9 over the
    /// full height, then x 3-4 over y 0-2 and y 5-9. The method returns true when no ranges are
    /// left, including when there were none to begin with.
    /// </summary>
    public bool ExcludeRect(int x, int y, int width, int height){
        if (Ranges == null || Ranges.Count == 0)
        {
            return true;
        }

        RangeBounds rect = new RangeBounds();
        rect.FirstX = x;
        rect.FirstY = y;
        rect.LastX = x + width - 1;
        rect.LastY = y + height - 1;
        // The loop runs backwards from the old last index, so new pieces appended at the end are
        // never visited and RemoveAt(i) never shifts a range that has not yet been tested.
        for (int i = Ranges.Count - 1; i >= 0; i--)
        {
            RangeBounds current = (RangeBounds)Ranges[i];
            bool empty = false;
            RangeBounds cut = IntersectRange(rect, current, out empty);
            if (empty)
            {
                continue;
            }

            if (cut.FirstX > current.FirstX)
            {
                RangeBounds left = new RangeBounds();
                left.FirstX = current.FirstX;
                left.LastX = cut.FirstX - 1;
                left.FirstY = current.FirstY;
                left.LastY = current.LastY;
                Ranges.Add(left);
            }

            if (cut.LastX < current.LastX)
            {
                RangeBounds right = new RangeBounds();
                right.FirstX = cut.LastX + 1;
                right.LastX = current.LastX;
                right.FirstY = current.FirstY;
                right.LastY = current.LastY;
                Ranges.Add(right);
            }

            // The middle column is narrowed first so that the top and bottom pieces only span the
            // cut's columns and do not overlap the left and right pieces.
            current.FirstX = cut.FirstX;
            current.LastX = cut.LastX;
            if (cut.FirstY > current.FirstY)
            {
                RangeBounds top = new RangeBounds();
                top.FirstX = current.FirstX;
                top.LastX = current.LastX;
                top.FirstY = current.FirstY;
                top.LastY = cut.FirstY - 1;
                Ranges.Add(top);
            }

            if (cut.LastY < current.LastY)
            {
                RangeBounds bottom = new RangeBounds();
                bottom.FirstX = current.FirstX;
                bottom.LastX = current.LastX;
                bottom.FirstY = cut.LastY + 1;
                bottom.LastY = current.LastY;
                Ranges.Add(bottom);
            }

            Ranges.RemoveAt(i);
        }

        return Ranges.Count == 0;
    }

    /// <summary>
    /// Takes the larger of the two first coordinates and the smaller of the two last coordinates on
    /// each axis. For example, (0,0)-(5,5) and (3,4)-(9,9) give (3,4)-(5,5), and disjoint ranges
    /// give first values past last values, which sets empty.
    /// </summary>
    internal static RangeBounds IntersectRange(RangeBounds a, RangeBounds b, out bool empty){
        RangeBounds result = new RangeBounds();
        result.FirstX = a.FirstX < b.FirstX ? b.FirstX : a.FirstX;
        result.FirstY = a.FirstY < b.FirstY ? b.FirstY : a.FirstY;
        result.LastX = a.LastX < b.LastX ? a.LastX : b.LastX;
        result.LastY = a.LastY < b.LastY ? a.LastY : b.LastY;
        empty = result.FirstX > result.LastX || result.FirstY > result.LastY;
        return result;
    }

    public void RemoveRecordAt(int index){
        records.RemoveAt(index);
    }

    /// <summary>
    /// Returns true when any record's formula bytes, or its value bytes when its Kind is None or
    /// Custom, pass ContainsMarkerAt against the owner's records.
    /// </summary>
    internal bool IsValid(){
        foreach (FormulaCell3 l in records)
        {
            byte[] bytes = l.FormulaBytes;
            if (bytes != null && SerializerDispatch.ContainsMarkerAt(Book.Owner.Records(), bytes, -1, bytes.Length - 1))
            {
                return true;
            }

            if (l.Kind == PhaseKind.None || l.Kind == PhaseKind.Custom)
            {
                if (l.ValueBytes != null)
                {
                    bytes = l.ValueBytes;
                    if (bytes != null && SerializerDispatch.ContainsMarkerAt(Book.Owner.Records(), bytes, -1, bytes.Length - 1))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The smallest FirstX and the smallest FirstY are found separately, so the result may not be a
    /// corner of any single range; null when there are no ranges.
    /// </summary>
    internal int[] GetTopLeft(){
        int x = 0;
        int y = 0;
        if (Ranges.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < Ranges.Count; i++)
        {
            RangeBounds range = (RangeBounds)Ranges[i];
            if (i == 0)
            {
                x = range.FirstX;
                y = range.FirstY;
            }
            else
            {
                if (x > range.FirstX)
                {
                    x = range.FirstX;
                }

                if (y > range.FirstY)
                {
                    y = range.FirstY;
                }
            }
        }

        int[] result = new int[2];
        result[0] = x;
        result[1] = y;
        return result;
    }

    /// <summary>
    /// Bit 0 of byte 2 sets OptionFlag, and ranges start at byte 14 in 8-byte entries, read while
    /// offset is below end. For example, an end of 30 reads entries at 14 and 22.
    /// </summary>
    internal void LoadRanges(byte[] data, int end){
        OptionFlag = (data[2] & 1) != 0;
        BitConverter.ToInt16(data, 12);
        for (int offset = 14; offset < end; offset += 8)
        {
            RangeBounds range = new RangeBounds();
            // Each entry is laid out as FirstX, LastX, FirstY, LastY at offsets 0, 2, 4 and 6, the
            // same order WriteRange uses.
            range.FirstX = BitConverter.ToUInt16(data, offset);
            range.FirstY = BitConverter.ToUInt16(data, offset + 4);
            range.LastX = BitConverter.ToUInt16(data, offset + 2);
            range.LastY = BitConverter.ToUInt16(data, offset + 6);
            Ranges.Add(range);
        }
    }

    /// <summary>
    /// Writes the four coordinates as unsigned 16-bit values and returns 8, the byte count, so
    /// callers can advance their offset.
    /// </summary>
    internal static int WriteRange(byte[] data, int offset, RangeBounds range){
        Array.Copy(BitConverter.GetBytes((ushort)range.FirstX), 0, data, offset, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.LastX), 0, data, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.FirstY), 0, data, offset + 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.LastY), 0, data, offset + 6, 2);
        return 8;
    }

    internal void FlushRecords(){
        foreach (FormulaCell3 l in records)
        {
            l.RefreshEncodedForms();
        }
    }

    /// <summary>
    /// Accepts only indexes from 0 to Ranges.Count - 1 and throws ArgumentException with the index
    /// appended otherwise.
    /// </summary>
    private void CheckRangeIndex(int index){
        if (index < 0 || index >= Ranges.Count)
        {
            throw new ArgumentException(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("\x62\x92\xb", 11), index));
        }
    }

    /// <summary>
    /// Does nothing when there are no ranges; otherwise every non-null record gets the flag and the
    /// top-left corner found by GetTopLeft.
    /// </summary>
    internal void UpdateRecords(bool value){
        int[] topLeft = GetTopLeft();
        if (topLeft == null)
        {
            return;
        }

        int x = topLeft[0];
        int y = topLeft[1];
        foreach (FormulaCell3 l in Records)
        {
            if (l != null)
            {
                l.ApplyChange(value, x, y);
            }
        }
    }
}
