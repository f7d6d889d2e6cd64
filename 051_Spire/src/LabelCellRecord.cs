class LabelCellRecord : DataRecord
{
    #region Constructors

    public LabelCellRecord(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        : base(workbook, rowIndex, columnIndex, data)
    {

    }
    #endregion
}
