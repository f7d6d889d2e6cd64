/// <summary>
/// Record type whose constructor only forwards workbook, position and bytes to DataRecord.
/// </summary>
class BlankCellRecord: DataRecord
{
    #region Constructors

    public BlankCellRecord(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        : base(workbook, rowIndex, columnIndex,  data)
    {

    }
    #endregion
}
