/*
 * Holds one PivotViewItem BIFF record: an item type, an index, four flag bits, a style index and
 * an optional Unicode text after an 8-byte fixed part. ReadFields decodes DataArray into the
 * fields, and SerializeBody rebuilds the body from them. A text length of 0xFFFF stands for null
 * text, and the Text setter keeps the length and the string in step.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotViewItem)]
internal partial class PivotViewItemRecord : BiffRecordBase3
{
    #region Fields

    /// <summary>
    /// This is the raw value behind ItemType; casting to ItemTypes does not check that the value is
    /// defined.
    /// </summary>
    private ushort type;
    private ushort itemIndex;
    private bool isDefault;
    private bool isHidden;
    private bool isExpanded;
    private bool isDrilled;
    private ushort styleIndex;
    private ushort textLength;
    private string text = null;
    #endregion
    #region Constructors
    /// <summary>
    /// Unlike setting Text to null, which gives 0xFFFF, a new record keeps textLength at 0, so it
    /// serializes a zero length with no text.
    /// </summary>
    public PivotViewItemRecord()
        : base()
    {
    }

    public PivotViewItemRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PivotViewItemRecord(int valueCount)
        : base(valueCount)
    {
    }
    #endregion

    #region Properties

    public ItemTypes ItemType
    {
        get { return (ItemTypes)type; }
        set { type = (ushort)value; }
    }

    public ushort ItemIndex
    {
        get { return itemIndex; }
    }

    public bool IsDefault
    {
        get { return isDefault; }
        set { isDefault = value; }
    }

    public bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    public bool IsExpanded
    {
        get { return isExpanded; }
        set { isExpanded = value; }
    }

    public bool IsDrilled
    {
        get { return isDrilled; }
        set { isDrilled = value; }
    }

    public ushort StyleIndex
    {
        get { return styleIndex; }
        set { styleIndex = value; }
    }

    public ushort TextLength
    {
        get { return textLength; }
    }

    public string Text
    {
        get { return text; }
        set
        {
            if (value == null)
            {
                textLength = 0xFFFF;
            }
            else
            {
                // A text longer than 0xFFFF characters cannot fit the 16-bit length field, so the
                // setter rejects it before any field changes.
                if (value.Length > 0xFFFF)
                    throw new ArgumentOutOfRangeException("value", "value");

                // The length counts characters; for example, "Total" gives 5.
                textLength = (ushort)value.Length;
            }
            text = value;
        }
    }
    #endregion
    #region Methods

    public override void ReadFields()
    {
        type = ReadUInt16(0);
        itemIndex = ReadUInt16(2);
        // The four flags are bits 0 to 3 of the same word at offset 2 that ItemIndex is read from.
        isDefault = ReadBit(2, 0);
        isHidden = ReadBit(2, 1);
        isExpanded = ReadBit(2, 2);
        isDrilled = ReadBit(2, 3);
        styleIndex = ReadUInt16(4);
        textLength = ReadUInt16(6);
        // The text is reset before the check, so re-reading a record that has no text does not
        // keep an earlier string.
        text = null;

        if (textLength != 0xFFFF)
            text = ReadUnicodeString(8, textLength);
    }
    public override void SerializeBody(ExcelVersion iVersion)
    {
        // The fixed part is 8 bytes; the text goes at offset 8, and its written byte count is
        // added to m_iLength.
        m_iLength = 8;
        DataArray = new byte[m_iLength];

        WriteBytes(0, type);
        WriteBytes(2, itemIndex);
        // The flag bits are written after ItemIndex, so they set bits 0 to 3 of the word just
        // written at offset 2.
        WriteBytes(2, isDefault, 0);
        WriteBytes(2, isHidden, 1);
        WriteBytes(2, isExpanded, 2);
        WriteBytes(2, isDrilled, 3);
        WriteBytes(4, styleIndex);
        WriteBytes(6, textLength);
        if (text != null)
            m_iLength += WriteUnicodeString(8, text);
    }
    #endregion
}
