/*
 * Keeps ResourceKey items in a list that is sorted by FirstCode on demand and written out as
 * fixed-size records. Adding or inserting marks the list unsorted, and the lookup, write and size
 * methods each sort it first when needed, so callers do not sort by hand. TryFind binary-searches
 * the keys by row. SaveRecords and WriteRecords emit, for each key, a header with code 125
 * followed by an 11-byte cell block, while GetTotalSize sums bytes per run of matching adjacent
 * keys.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

internal partial class SortedRecordList : ObjectCollection
{
    /// <summary>
    /// True once SortRecords has run and no AddRecord or InsertRecord call has followed; TryFind,
    /// SaveRecords, WriteRecords and GetTotalSize check it to decide whether to sort.
    /// </summary>
    private bool sorted;

    public SortedRecordList(WorkbookWriter owner) : base(owner)
    {
    }

    public int AddRecord(ResourceKey key)
    {
        sorted = false;
        return Add(key);
    }

    public void InsertRecord(int index, ResourceKey key)
    {
        sorted = false;
        Insert(index, key);
    }

    /// <summary>
    /// Returns whether some key has FirstCode equal to row; index receives that key's position, or
    /// otherwise the position where such a key would go to keep the order. With FirstCodes 2, 5, 9
    /// and row 6, middle 1 moves low to 2, middle 2 moves high to 1, so index is 2 and the result
    /// is false.
    /// </summary>
    public bool TryFind(int row, ref int index)
    {
        if (!sorted)
        {
            SortRecords();
        }
        bool found = false;
        int low = 0;
        int high = GetCount() - 1;
        while (low <= high)
        {
            int middle = (low + high) >> 1;
            int comparison;
            if (this[middle].FirstCode < row)
            {
                comparison = -1;
            }
            else if (this[middle].FirstCode > row)
            {
                comparison = 1;
            }
            else
            {
                comparison = 0;
            }
            // A match also lowers high, and setting low to middle then makes low exceed high, so
            // the loop ends at once with index on the matched position; with duplicate FirstCodes
            // this can be any one of them.
            if (comparison >= 0)
            {
                high = middle - 1;
                if (comparison == 0)
                {
                    found = true;
                    low = middle;
                }
            }
            else
            {
                low = middle + 1;
            }
        }
        index = low;
        return found;
    }

    public void SortRecords()
    {
        SortWith((IComparer) new SortedRecordList.RecordComparer());
        sorted = true;
    }

    /// <summary>
    /// position receives the stream offset just before the record for the key at markIndex is
    /// written; when markIndex lies outside the list, position keeps the value it came in with.
    /// </summary>
    public unsafe void SaveRecords(TransferStream stream, int markIndex, ref int position)
    {
        if (!sorted)
        {
            SortRecords();
        }
        int index = 0;
        while (index < GetCount())
        {
            if (index == markIndex)
            {
                position = (int) stream.Position;
            }
            // next is always index + 1, so lastRow below reads the same key as firstRow and each
            // key yields its own record.
            int next = index + 1;
            RecordHeader header = new RecordHeader();
            header.Code = (ushort) 125;
            // The header's Length covers only the cell block that follows it, not the header
            // itself.
            header.Length = (ushort) sizeof(SortedRecordList.CellHeader);
            byte[] array = RecordHeader.ToBytes(header);
            stream.WriteChunk(array, array.Length);
            SortedRecordList.CellHeader cell = new SortedRecordList.CellHeader();
            cell.firstRow = this[index].FirstCode;
            cell.lastRow = this[next - 1].FirstCode;
            cell.firstColumn = this[index].SecondCode;
            cell.lastColumn = this[index].ThirdCode;
            cell.columnCount = this[index].FourthCode;
            cell.flags = (byte) 0;
            array = SortedRecordList.CellHeader.ToBytes(cell);
            stream.WriteChunk(array, array.Length);
            index = next;
        }
    }

    /// <summary>
    /// Writes the same records as SaveRecords, in the same order, but reports no stream position.
    /// </summary>
    public unsafe void WriteRecords(TransferStream stream)
    {
        if (!sorted)
        {
            SortRecords();
        }
        int index = 0;
        while (index < GetCount())
        {
            int next = index + 1;
            RecordHeader header = new RecordHeader();
            header.Code = (ushort) 125;
            header.Length = (ushort) sizeof(SortedRecordList.CellHeader);
            byte[] array = RecordHeader.ToBytes(header);
            stream.WriteChunk(array, array.Length);
            SortedRecordList.CellHeader cell = new SortedRecordList.CellHeader();
            cell.firstRow = this[index].FirstCode;
            cell.lastRow = this[next - 1].FirstCode;
            cell.firstColumn = this[index].SecondCode;
            cell.lastColumn = this[index].ThirdCode;
            cell.columnCount = this[index].FourthCode;
            cell.flags = (byte) 0;
            array = SortedRecordList.CellHeader.ToBytes(cell);
            stream.WriteChunk(array, array.Length);
            index = next;
        }
    }

    public new ResourceKey this[int index]
    {
        // Items that are not ResourceKey instances read back as null because of the as cast.
        get => base[index] as ResourceKey;
        set => base[index] = value;
    }

    /// <summary>
    /// Adds one header plus one cell block for each run of adjacent keys on which MatchesKey holds,
    /// taken in FirstCode order after sorting; for keys A, B, C where only A matches B, the result
    /// is twice that combined size.
    /// </summary>
    public unsafe int GetTotalSize()
    {
        int size = 0;
        if (!sorted)
        {
            SortRecords();
        }
        int index = 0;
        while (index < GetCount())
        {
            int next = index + 1;
            while (next < GetCount() && this[index].MatchesKey(this[next]))
            {
                ++next;
            }
            size += sizeof(RecordHeader) + sizeof(SortedRecordList.CellHeader);
            index = next;
        }
        return size;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private partial struct CellHeader
    {
        /// <summary>
        /// Pack = 1 leaves no padding, so the block is these five 2-byte values followed by one
        /// flag byte, 11 bytes in all, laid out in this order.
        /// </summary>
        public ushort firstRow;
        public ushort lastRow;
        public ushort firstColumn;
        public ushort lastColumn;
        public ushort columnCount;
        public byte flags;

        [DllImport("kernel32", EntryPoint = "CopyMemory")]
        private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

        public static unsafe int GetStructSize()
        {
            return sizeof (SortedRecordList.CellHeader);
        }
    }

    private class RecordComparer : IComparer
    {
        /// <summary>
        /// Orders keys by FirstCode alone; keys with equal FirstCode compare as 0, and because
        /// ArrayList.Sort is not stable they may end up in any order relative to each other.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            if ((x as ResourceKey).FirstCode < (y as ResourceKey).FirstCode)
            {
                return -1;
            }
            if ((x as ResourceKey).FirstCode > (y as ResourceKey).FirstCode)
            {
                return 1;
            }
            return 0;
        }
    }
}
