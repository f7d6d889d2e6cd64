using System;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System.Collections.Generic;

[RecordType(TBIFFRecord.LineItemArray)]
[System.CLSCompliant(false)]
internal partial class LineItemArrayRecord : BiffRecordBase
{
    #region Constructors

    /// <summary>
    /// Creates new <see cref="LineItemArrayRecord"/> instance.
    /// </summary>
    public LineItemArrayRecord()
    {
        ownsItems = true;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Get list of subblocks.
    /// </summary>
    public List<LineItemBlock> Items()
    {
        return items;
    }
        
    /// <summary>
    /// Sets list of subblocks.
    /// </summary>
    public void Items(List<LineItemBlock> value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        items = value;
    }

    /// <summary>
    /// Indicates whether the record owns its list of subblocks.
    /// </summary>
    public override bool IsOwned()
    {
        return ownsItems;
    }

    protected override bool IsVariableSize()
    {
        return true;
    }

    #endregion

    #region Methods

    public override void Normalize()
    {
    }

    public void Trim(int value)
    {
    }

    /// <summary>
    /// Sets the size limit from the current record length.
    /// </summary>
    /// <param name="version">Excel version.</param>
    public override void ResolveSizeLimit(MellaRio.ExcelVersion version)
    {
        sizeLimit = m_iLength > DEF_RECORD_MAX_SIZE ? DEF_RECORD_MAX_SIZE : -1;
    }

    public override int GetRecordLength(MellaRio.ExcelVersion version)
    {
        return m_iLength;
    }

    public override object Clone()
    {
        LineItemArrayRecord clone = (LineItemArrayRecord) base.Clone();

        clone.items = ArrayCloner.CloneList<LineItemBlock>(items);

        return clone;
    }

    #endregion
}
