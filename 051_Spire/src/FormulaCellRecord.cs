class FormulaCellRecord : IndexedRecord
{
    #region Constructors

    public FormulaCellRecord(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        : base(workbook, rowIndex, columnIndex,  data)
    {

    }
    #endregion


}
