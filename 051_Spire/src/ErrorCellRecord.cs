class ErrorCellRecord : DataRecord
{
    #region Constructors

    public ErrorCellRecord(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        : base(workbook, rowIndex, columnIndex, data)
    {

    }
    #endregion

}
