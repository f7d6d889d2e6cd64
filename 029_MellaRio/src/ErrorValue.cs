internal partial class ErrorValue : ArrayBase
{
    private static ErrorValue numberError = new ErrorValue(ErrorValue3.Number);
    private static ErrorValue valueError = new ErrorValue(ErrorValue3.Value);
    private static ErrorValue referenceError = new ErrorValue(ErrorValue3.Reference);
    private static ErrorValue nullError = new ErrorValue(ErrorValue3.Null);
    private static ErrorValue nameError = new ErrorValue(ErrorValue3.Name);
    private static ErrorValue notAvailableError = new ErrorValue(ErrorValue3.NotAvailable);
    private static ErrorValue unknownError = new ErrorValue(ErrorValue3.Unknown);
    private static ErrorValue divideByZeroError = new ErrorValue(ErrorValue3.DivideByZero);
    private static ErrorValue gettingDataError = new ErrorValue(ErrorValue3.GettingData);

    public static ErrorValue NumberError => numberError;
    public static ErrorValue ValueError => valueError;
    public static ErrorValue RefError => referenceError;
    public static ErrorValue NullError => nullError;
    public static ErrorValue NotApplicableError => notAvailableError;
    public static ErrorValue DivideByZeroError => divideByZeroError;
    public ErrorValue(ErrorValue3 code) { errorCode = code; }
    public ErrorValue(ErrorValue3 code, CellRange3 sheet) { errorCode = code; sheetRange = sheet; }
    public ErrorValue3 GetCode() => errorCode;
    public override NodeKind5 GetNodeKind() => NodeKind5.Error;
    public override object GetValue() => errorCode;
    public override byte GetTokenCode() => 28;

    public override bool SetStack(EvaluationContext2 context)
    {
        return false;
    }
    public override bool IsScalar() => true;

    public override void AppendTo(System.Text.StringBuilder builder, ParseContext context)
    {
        // NameUtil (the sheet-name writer of a 3-D error's sheet range) is held nowhere; this ParseContext text form is reached only by the ExprNode tree (out)
#if MELLARIO_UNSETTLED_NAMEUTIL
        if (sheetRange != null)
        {
            if (context == null)
            {
                NameUtil.AppendSheetName(sheetRange, builder);
            }
            else
            {
                NameUtil.AppendSheetName(context, sheetRange, builder);
            }
            builder.Append('!');
        }
#endif
        builder.Append(CodeConverter.FormatToken(errorCode));
    }
    public override bool IsSameAs(Operand other)
    {
        return other.GetNodeKind() == NodeKind5.Error && ((ErrorValue)other).errorCode == errorCode;
    }
}
