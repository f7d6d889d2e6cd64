/*
 * Record type whose constructor only forwards workbook, row, column and raw bytes to DataRecord.
 */
using MellaRio.File;

class StringCellRecord : DataRecord
{
    #region Constructors

    public StringCellRecord(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        : base(workbook, rowIndex, columnIndex,  data)
    {

    }
    #endregion

}
