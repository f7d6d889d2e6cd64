// The sheet's transition formula evaluation (the fAltExprEval bit 0x4000 of the BIFF WSBOOL options, which the
// reader stores in optionFlags; the bit IsAutoFit()/IsDirty() read), under the name the formula evaluator gives it
// (FormulaEvaluator7.EvaluateVectorPair: text operands of an operator count as 0; its twins FormulaEvaluatorA and FormulaEvaluator3.5.3,
// out, ask the workbook options).
internal partial class Worksheet2
{
    internal bool TreatTextAsZero()
    {
        return (optionFlags & 16384) != 0;
    }
}
