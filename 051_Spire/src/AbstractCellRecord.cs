/// <summary>
/// Abstract base record that keeps a protected cell count and requires subclasses to say whether
/// they hold a value and to expose that value as a CellValue.
/// </summary>
abstract class AbstractCellRecord : DataRecord
{

    #region Fields
    protected int cellCount;

    #endregion

    #region Constructors
    public AbstractCellRecord(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        :base(workbook, rowIndex, columnIndex, data)
    {

    }
    #endregion

    #region Abstract
    [System.Runtime.CompilerServices.SpecialName]
    public abstract bool HasValue
    {
        get;
       
    }

    [System.Runtime.CompilerServices.SpecialName]
    public abstract CellValue Value
    {
        get;

    }
    #endregion
}
