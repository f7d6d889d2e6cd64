/*
 * Holds a pivot view field extension record: two flag bytes, orientation and layout bytes, three
 * ushort values and an optional caption. ParseCaption decodes them from the record buffer drx, and
 * BuildData encodes them into a fresh buffer at the same offsets and flag positions, so the two
 * methods must be changed together. After the fixed 10 bytes come a caption length at offset 10,
 * eight more bytes, then a one-byte encoding flag and the caption text. BuildData always writes
 * the caption as UTF-16 with the flag set to 1, while ParseCaption also accepts a zero flag and
 * then decodes single-byte text with Encoding.Default.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using ExcelVersion = MellaRio.ExcelVersion;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.PivotViewFieldsEx)]
internal class PivotViewFieldsExRecord : BiffRecordBase3
{
    #region Fields

    /// <summary>
    /// Set only by ParseCaption; the property has no setter.
    /// </summary>
    private ushort m_itemCount;

    private bool m_showAll;

    private bool m_autoSort;

    private bool m_sortAscending;

    private bool m_showSubtotals;

    private bool m_isDefault;

    private bool m_isCollapsed;

    private bool m_showDetails;

    private bool m_dragToColumn;

    private bool m_dragToPage;

    private bool m_showInOutline;

    private bool m_showEmptyRows;

    /// <summary>
    /// Set only by ParseCaption and written back by BuildData at offset 2.
    /// </summary>
    private byte m_orientation;

    /// <summary>
    /// Default value that stays in place until ParseCaption overwrites it.
    /// </summary>
    private byte m_layout = 10;

    private ushort m_columnCount;

    private ushort m_rowCount;

    private ushort m_dataFieldIndex;

    private string m_caption;

    /// <summary>
    /// Neither ParseCaption nor BuildData reads or writes this, so it exists only in memory.
    /// </summary>
    private bool m_isVisible = true;

    #endregion

    #region .ctor

    public PivotViewFieldsExRecord()
    {
    }

    public PivotViewFieldsExRecord(int iLength) : base(iLength)
    {
    }

    #endregion

    #region Properties

    public ushort ItemCount
    {
        get
        {
            return m_itemCount;
        }
    }

    public bool ShowAll
    {
        get
        {
            return m_showAll;
        }
        set
        {
            m_showAll = value;
        }
    }

    public bool AutoSort
    {
        get
        {
            return m_autoSort;
        }
        set
        {
            m_autoSort = value;
        }
    }

    public bool SortAscending
    {
        get
        {
            return m_sortAscending;
        }
        set
        {
            m_sortAscending = value;
        }
    }

    public bool ShowSubtotals
    {
        get
        {
            return m_showSubtotals;
        }
        set
        {
            m_showSubtotals = value;
        }
    }

    public bool IsDefault
    {
        get
        {
            return m_isDefault;
        }
        set
        {
            m_isDefault = value;
        }
    }

    public bool IsCollapsed
    {
        get
        {
            return m_isCollapsed;
        }
        set
        {
            m_isCollapsed = value;
        }
    }

    public bool ShowDetails
    {
        get
        {
            return m_showDetails;
        }
        set
        {
            m_showDetails = value;
        }
    }

    public bool DragToColumn
    {
        get
        {
            return m_dragToColumn;
        }
        set
        {
            m_dragToColumn = value;
        }
    }

    public bool DragToPage
    {
        get
        {
            return m_dragToPage;
        }
        set
        {
            m_dragToPage = value;
        }
    }

    public bool ShowInOutline
    {
        get
        {
            return m_showInOutline;
        }
        set
        {
            m_showInOutline = value;
        }
    }

    public bool ShowEmptyRows
    {
        get
        {
            return m_showEmptyRows;
        }
        set
        {
            m_showEmptyRows = value;
        }
    }

    public byte Orientation
    {
        get
        {
            return m_orientation;
        }
    }

    public byte Layout
    {
        get
        {
            return m_layout;
        }
        set
        {
            m_layout = value;
        }
    }

    public ushort ColumnCount
    {
        get
        {
            return m_columnCount;
        }
        set
        {
            m_columnCount = value;
        }
    }

    public ushort RowCount
    {
        get
        {
            return m_rowCount;
        }
        set
        {
            m_rowCount = value;
        }
    }

    public ushort DataFieldIndex
    {
        get
        {
            return m_dataFieldIndex;
        }
        set
        {
            m_dataFieldIndex = value;
        }
    }

    public string Caption
    {
        get
        {
            return m_caption;
        }
        set
        {
            m_caption = value;
        }
    }

    public bool IsVisible
    {
        get
        {
            return m_isVisible;
        }
        set
        {
            m_isVisible = value;
        }
    }

    #endregion


    public override void ParseCaption()
    {
        // Each flag uses the same argument pair as its matching write in BuildData: byte 0 uses
        // positions 0 to 4 and 7, and byte 1 uses positions 1 to 5.
        m_itemCount = __n6b51d431df5d7f141cbececc(0);
        m_showAll = __n6b86b273ff34fce19d6b804e(0, 0);
        m_autoSort = __n6b86b273ff34fce19d6b804e(0, 1);
        m_sortAscending = __n6b86b273ff34fce19d6b804e(0, 2);
        m_showSubtotals = __n6b86b273ff34fce19d6b804e(0, 3);
        m_isDefault = __n6b86b273ff34fce19d6b804e(0, 4);
        m_isCollapsed = __n6b86b273ff34fce19d6b804e(0, 7);
        m_showDetails = __n6b86b273ff34fce19d6b804e(1, 1);
        m_dragToColumn = __n6b86b273ff34fce19d6b804e(1, 2);
        m_dragToPage = __n6b86b273ff34fce19d6b804e(1, 3);
        m_showInOutline = __n6b86b273ff34fce19d6b804e(1, 4);
        m_showEmptyRows = __n6b86b273ff34fce19d6b804e(1, 5);
        m_orientation = dsb(2);
        m_layout = dsb(3);
        m_columnCount = __n6b51d431df5d7f141cbececc(4);
        m_rowCount = __n6b51d431df5d7f141cbececc(6);
        m_dataFieldIndex = __n6b51d431df5d7f141cbececc(8);
        int iOffset = 10;

        // A 10-byte record has no caption section, so m_caption is left as it was.
        if (m_iLength <= iOffset)
            return;

        // Skip the 2-byte length and the eight bytes BuildData fills with two zero blocks, which
        // lands on the encoding flag at offset 20.
        int bytesToRead = dsc(iOffset);
        iOffset += 2;
        iOffset += 8;

        if (bytesToRead <= 0)
            return;

        byte compressed = drx[iOffset];
        iOffset++;
        // A nonzero flag means two bytes per character, so the character count is doubled into a
        // byte count; for example, a count of 5 with flag 1 reads 10 bytes starting at offset 21.
        Encoding encoding = compressed != 0 ? Encoding.Unicode : Encoding.Default;

        if (compressed != 0)
            bytesToRead *= 2;

        m_caption = encoding.GetString(drx, iOffset, bytesToRead);
    }


    public override void BuildData(ExcelVersion iVersion)
    {
        // The fixed part is 10 bytes, and a new buffer is allocated, so previously parsed data in
        // drx is replaced.
        m_iLength = 10;
        drx = new byte[m_iLength];
        this.__n5feceb66ffc86f38d952786c(0, m_itemCount);
        this.__n5feceb66ffc86f38d952786c(0, m_showAll, 0);
        this.__n5feceb66ffc86f38d952786c(0, m_autoSort, 1);
        this.__n5feceb66ffc86f38d952786c(0, m_sortAscending, 2);
        this.__n5feceb66ffc86f38d952786c(0, m_showSubtotals, 3);
        this.__n5feceb66ffc86f38d952786c(0, m_isDefault, 4);
        this.__n5feceb66ffc86f38d952786c(0, m_isCollapsed, 7);
        this.__n5feceb66ffc86f38d952786c(1, m_showDetails, 1);
        this.__n5feceb66ffc86f38d952786c(1, m_dragToColumn, 2);
        this.__n5feceb66ffc86f38d952786c(1, m_dragToPage, 3);
        this.__n5feceb66ffc86f38d952786c(1, m_showInOutline, 4);
        this.__n5feceb66ffc86f38d952786c(1, m_showEmptyRows, 5);
        this.__n5feceb66ffc86f38d952786c(2, m_orientation);
        this.__n5feceb66ffc86f38d952786c(3, m_layout);
        this.__n5feceb66ffc86f38d952786c(4, m_columnCount);
        this.__n5feceb66ffc86f38d952786c(6, m_rowCount);
        this.__n5feceb66ffc86f38d952786c(8, m_dataFieldIndex);

        int cbString = m_caption != null ? m_caption.Length : 0;
        // Set before the writes that go past the 10-byte buffer allocated above.
        AutoGrowData = true;

        // A null or empty caption stores 65535 as the length instead of 0.
        if (cbString != 0)
            this.__n5feceb66ffc86f38d952786c(m_iLength, (ushort)cbString);
        else
            this.__n5feceb66ffc86f38d952786c(m_iLength, (ushort)65535);

        m_iLength += 2;
        // Two 4-byte zero blocks follow the length; ParseCaption skips these eight bytes.
        dsp(m_iLength, 0);
        m_iLength += 4;
        dsp(m_iLength, 0);
        m_iLength += 4;

        // Without a caption the record ends at 20 bytes, with no flag byte.
        if (m_caption == null || m_caption.Length <= 0)
            return;

        // Example: the caption "Sales" writes length 5 at offset 10, flag 1 at offset 20 and 10
        // UTF-16 bytes from offset 21, giving an m_iLength of 31.
        this.__n5feceb66ffc86f38d952786c(m_iLength, (byte)1);
        m_iLength++;
        byte[] arrCaption = Encoding.Unicode.GetBytes(m_caption);
        __n6b86b273ff34fce19d6b804e(m_iLength, arrCaption);
        m_iLength += arrCaption.Length;
    }
}
