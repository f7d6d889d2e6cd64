using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// References to other sheets in specific cells.
/// </summary>
[RecordType(TBIFFRecord.ExternSheet)]
[CLSCompliant(false)]
internal class ExternSheetRecord : BiffRecordBase2, ICloneable
{
    #region Nested type: SheetReference
    /// <summary>
    /// Record of external sheet
    /// </summary>
    internal class SheetReference
    {
        private ushort xtiIndex;
        private ushort firstSheet;
        private ushort lastSheet;

        #region [API Methods]
        /// <summary>
        /// Ref index in Supbook
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 XtiIndex
        {
            get { return xtiIndex; }
            set { xtiIndex = value; }
        }

        /// <summary>
        /// First sheet index
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 FirstSheet
        {
            get { return firstSheet; }
            set { firstSheet = value; }
        }

        /// <summary>
        /// Last sheet index
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 LastSheet
        {
            get { return lastSheet; }
            set { lastSheet = value; }
        }
        #endregion

        /// <summary>
        /// External sheet record
        /// </summary>
        /// <param name="refId"></param>
        /// <param name="fIRSTTAB"></param>
        /// <param name="lASTTAB"></param>
        public SheetReference(int refId, int fIRSTTAB, int lASTTAB)
        {
            // Arguments are narrowed to 16 bits, matching the 2-byte fields of the record, and
            // values outside 0 to 65535 wrap.
            LastSheet = (ushort) lASTTAB;
            FirstSheet = (ushort) fIRSTTAB;
            XtiIndex = (ushort) refId;
        }

    }
    #endregion

    #region Fields

    private List<SheetReference> entries = null;
    private ushort entryCount;

    #endregion

    #region [API Methods]
    /// <summary>
    /// The number of individual references defined in this record
    /// </summary>
    [CLSCompliant(false)]
    public UInt16 EntryCount
    {
        get { return entryCount; }
        set { entryCount = value; }
    }

    /// <summary>
    /// Array of sheet references
    /// </summary>
    [CLSCompliant(false)]
    public SheetReference[] Entries
    {
        get
        {
            if (entries == null)
                return null;
            // The caller gets a copy, so changing the array leaves this record unchanged.
            return entries.ToArray();
        }
        set {
            entries = new List<SheetReference>();
            entries.AddRange(value);
            // The setter recounts from the new list. A count above 65535 does not fit and wraps in
            // the cast.
            entryCount = (ushort) entries.Count;
        }
    }

    /// <summary>
    /// List of sheet references
    /// </summary>
    [CLSCompliant(false)]
    public List<SheetReference> EntryList
    {
        // This returns the live list, and adding to it directly leaves entryCount unchanged.
        get { return entries; }
    }
    #endregion
    

    /// <summary>
    /// Size of record
    /// </summary>
    /// <returns>Result size</returns>
    public override int FixedDataLength
    {
        get
        {
            return 2;
        }
    }

    #region Constructors

    /// <summary>
    /// Common constructor
    /// </summary>
    public ExternSheetRecord()
        : base()
    {
    }

    /// <summary>
    /// Constructor from stream
    /// </summary>
    /// <param name="container">Stream container</param>
    /// <param name="iPos">Start position. After reading, incremented with record length</param>
    public ExternSheetRecord(System.IO.Stream container, out int iPos)
        : base(container, out iPos)
    {

    }

    /// <summary>
    /// Constructor by index
    /// </summary>
    /// <param name="Index">index</param>
    public ExternSheetRecord(int Index)
        : base(Index)
    {
    }
    #endregion

    #region Functions
    /// <summary>
    /// Get index of the reference with the given fields. If it isn't found, a new reference is added
    /// </summary>
    /// <param name="refId"></param>
    /// <param name="firstSheet"></param>
    /// <param name="lastSheet"></param>
    /// <returns></returns>
    public int FindOrAddEntry(int refId, int firstSheet, int lastSheet)
    {
        int count, i;
        SheetReference rec;
        if (entries != null)
        {
            count = entries.Count;
            for (i = 0; i < count; i++)
            {
                rec = entries[i];
                // All three fields must match. A reference with the same XtiIndex but a different
                // sheet range gets its own entry.
                if (rec.XtiIndex == refId &&
                    rec.FirstSheet == firstSheet &&
                    rec.LastSheet == lastSheet)
                    return i;
            }
        }
        rec = new SheetReference(refId, firstSheet, lastSheet);
        AddEntry(rec);
        // This is the index of the new entry only while entryCount equals the list's count.
        // Callers that change EntryList directly break that.
        return entryCount - 1;

    }

