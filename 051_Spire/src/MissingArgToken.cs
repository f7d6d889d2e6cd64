using Spire.DataExport.XLS.Formula;

internal class MissingArgToken : FormulaToken
{
    public MissingArgToken()
        : base(FormulaTokenCode.MissArg, 1, FormulaTokenType.Operand)
    {
    }

    public override string __n5feceb66ffc86f38d952786c()
    {
        return string.Empty;
    }
}
