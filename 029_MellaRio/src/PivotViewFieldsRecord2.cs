using System;
using System.Text;

/// <summary>
/// TBIFF record - PivotViewFieldsEx
/// </summary>
[CLSCompliantAttribute(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotViewFieldsEx)]
internal class PivotViewFieldsRecord2 : RawDataRecord
{
    #region Fields

    private ushort m_fieldIndex;
    private bool m_isHidden;
    private bool m_isCollapsed;
    private bool m_isSubtotalHidden;
    private bool m_isDataField;
    private bool m_isRowField;
    private bool m_isColumnField;
    private bool m_isPageField;
    private bool m_isAutoShow;
    private bool m_isTopAutoShow;
    private bool m_autoShowCount;
    private bool m_sortType;
    private byte m_itemCount;
    private byte m_columnCount;
    private ushort m_position;
    private ushort m_orientation;
    private ushort m_fieldName;
    private string m_caption;
    private bool m_isCompact;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotViewFieldsRecord2"/> class.
    /// </summary>
    public PivotViewFieldsRecord2()
    {
        m_columnCount = 10;
        m_isCompact = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotViewFieldsRecord2"/> class.
    /// </summary>
    /// <param name="recordType">Type of the record.</param>
    public PivotViewFieldsRecord2(int recordType)
        : base(recordType)
    {
        m_columnCount = 10;
        m_isCompact = true;
    }
    #endregion
    #region Properties

    /// <summary>
    /// Gets the field index.
    /// </summary>
    public ushort FieldIndex
    {
        get { return m_fieldIndex; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is hidden.
    /// </summary>
    public bool IsHidden
    {
        get { return m_isHidden; }
        set { m_isHidden = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is collapsed.
    /// </summary>
    public bool IsCollapsed
    {
        get { return m_isCollapsed; }
        set { m_isCollapsed = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the subtotal is hidden.
    /// </summary>
    public bool IsSubtotalHidden
    {
        get { return m_isSubtotalHidden; }
        set { m_isSubtotalHidden = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is a data field.
    /// </summary>
    public bool IsDataField
    {
        get { return m_isDataField; }
        set { m_isDataField = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is a row field.
    /// </summary>
    public bool IsRowField
    {
        get { return m_isRowField; }
        set { m_isRowField = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is a column field.
    /// </summary>
    public bool IsColumnField
    {
        get { return m_isColumnField; }
        set { m_isColumnField = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is a page field.
    /// </summary>
    public bool IsPageField
    {
        get { return m_isPageField; }
        set { m_isPageField = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether auto show is on.
    /// </summary>
    public bool IsAutoShow
    {
        get { return m_isAutoShow; }
        set { m_isAutoShow = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether auto show shows the top items.
    /// </summary>
    public bool IsTopAutoShow
    {
        get { return m_isTopAutoShow; }
        set { m_isTopAutoShow = value; }
    }

    /// <summary>
    /// Gets or sets the auto show count flag.
    /// </summary>
    public bool AutoShowCount
    {
        get { return m_autoShowCount; }
        set { m_autoShowCount = value; }
    }

    /// <summary>
    /// Gets or sets the sort type flag.
    /// </summary>
    public bool SortType
    {
        get { return m_sortType; }
        set { m_sortType = value; }
    }

    /// <summary>
    /// Gets the item count.
    /// </summary>
    public byte ItemCount
    {
        get { return m_itemCount; }
    }

    /// <summary>
    /// Gets or sets the column count.
    /// </summary>
    public byte ColumnCount
    {
        get { return m_columnCount; }
        set { m_columnCount = value; }
    }

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    public ushort Position
    {
        get { return m_position; }
        set { m_position = value; }
    }

    /// <summary>
    /// Gets or sets the orientation.
    /// </summary>
    public ushort Orientation
    {
        get { return m_orientation; }
        set { m_orientation = value; }
    }

    /// <summary>
    /// Gets or sets the field name.
    /// </summary>
    public ushort FieldName
    {
        get { return m_fieldName; }
        set { m_fieldName = value; }
    }

    /// <summary>
    /// Gets or sets the caption.
    /// </summary>
    public string Caption
    {
        get { return m_caption; }
        set { m_caption = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is compact.
    /// </summary>
    public bool IsCompact
    {
        get { return m_isCompact; }
        set { m_isCompact = value; }
    }
    #endregion
    
    #region Methods

    #region Parse

    /// <summary>
    /// Parses the record data.
    /// </summary>
    public override void AfterDataLoaded()
    {
        m_fieldIndex = ReadUInt16(0);
        m_isHidden = GetBit(0, 0);
        m_isCollapsed = GetBit(0, 1);
        m_isSubtotalHidden = GetBit(0, 2);
        m_isDataField = GetBit(0, 3);
        m_isRowField = GetBit(0, 4);
        m_isColumnField = GetBit(0, 7);
        m_isPageField = GetBit(1, 1);
        m_isAutoShow = GetBit(1, 2);
        m_isTopAutoShow = GetBit(1, 3);
        m_autoShowCount = GetBit(1, 4);
        m_sortType = GetBit(1, 5);
        m_itemCount = GetByte(2);
        m_columnCount = GetByte(3);
        m_position = ReadUInt16(4);
        m_orientation = ReadUInt16(6);
        m_fieldName = ReadUInt16(8);
        int arrayIndex = 10;
        if (m_iLength >= arrayIndex + 2)
        {
            int length = GetInt16(arrayIndex);
            arrayIndex += 2;
            arrayIndex += 8;
            if (length > 0 && arrayIndex < m_iLength && arrayIndex < m_data.Length)
            {
                byte isUnicode = m_data[arrayIndex];
                arrayIndex++;
                Encoding encoding = isUnicode != 0 ? Encoding.Unicode : Encoding.Default;
                if (isUnicode != 0)
                    length *= 2;
                int available = Math.Min(m_iLength, m_data.Length) - arrayIndex;
                if (length <= available)
                    m_caption = encoding.GetString(m_data, arrayIndex, length);
            }
        }
    }

    #endregion

    #region Serialize

    /// <summary>
    /// Serializes the Record.
    /// </summary>
    /// <param name="officeVersion">The office version.</param>
    public override void InfillInternalData(MellaRio.ExcelVersion officeVersion)
    {
        m_iLength = 10;
        m_data = new byte[m_iLength];
        SetUInt16(0, m_fieldIndex);
        SetBit(0, m_isHidden, 0);
        SetBit(0, m_isCollapsed, 1);
        SetBit(0, m_isSubtotalHidden, 2);
        SetBit(0, m_isDataField, 3);
        SetBit(0, m_isRowField, 4);
        SetBit(0, m_isColumnField, 7);
        SetBit(1, m_isPageField, 1);
        SetBit(1, m_isAutoShow, 2);
        SetBit(1, m_isTopAutoShow, 3);
        SetBit(1, m_autoShowCount, 4);
        SetBit(1, m_sortType, 5);
        SetByte(2, m_itemCount);
        SetByte(3, m_columnCount);
        SetUInt16(4, m_position);
        SetUInt16(6, m_orientation);
        SetUInt16(8, m_fieldName);
        int captionLength = m_caption != null ? m_caption.Length : 0;
        AutoGrowData = true;
        if (captionLength != 0)
            SetUInt16(m_iLength, (ushort)captionLength);
        else
            SetUInt16(m_iLength, (ushort)65535);
        m_iLength += 2;
        SetInt32(m_iLength, 0);
        m_iLength += 4;
        SetInt32(m_iLength, 0);
        m_iLength += 4;
        if (m_caption != null && m_caption.Length > 0)
        {
            SetByte(m_iLength, (byte)1);
            m_iLength++;
            byte[] buffer = Encoding.Unicode.GetBytes(m_caption);
            SetBytes(m_iLength, buffer);
            m_iLength += buffer.Length;
        }
    }
    #endregion

    #endregion
}
