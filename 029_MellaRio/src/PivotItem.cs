using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents an individual item in a PivotTable view or in one of the pivot fields.
/// </summary>
[RecordType(TBIFFRecord.PivotViewItem)]
[CLSCompliant(false)]
internal partial class PivotItem : RawDataRecord
{
    private ushort m_usItemType;
    private ushort m_usItemIndex;
    private bool m_bHidden;
    private bool m_bExpanded;
    private bool m_bDetail;
    private bool m_bHasChildren;
    private ushort m_usCacheIndex;
    private ushort m_usNameLength;
    private string m_sName;

    public PivotItem()
    {
    }

    public PivotItem(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PivotItem(int reserve)
        : base(reserve)
    {
    }

    /// <summary>
    /// ItemType
    /// </summary>
    public ItemTypes ItemType
    {
        get
        {
            return (ItemTypes)m_usItemType;
        }
        set
        {
            m_usItemType = (ushort)value;
        }
    }
    /// <summary>
    /// Index
    /// </summary>
    public ushort ItemIndex
    {
        get
        {
            return m_usItemIndex;
        }
    }
    /// <summary>
    /// Whether the item is hidden
    /// </summary>
    public bool IsHidden
    {
        get
        {
            return m_bHidden;
        }
        set
        {
            m_bHidden = value;
        }
    }
    /// <summary>
    /// Whether the item is expanded
    /// </summary>
    public bool IsExpanded
    {
        get
        {
            return m_bExpanded;
        }
        set
        {
            m_bExpanded = value;
        }
    }
    /// <summary>
    /// Whether the item is a detail item
    /// </summary>
    public bool IsDetail
    {
        get
        {
            return m_bDetail;
        }
        set
        {
            m_bDetail = value;
        }
    }
    /// <summary>
    /// Whether the item has children
    /// </summary>
    public bool HasChildren
    {
        get
        {
            return m_bHasChildren;
        }
        set
        {
            m_bHasChildren = value;
        }
    }
    /// <summary>
    /// Index of the item in the pivot cache.
    /// </summary>
    public ushort CacheIndex
    {
        get
        {
            return m_usCacheIndex;
        }
        set
        {
            m_usCacheIndex = value;
        }
    }
    /// <summary>
    /// Length of the name
    /// </summary>
    public ushort NameLength
    {
        get
        {
            return m_usNameLength;
        }
    }
    /// <summary>
    /// Name
    /// </summary>
    public string Name
    {
        get
        {
            return m_sName;
        }
        set
        {
            if (value != null)
            {
                const int len = UInt16.MaxValue;
                if (value.Length > len)
                    throw new ArgumentOutOfRangeException(CellsColor.DecodeText("", 7), CellsColor.DecodeText("", 7));
            }
            if (value == null)
            {
                m_usNameLength = UInt16.MaxValue;
            }
            else
            {
                m_usNameLength = (UInt16)(value.Length);
            }
            m_sName = value;
        }
    }
    /// <summary>
    /// Reads the record members from the array of bytes.
    /// </summary>
    public override void AfterDataLoaded()
    {
        m_usItemType = ReadUInt16(0);
        m_usItemIndex = ReadUInt16(2);
        m_bHidden = GetBit(2, 0);
        m_bExpanded = GetBit(2, 1);
        m_bDetail = GetBit(2, 2);
        m_bHasChildren = GetBit(2, 3);
        m_usCacheIndex = ReadUInt16(4);
        m_usNameLength = ReadUInt16(6);
        m_sName = null;
        if (m_usNameLength != UInt16.MaxValue)
        {
            m_sName = GetStringValue(8, m_usNameLength);
        }
    }
    /// <summary>
    /// Updates the array of bytes according to current values of record members.
    /// </summary>
    /// <param name="version">
    /// for writer, set this to version of XLS to write the record
    /// </param>
    public override void InfillInternalData(ExcelVersion version)
    {
        m_iLength = 8;
        m_data = new byte[m_iLength];
        SetUInt16(0, m_usItemType);
        SetUInt16(2, m_usItemIndex);
        SetBit(2, m_bHidden, 0);
        SetBit(2, m_bExpanded, 1);
        SetBit(2, m_bDetail, 2);
        SetBit(2, m_bHasChildren, 3);
        SetUInt16(4, m_usCacheIndex);
        SetUInt16(6, m_usNameLength);
        if (m_sName != null)
        {
            m_iLength += StoreString(8, m_sName);
        }
    }
}
