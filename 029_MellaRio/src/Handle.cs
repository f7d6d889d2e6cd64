/// <summary>
/// Every method takes the FormulaEvaluationCell it acts on. Only Write also takes a formatter and an append
/// flag.
/// </summary>
internal interface Handle
{
    ChartAxisKind AxisKind { get; }
    void Attach(FormulaEvaluationCell cell);
    bool CanRead(FormulaEvaluationCell cell);
    bool CanWrite(FormulaEvaluationCell cell);
    void Write(IRangeFormatter formatter, FormulaEvaluationCell cell, bool append);
    IRangeFormatter CreateFormatter(FormulaEvaluationCell cell);
    IRangeFormatter FindFormatter(FormulaEvaluationCell cell);
}