    /// <summary>
    /// Return index of sheet by sheet number
    /// </summary>
    /// <param name="iSheet">Sheeet</param>
    /// <returns>findex</returns>
    public int IndexOfEntry(int iSheet)
    {
        int count, i;
        count = entries.Count;
        // Only XtiIndex is compared, and the first match wins. This requires a non-null list.
        for (i = 0; i < count; ++i)
            if (entries[i].XtiIndex == iSheet)
                return i;
        return -1;
    }
    /// <summary>
    /// Add new reference
    /// </summary>
    public void AddEntry(SheetReference rec)
    {
        if (entries == null)
            entries = new List<SheetReference>();

        entries.Add(rec);
        ++entryCount;
    }

    /// <summary>
    /// Add new reference
    /// </summary>
    public void AddEntries(IList<SheetReference> list)
    {
        // The list must already exist here, unlike in AddEntry, which creates it when absent.
        entries.AddRange(list);
        entryCount += (ushort)list.Count;
    }
	
	public void PrependEntries(IList<SheetReference> list)
	{
        // Inserting at the front shifts every existing entry up by list.Count, so any index handed
        // out earlier now points elsewhere.
        entries.InsertRange(0,list);
        entryCount += (ushort)list.Count;
	}
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Make a clone of object
    /// </summary>
    /// <returns>Clone object</returns>
    public override object Clone()
    {
        ExternSheetRecord obj = (ExternSheetRecord)base.Clone();
        // The clone gets its own list, so adding entries to one record does not show up in the
        // other.
        obj.entries = ArrayCopier.CloneG<SheetReference>(entries);
        return obj;
    }

    #endregion

    #region Serialization/Deserialization
    /// <summary>
    /// Deserialize object
    /// </summary>		
    public override void ParseData()
    {
        int i, pos;
        SheetReference obj;
        EntryCount = BitConverter.ToUInt16(eqs, 0);
        // The body is a 2-byte count followed by 6 bytes per entry, so the length must match
        // exactly. For example, 3 entries need 3 * 6 + 2 = 20 bytes, and any other length is
        // rejected before anything is read.
        if (m_iLength != (EntryCount * 6) + 2)
            throw (new RecordFormatException());
        entries=new List<SheetReference>((int)EntryCount);
        i = 0;
        pos = 2;
        while (i < EntryCount)
        {
            // Each entry's three fields are read in the order XtiIndex, FirstSheet, LastSheet, at
            // offsets 0, 2 and 4 within its 6-byte slot.
            obj = new SheetReference(ReadUInt16(pos + 0), ReadUInt16(pos + 2), ReadUInt16(pos + 4));
            entries.Add(obj);
            ++i;
            pos += 6;
        }
    }

    /// <summary>
    /// Serialize object
    /// </summary>
    /// <param name="version"></param>
    public override void WriteData(ExcelVersion version)
    {
        int pos, i, count;
        
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);

        // Prepare 
        eqs = new byte[m_iLength];
        // The header is written from entryCount, not from entries.Count, so the two must agree.
        // The buffer is sized from the list in GetRecordSize.
        WriteUInt16(0, entryCount);
        // With no list, only the 2-byte count is written into a 2-byte buffer.
        if (entries == null)
            return;
        pos = 2;
        count = entries.Count;
        SheetReference obj;
        i = 0;
        while (i < count)
        {
            obj = entries[i];
            // Fields are written in the same order and at the same offsets that ParseData reads
            // them.
            WriteUInt16(pos + 0, obj.XtiIndex);
            WriteUInt16(pos + 2, obj.FirstSheet);
            WriteUInt16(pos + 4, obj.LastSheet);

            ++i;
            pos += 6;
        }
    }

    /// <summary>
    /// Returns size necessary to serialize this record
    /// </summary>
    /// <param name="version">Excel version</param>
    /// <returns>Result size of array</returns>
    public override int GetRecordSize(ExcelVersion version)
    {
        int result =0;
        if (entries != null)
        {
            result= entries.Count * 6;
        }

        // The size is 2 bytes for the count plus 6 per entry. For example, 4 entries need 26 bytes
        // and no list needs 2.
        return result + 2;
    }
    #endregion
}
