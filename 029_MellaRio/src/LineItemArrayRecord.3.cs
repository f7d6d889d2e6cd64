using System;
using System.Collections.Generic;

/// <summary>
/// TBIFF record - LineItemArray
/// </summary>
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LineItemArray)]
[CLSCompliantAttribute(false)]
internal class LineItemArrayRecord : BiffRecord
{
    #region Fields
    private List<LineItem> m_entries;
    private bool m_hasItems;
    #endregion
    
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LineItemArrayRecord"/> class.
    /// </summary>
    public LineItemArrayRecord()
    {
        m_hasItems = true;
    }

    #endregion
    
    #region Properties

    /// <summary>
    /// Gets or sets the collection of line items.
    /// </summary>
    /// <value>The line items.</value>
    public List<LineItem> Entries
    {
        get { return m_entries; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.
                    CellsColor.b("൴⌶⍸⑺❼⡺⡾⮾⵰⸲␴⚴⚶⺸records", 15));
            m_entries = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the record has items.
    /// </summary>
    public override bool HasItems
    {
        get { return m_hasItems; }
    }

    /// <summary>
    /// Indicates whether record has fixed length
    /// </summary>
    protected override bool IsFixedSize
    {
        get { return true; }
    }
    #endregion
    
    #region Methods

    public override void ResetItems()
    {
    }
    public void ResetItems(int length)
    {
    }

    #region Convert

    #region Serialize

    /// <summary>
    /// Computes the record size.
    /// </summary>
    /// <param name="officeVersion"></param>
    public override void ComputeRecordSize(MellaRio.ExcelVersion officeVersion)
    {
        if (m_iLength <= DEF_RECORD_MAX_SIZE)
            m_iSplitLength = -1;
        else
            m_iSplitLength = DEF_RECORD_MAX_SIZE;
    }
    #endregion

    /// <summary>
    /// Provide faster way to get size of this record
    /// </summary>
    public override int GetStoreSize(MellaRio.ExcelVersion officeVersion)
    {
        return m_iLength;
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
        LineItemArrayRecord retValue = (LineItemArrayRecord)base.Clone();
        retValue.m_entries = ArrayCopier.CloneList<LineItem>(m_entries);

        return retValue;
    }
    #endregion

    #endregion
}
