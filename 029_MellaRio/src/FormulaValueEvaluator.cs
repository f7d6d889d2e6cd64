/*
 * Turns a parsed formula token array into a constant value when the formula is a single literal
 * token. EvaluateTokens screens the array and passes the lone token to EvaluateToken, which reads
 * integer, boolean, string and number tokens.
 */
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

internal class FormulaValueEvaluator
{
    public object EvaluateTokens(Ptg[] ptgs, IWorksheet sheet)
    {
        if (ptgs != null)
        {
            if (ptgs.Length == 1)
            {
                Ptg ptg = ptgs[0];
                return EvaluateToken(ptg, sheet);
            }
            else if (ptgs.Length == 0)
                return null;
        }
        // Null, empty and multi-token arrays all end here with null.
        return null;
    }

    private object EvaluateToken(Ptg ptg, IWorksheet sheet)
    {
        object value = null;
        FormulaToken ptgCode = ptg.TokenCode;
        switch (ptgCode)
        {
            case FormulaToken.tInteger:
                // Integers come back as double, the same type as tNumber values, so 5 becomes 5.0.
                value = (double)(ptg as IntegerPtg).Value;
                break;
            case FormulaToken.tBoolean:
                value = (ptg as BooleanPtg).GetValue();
                break;
            case FormulaToken.tStringConstant:
                value = (ptg as StringPtg).Text;
                break;
            case FormulaToken.tNumber:
                value = (ptg as NumberPtg).Value;
                break;
            // Any other token code leaves value null.
            default:
                break;
        }
        return value;
    }
}
