/// <summary>
/// Record type whose constructor only forwards its workbook, row, column and bytes to DataRecord.
/// </summary>
class BooleanCellRecord2 : DataRecord
{
    #region Constructors

    public BooleanCellRecord2(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        : base(workbook, rowIndex, columnIndex,  data)
    {

    }
    #endregion

}
