/*
 * Holds the settings of one pivot view field and converts them to and from a byte payload.
 * AfterDataLoaded decodes a fixed 10-byte block and an optional caption. InfillInternalData
 * rebuilds that payload from the fields, in the same layout the loader expects. The accessors only
 * read or set the fields, so a change shows up in the data only on the next InfillInternalData
 * call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.PivotViewFieldsEx)]
internal class PivotViewFieldsExRecord : RawDataRecord
{
  private ushort m_flags;
  private bool m_isCompact;
  private bool m_isOutline;
  private bool m_isShowAll;
  private bool m_isInsertBlankRows;
  private bool m_isSubtotalAtTop;
  private bool m_isDrillToDetail;
  private bool m_isAutoSort;
  private bool m_isAscending;
  private bool m_isAutoShow;
  private bool m_isTopTen;
  private bool m_isPageBreak;
  private byte m_subtotalCount;
  private byte m_sortOrder;
  private ushort m_axisPosition;
  private ushort m_itemIndex;
  private ushort m_dataFieldIndex;
  private string m_caption;
  private bool m_isHidden;

  /// <summary>
  /// New records start hidden with sort order 10. Loading overwrites the sort order, but IsHidden
  /// is neither read by AfterDataLoaded nor written by InfillInternalData.
  /// </summary>
  public PivotViewFieldsExRecord()
  {
    this.m_sortOrder = 10;
    this.m_isHidden = true;
  }

  public PivotViewFieldsExRecord(int itemSize)
    : base(itemSize)
  {
    this.m_sortOrder = 10;
    this.m_isHidden = true;
  }

  [SpecialName]
  public ushort Flags() => this.m_flags;

  [SpecialName]
  public bool IsCompact() => this.m_isCompact;

  [SpecialName]
  public void IsCompact(bool value) => this.m_isCompact = value;

  [SpecialName]
  public bool IsOutline() => this.m_isOutline;

  [SpecialName]
  public void IsOutline(bool value) => this.m_isOutline = value;

  [SpecialName]
  public bool IsShowAll() => this.m_isShowAll;

  [SpecialName]
  public void IsShowAll(bool value) => this.m_isShowAll = value;

  [SpecialName]
  public bool IsInsertBlankRows() => this.m_isInsertBlankRows;

  [SpecialName]
  public void IsInsertBlankRows(bool value) => this.m_isInsertBlankRows = value;

  [SpecialName]
  public bool IsSubtotalAtTop() => this.m_isSubtotalAtTop;

  [SpecialName]
  public void IsSubtotalAtTop(bool value) => this.m_isSubtotalAtTop = value;

  [SpecialName]
  public bool IsDrillToDetail() => this.m_isDrillToDetail;

  [SpecialName]
  public void IsDrillToDetail(bool value) => this.m_isDrillToDetail = value;

  [SpecialName]
  public bool IsAutoSort() => this.m_isAutoSort;

  [SpecialName]
  public void IsAutoSort(bool value) => this.m_isAutoSort = value;

  [SpecialName]
  public bool IsAscending() => this.m_isAscending;

  [SpecialName]
  public void IsAscending(bool value) => this.m_isAscending = value;

  [SpecialName]
  public bool IsAutoShow() => this.m_isAutoShow;

  [SpecialName]
  public void IsAutoShow(bool value) => this.m_isAutoShow = value;

  [SpecialName]
  public bool IsTopTen() => this.m_isTopTen;

  [SpecialName]
  public void IsTopTen(bool value) => this.m_isTopTen = value;

  [SpecialName]
  public bool IsPageBreak() => this.m_isPageBreak;

  [SpecialName]
  public void IsPageBreak(bool value) => this.m_isPageBreak = value;

  [SpecialName]
  public byte SubtotalCount() => this.m_subtotalCount;

  [SpecialName]
  public byte SortOrder() => this.m_sortOrder;

  [SpecialName]
  public void SortOrder(byte value) => this.m_sortOrder = value;

  [SpecialName]
  public ushort AxisPosition() => this.m_axisPosition;

  [SpecialName]
  public void AxisPosition(ushort value) => this.m_axisPosition = value;

  [SpecialName]
  public ushort ItemIndex() => this.m_itemIndex;

  [SpecialName]
  public void ItemIndex(ushort value) => this.m_itemIndex = value;

  [SpecialName]
  public ushort DataFieldIndex() => this.m_dataFieldIndex;

  [SpecialName]
  public void DataFieldIndex(ushort value) => this.m_dataFieldIndex = value;

  [SpecialName]
  public string Caption() => this.m_caption;

  [SpecialName]
  public void Caption(string value) => this.m_caption = value;

  [SpecialName]
  public bool IsHidden() => this.m_isHidden;

  [SpecialName]
  public void IsHidden(bool value) => this.m_isHidden = value;

  public override void AfterDataLoaded()
  {
    Encoding encoding = Encoding.Unicode;
    // The whole first two bytes are kept raw in m_flags. The named options are then decoded as
    // single bits of byte 0 and byte 1.
    this.m_flags = this.ReadUInt16(0);
    this.m_isCompact = this.ReadBit(0, 0);
    this.m_isOutline = this.ReadBit(0, 1);
    this.m_isShowAll = this.ReadBit(0, 2);
    this.m_isInsertBlankRows = this.ReadBit(0, 3);
    this.m_isSubtotalAtTop = this.ReadBit(0, 4);
    this.m_isDrillToDetail = this.ReadBit(0, 7);
    this.m_isAutoSort = this.ReadBit(1, 1);
    this.m_isAscending = this.ReadBit(1, 2);
    this.m_isAutoShow = this.ReadBit(1, 3);
    this.m_isTopTen = this.ReadBit(1, 4);
    this.m_isPageBreak = this.ReadBit(1, 5);
    this.m_subtotalCount = this.ReadByte(2);
    this.m_sortOrder = this.ReadByte(3);
    this.m_axisPosition = this.ReadUInt16(4);
    this.m_itemIndex = this.ReadUInt16(6);
    this.m_dataFieldIndex = this.ReadUInt16(8);
    // The first 10 bytes are the fixed block. Only a longer payload carries the caption length, 8
    // skipped bytes and the caption itself.
    int offset = 10;
    if (m_iLength > offset)
    {
      // Read as signed, so the 65535 that InfillInternalData writes for a missing caption comes
      // back as -1. That fails the count > 0 test, and the caption stays null.
      int count = this.ReadInt16(offset);
      offset += 2;
      // These 8 bytes are the two zero Int32 values that InfillInternalData writes after the
      // length.
      offset += 8;
      if (count > 0)
      {
        // A nonzero flag byte means UTF-16, so the character count is doubled into a byte count.
        // For example, 5 characters read 10 bytes. Otherwise the count is used directly as a byte
        // count in the system default encoding.
        byte isUnicode = this.Data[offset];
        offset++;
        if (isUnicode != 0)
        {
          encoding = Encoding.Unicode;
          count *= 2;
        }
        else
        {
          encoding = Encoding.Default;
        }
        this.m_caption = encoding.GetString(this.Data, offset, count);
      }
    }
  }

  public override void InfillInternalData(ExcelVersion version)
  {
    // Data is replaced with a fresh 10-byte buffer, so nothing from a previous load survives
    // except what the fields hold.
    m_iLength = 10;
    this.Data = new byte[m_iLength];
    // The raw flags are written first and the named bits on top of them. Bits with no field of
    // their own therefore keep their loaded values.
    this.WriteUInt16(0, this.m_flags);
    this.WriteBit(0, this.m_isCompact, 0);
    this.WriteBit(0, this.m_isOutline, 1);
    this.WriteBit(0, this.m_isShowAll, 2);
    this.WriteBit(0, this.m_isInsertBlankRows, 3);
    this.WriteBit(0, this.m_isSubtotalAtTop, 4);
    this.WriteBit(0, this.m_isDrillToDetail, 7);
    this.WriteBit(1, this.m_isAutoSort, 1);
    this.WriteBit(1, this.m_isAscending, 2);
    this.WriteBit(1, this.m_isAutoShow, 3);
    this.WriteBit(1, this.m_isTopTen, 4);
    this.WriteBit(1, this.m_isPageBreak, 5);
    this.WriteByte(2, this.m_subtotalCount);
    this.WriteByte(3, this.m_sortOrder);
    this.WriteUInt16(4, this.m_axisPosition);
    this.WriteUInt16(6, this.m_itemIndex);
    this.WriteUInt16(8, this.m_dataFieldIndex);
    int length = this.m_caption != null ? this.m_caption.Length : 0;
    // Lets the writes past offset 10 extend Data instead of stopping at its end.
    this.AutoGrowData = true;
    // The length is a character count. An empty or null caption is written as 65535, which the
    // loader treats as no caption.
    if (length != 0)
      this.WriteUInt16(m_iLength, (ushort) length);
    else
      this.WriteUInt16(m_iLength, 65535);
    m_iLength += 2;
    this.WriteInt32(m_iLength, 0);
    m_iLength += 4;
    this.WriteInt32(m_iLength, 0);
    m_iLength += 4;
    if (this.m_caption != null && this.m_caption.Length > 0)
    {
      byte[] bytes;
      // The encoding flag is always 1, so captions are always written as UTF-16. For example,
      // "Sum" writes a count of 3 and 6 bytes, for a total length of 10 + 2 + 8 + 1 + 6 = 27.
      this.WriteByte(m_iLength, 1);
      ++m_iLength;
      bytes = Encoding.Unicode.GetBytes(this.m_caption);
      this.WriteByteArray(m_iLength, bytes);
      m_iLength = m_iLength + bytes.Length;
    }
  }
}
