/// <summary>
/// Reads and writes a record listing vertical page breaks: a 2-byte count, then one 6-byte entry
/// per break holding column, first row and last row as 16-bit values. ParseStructure rebuilds the
/// entry array from a data provider at a byte offset. InfillInternalData writes the same layout
/// back and records the bytes written, and GetStoreSize predicts that length. Writing and sizing
/// both read the count field, which the Breaks setter keeps equal to the array length.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.VerticalPageBreaks)]
[System.CLSCompliant(false)]
internal class VerticalPageBreaksRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage {
    /// <summary>
    /// Byte sizes of the count field and each entry; the methods below use the literals 2 and 6
    /// directly.
    /// </summary>
    internal const int CountFieldSize = 2;
    internal const int EntrySize = 6;
    [FieldLayout(0, 2)]
    private ushort breakCount;
    private VerticalPageBreaksRecord.PageBreakEntry[] breaks;
    public VerticalPageBreaksRecord.PageBreakEntry[] Breaks {
        get {
            return breaks;
        }
        set {
            breaks = value;
            // A null array gives a count of 0, so only the 2-byte count is written.
            breakCount = value == null ? (ushort)0 : (ushort)value.Length;
        }
    }
    /// <summary>
    /// The smallest valid record is the count alone, meaning zero breaks.
    /// </summary>
    public override int MinimumRecordSize => HeaderLength;
    public int HeaderLength {
        get {
            return 2;
        }
    }
    public VerticalPageBreaksRecord() {
    }
    public VerticalPageBreaksRecord(System.IO.Stream A_0, out int A_1) : base(A_0, out A_1) {
    }
    public VerticalPageBreaksRecord(int A_0) : base(A_0) {
    }
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3) {
        breakCount = A_0.ReadUInt16(A_1);
        breaks = new VerticalPageBreaksRecord.PageBreakEntry[breakCount];
        // Entries begin right after the 2-byte count.
        A_1 += 2;
        int index = 0;
        while (index < breakCount) {
            ushort column = A_0.ReadUInt16(A_1);
            ushort firstRow = A_0.ReadUInt16(A_1 + 2);
            ushort lastRow = A_0.ReadUInt16(A_1 + 4);
            breaks[index] = new VerticalPageBreaksRecord.PageBreakEntry(column, firstRow, lastRow);
            index++;
            // With a count of 3, entries start at offsets +2, +8 and +14.
            A_1 += 6;
        }
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2) {
        A_0.WriteUInt16(A_1, breakCount);
        // m_iLength counts bytes written from A_1 and ends equal to GetStoreSize.
        m_iLength = 2;
        int index = 0;
        while (index < breakCount) {
            A_0.WriteUInt16(A_1 + m_iLength, breaks[index].Column);
            // Rows are held as uint but written as 16 bits, so values above 65535 keep only their
            // low bits.
            A_0.WriteUInt16(A_1 + m_iLength + 2, (ushort)breaks[index].FirstRow);
            A_0.WriteUInt16(A_1 + m_iLength + 4, (ushort)breaks[index].LastRow);
            index++;
            m_iLength += 6;
        }
    }
    public override int GetStoreSize(MellaRio.ExcelVersion A_0) {
        // Three breaks give 2 + 6 * 3 = 20 bytes.
        return 2 + 6 * breakCount;
    }
    internal class PageBreakEntry : System.ICloneable {
        private ushort column;
        private uint firstRow;
        private uint lastRow;
        public PageBreakEntry() {
        }
        /// <summary>
        /// The 16-bit row values read from the record widen into the uint row fields.
        /// </summary>
        public PageBreakEntry(ushort A_0, ushort A_1, ushort A_2) {
            column = A_0;
            firstRow = A_1;
            lastRow = A_2;
        }
        public ushort Column {
            get {
                return column;
            }
            set {
                column = value;
            }
        }
        public uint FirstRow {
            get {
                return firstRow;
            }
            set {
                firstRow = value;
            }
        }
        public uint LastRow {
            get {
                return lastRow;
            }
            set {
                lastRow = value;
            }
        }
        public object Clone() {
            // A shallow copy yields an independent entry because every field is a value type.
            return MemberwiseClone();
        }
    }
}
