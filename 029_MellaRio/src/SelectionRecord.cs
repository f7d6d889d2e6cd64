/*
 * Stores a pane's selection as a 9-byte header (pane byte, active row and column, active
 * reference, entry count), followed by one 6-byte entry per selected range. ParseStructure fills
 * the header and rebuilds the entry list from that layout. InfillInternalData writes it back,
 * using m_iLength as a running write position, and CalculateSize reports 9 plus 6 bytes per entry.
 * Outside parsing and construction, only SetEntries changes the entry count, taking it from the
 * new list so the two stay in step. Clone copies the entry list so the copy can be edited on its
 * own.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary> 
/// Selection record.
/// </summary>
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Selection)]
[CLSCompliant(false)]
internal class SelectionRecord :
    BiffRecordRaw,
    ICloneable,
    IRecordStorage
{
    #region Variables

    /// <summary>
    /// Safe size of the record.
    /// </summary>
    private const int DEF_FIXED_SIZE = 9;

    /// <summary>
    /// Unit of cell range array.
    /// </summary>
    private const int DEF_ENTRY_SIZE = 6;	// 2 + 2 + 1 + 1

    /// <summary>
    /// Attribute offsets match the header positions used by ParseStructure and InfillInternalData;
    /// the 2-byte fields follow the 1-byte pane with no padding.
    /// </summary>
    [FieldLayoutAttribute(0, 1)]
    private byte m_pane;
    [FieldLayoutAttribute(1, 2)]
    private ushort m_activeRow;
    [FieldLayoutAttribute(3, 2)]
    private ushort m_activeColumn;
    [FieldLayoutAttribute(5, 2)]
    private ushort m_activeReference;
    /// <summary>
    /// Read from the header and written back as is, so when writing it must not exceed the number
    /// of items in m_entries.
    /// </summary>
    [FieldLayoutAttribute(7, 2)]
    private ushort m_referenceCount;
    /// <summary>
    /// Entry ranges; after either constructor the list holds one zeroed entry.
    /// </summary>
    private System.Collections.Generic.List<SelectionRecord.SelectionEntry> m_entries;
    #endregion

    #region Properties
    public byte Pane
    {
        get
        {
            return m_pane;
        }
        set
        {
            m_pane = value;
        }
    }
    public ushort ActiveRow
    {
        get
        {
            return m_activeRow;
        }
        set
        {
            m_activeRow = value;
        }
    }
    public ushort ActiveColumn
    {
        get
        {
            return m_activeColumn;
        }
        set
        {
            m_activeColumn = value;
        }
    }
    public ushort ActiveReference
    {
        get
        {
            return m_activeReference;
        }
        set
        {
            m_activeReference = value;
        }
    }
    /// <summary>
    /// Read-only here; it changes only through SetEntries, parsing or construction.
    /// </summary>
    public ushort ReferenceCount
    {
        get
        {
            return m_referenceCount;
        }
    }
    /// <summary>
    /// Covers the header alone, so a record with no entries is 9 bytes.
    /// </summary>
    public override int GetMinimumSize()
    {
        return 9;
    }
    public SelectionRecord.SelectionEntry[] GetEntries()
    {
        // Returns a new array, so editing it does not change the record; use SetEntry or
        // SetEntries for that.
        return m_entries.ToArray();
    }
    public void SetEntries(SelectionRecord.SelectionEntry[] entries)
    {
        m_entries = new System.Collections.Generic.List<SelectionRecord.SelectionEntry>(entries);
        m_referenceCount = (ushort)m_entries.Count;
    }

    public void SetEntry(int index, SelectionRecord.SelectionEntry entry)
    {
        // Bounds come from the header count, not the list length; the two agree after SetEntries
        // or parsing.
        if (index >= 0 && index < ReferenceCount)
        {
            m_entries[index] = entry;
            return;
        }
        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
    }
    #endregion
    #region Constructors
    public SelectionRecord()
    {
        // Defaults are pane 3 and a single entry whose rows and columns are all 0.
        m_pane = 3;
        m_referenceCount = 1;
        SelectionRecord.SelectionEntry item;
        item = default(SelectionRecord.SelectionEntry);
        SelectionRecord.SelectionEntry[] array = new SelectionRecord.SelectionEntry[]
        {
			item
        };
        m_entries = new System.Collections.Generic.List<SelectionRecord.SelectionEntry>(array);
    }

    /// <summary>
    /// Same defaults as the parameterless constructor, with the reserve passed on to the base.
    /// </summary>
    public SelectionRecord(int reserve) : base(reserve)
    {
        m_pane = 3;
        m_referenceCount = 1;
        SelectionRecord.SelectionEntry item = default(SelectionRecord.SelectionEntry);
        SelectionRecord.SelectionEntry[] array = new SelectionRecord.SelectionEntry[]
        {
			item
        };
        m_entries = new System.Collections.Generic.List<SelectionRecord.SelectionEntry>(array);
    }
    #endregion
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
    {
        m_pane = provider.ReadByte(offset);
        m_activeRow = provider.ReadUInt16(offset + 1);
        m_activeColumn = provider.ReadUInt16(offset + 3);
        m_activeReference = provider.ReadUInt16(offset + 5);
        m_referenceCount = provider.ReadUInt16(offset + 7);
        // Checks the stored length m_iLength against the header plus 6 bytes per entry before
        // reading any entry; for example, a count of 2 needs at least 21 bytes or
        // RecordFormatException is thrown.
        if (m_iLength < 9 + m_referenceCount * 6)
        {
            throw new RecordFormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
        SelectionRecord.SelectionEntry item = default(SelectionRecord.SelectionEntry);
        int num = 9;
        // Clearing first makes a parse replace the default or earlier entries rather than append
        // to them.
        m_entries.Clear();
        for (int i = 0; i < m_referenceCount; i++)
        {
            // Each entry is two 16-bit rows followed by two single-byte columns, so columns range
            // only from 0 to 255.
            item.FirstRow = provider.ReadUInt16(offset + num);
            item.LastRow = provider.ReadUInt16(offset + num + 2);
            item.FirstColumn = provider.ReadByte(offset + num + 4);
            item.LastColumn = provider.ReadByte(offset + num + 5);
            m_entries.Add(item);
            num += 6;
        }
    }
    /// <summary>
    /// Writes the record data.
    /// </summary>
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        // Starts the write cursor after the header; after the loop it equals 9 plus 6 times the
        // count, which is the length just written.
        m_iLength = 9;

        provider.WriteByte(offset, m_pane);
        provider.WriteUInt16(offset + 1, m_activeRow);
        provider.WriteUInt16(offset + 3, m_activeColumn);
        provider.WriteUInt16(offset + 5, m_activeReference);
        provider.WriteUInt16(offset + 7, m_referenceCount);
        // Loops over the header count, so m_entries must hold at least that many items or the list
        // indexer throws.
        for (int i = 0; i < m_referenceCount; i++)
        {
            SelectionRecord.SelectionEntry entry = m_entries[i];
            provider.WriteUInt16(offset + m_iLength, entry.FirstRow);
            provider.WriteUInt16(offset + m_iLength + 2, entry.LastRow);
            provider.WriteByte(offset + m_iLength + 4, entry.FirstColumn);
            provider.WriteByte(offset + m_iLength + 5, entry.LastColumn);
            m_iLength += 6;
        }
    }

    public override int CalculateSize(MellaRio.ExcelVersion version)
    {
        // Sized from the list, while writing uses the header count; they agree when entries were
        // set through SetEntries or parsing.
        return 9 + m_entries.Count * 6;
    }

    public object Clone()
    {
        SelectionRecord other = (SelectionRecord)MemberwiseClone();
        // MemberwiseClone alone would share the list; a new list holding the same struct values
        // lets either record change its entries without affecting the other.
        other.m_entries = new System.Collections.Generic.List<SelectionRecord.SelectionEntry>(m_entries);
        return other;
    }
    /// <summary>
    /// One selected range: first and last row as 16-bit values and first and last column as bytes,
    /// in the order they appear in the record.
    /// </summary>
    internal struct SelectionEntry
    {
        public ushort FirstRow;
        public ushort LastRow;
        public byte FirstColumn;
        public byte LastColumn;

        public SelectionEntry(ushort firstRow, ushort lastRow, byte firstColumn, byte lastColumn)
        {
            FirstRow = firstRow;
            LastRow = lastRow;
            FirstColumn = firstColumn;
            LastColumn = lastColumn;
        }

        public override string ToString()
        {
            // Formats the four values in field order through a fixed format string.
            return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), new object[]
            {
                FirstRow,
                LastRow,
                FirstColumn,
                LastColumn
            });
        }
    }
}
