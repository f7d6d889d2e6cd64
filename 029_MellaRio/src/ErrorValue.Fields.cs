// Rest of the formula error operand ErrorValue (ErrorValue.cs): its two fields, and the shared error operands under
// the names CellValueEvaluator gives them. GetErrorValue maps the seven error texts (the order of CodeConverter's list:
// #DIV/0!, #N/A, #NAME?, #NULL!, #NUM!, #REF!, #VALUE!) to tmb, tlz, tma, tmc, tly, tmd, tme and any other text to
// tmf, which its callers test for the code None.
internal partial class ErrorValue
{
    private ErrorValue3 errorCode;
    private CellRange3 sheetRange;
    private static ErrorValue noError = new ErrorValue(ErrorValue3.None);

    internal static ErrorValue tmb => divideByZeroError;
    internal static ErrorValue tlz => notAvailableError;
    internal static ErrorValue tma => nameError;
    internal static ErrorValue tmc => nullError;
    internal static ErrorValue tly => numberError;
    internal static ErrorValue tmd => referenceError;
    internal static ErrorValue tme => valueError;
    internal static ErrorValue tmf => noError;
}
