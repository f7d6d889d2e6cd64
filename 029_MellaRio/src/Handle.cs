/// <summary>
/// Every method takes the FormulaCell it acts on. Only Write also takes a formatter and an append
/// flag.
/// </summary>
internal interface Handle
{
    ChartAxisKind AxisKind { get; }
    void Attach(FormulaCell cell);
    bool CanRead(FormulaCell cell);
    bool CanWrite(FormulaCell cell);
    void Write(IRangeFormatter formatter, FormulaCell cell, bool append);
    IRangeFormatter CreateFormatter(FormulaCell cell);
    IRangeFormatter FindFormatter(FormulaCell cell);
}
