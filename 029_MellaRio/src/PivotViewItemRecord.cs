/*
 * Maps a pivot view item record between its byte buffer and typed properties. The layout is a
 * 16-bit item type at offset 0, then an options word at 2 whose low four bits are the default,
 * hidden, expanded and detailed flags. An item index follows at 4, a text length at 6 and the text
 * from 8. A length of 0xFFFF means there is no text. AfterDataLoaded decodes this layout and
 * InfillInternalData rebuilds it.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Pivot table view item record.
/// </summary>
[RecordType(TBIFFRecord.PivotViewItem)]
[CLSCompliant(false)]
internal partial class PivotViewItemRecord : RawDataRecord
{
    #region Fields
    private ushort m_dataType;
    private ushort m_options;
    private bool m_isDefault;
    private bool m_isHidden;
    private bool m_isExpanded;
    private bool m_isDetailed;
    private ushort m_itemIndex;
    private ushort m_cchName;
    private string m_dataName;
    #endregion

    #region Constructors
    public PivotViewItemRecord() : base()
    {
    }

    public PivotViewItemRecord(System.IO.Stream iStream, out int Position)
        : base(iStream, out Position)
    {
    }

    public PivotViewItemRecord(int length) : base(length)
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Type of the view item
    /// </summary>
    public PivotItemType ItemType
    {
        // Stored as the raw 16-bit value, so any number read from the buffer round-trips even if
        // it matches no named PivotItemType member.
        get { return (PivotItemType)m_dataType; }
        set { m_dataType = (ushort)value; }
    }

    public ushort Options
    {
        get { return m_options; }
    }

    public bool IsDefault
    {
        get { return m_isDefault; }
        set { m_isDefault = value; }
    }

    public bool IsHidden
    {
        get { return m_isHidden; }
        set { m_isHidden = value; }
    }

    public bool IsExpanded
    {
        get { return m_isExpanded; }
        set { m_isExpanded = value; }
    }

    public bool IsDetailed
    {
        get { return m_isDetailed; }
        set { m_isDetailed = value; }
    }

    public ushort ItemIndex
    {
        get { return m_itemIndex; }
        set { m_itemIndex = value; }
    }

    /// <summary>
    /// Unlike DataItemRecord, the constructors leave this at 0. A new record with no Text therefore
    /// writes a length of 0 rather than the 0xFFFF marker.
    /// </summary>
    public ushort TextLength
    {
        get { return m_cchName; }
    }

    /// <summary>
    /// Item text
    /// </summary>
    public string Text
    {
        get { return m_dataName; }
        set
        {
            if (value == null)
            {
                m_cchName = 0xFFFF;
            }
            else
            {
                if (value.Length > 0xFFFF)
                    throw new ArgumentOutOfRangeException(
                                  "value", "Value cann't be more then 65535!");

                m_cchName = (ushort)value.Length;
            }

            m_dataName = value;
        }
    }
    #endregion

    #region Methods

    public override void AfterDataLoaded()
    {
        m_dataType = ReadUInt16(0);
        m_options = ReadUInt16(2);

        // The flags come from bits 0 to 3 of the word already kept whole in m_options, so the
        // other option bits survive a load and save.
        m_isDefault = ReadBit(2, 0);
        m_isHidden = ReadBit(2, 1);
        m_isExpanded = ReadBit(2, 2);
        m_isDetailed = ReadBit(2, 3);

        m_itemIndex = ReadUInt16(4);

        m_cchName = ReadUInt16(6);
        m_dataName = null;

        if (m_cchName != 0xFFFF)
        {
            m_dataName = ReadCharacters(8, m_cchName);
        }
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        m_iLength = 8;
        Data = new byte[m_iLength];

        WriteUInt16(0, m_dataType);
        WriteUInt16(2, m_options);

        // Written after the whole options word so that the flag properties override those bits;
        // reversing the order would let stale bits in m_options win.
        WriteBit(2, m_isDefault, 0);
        WriteBit(2, m_isHidden, 1);
        WriteBit(2, m_isExpanded, 2);
        WriteBit(2, m_isDetailed, 3);

        WriteUInt16(4, m_itemIndex);
        WriteUInt16(6, m_cchName);

        if (m_dataName != null)
        {
            m_iLength += WriteStringContent(8, m_dataName);
        }
    }
    #endregion
}
