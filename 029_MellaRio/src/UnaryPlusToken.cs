using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

internal class UnaryPlusToken : ScalarExpression
{

    public override byte Root
    {
        get { return 18; }
    }

    public override void ToString(StringBuilder resultString, FormulaCell cell)
    {
        resultString.Append("");
    }

    public override int Precedence
    {
        get { return 2; }
    }

    protected override IRangeFormatter CalculateValue(FormulaCell cell)
    {
        IRangeFormatter operand = Items();

        if (operand != null)
            return operand.Calculate(cell);

        return ErrorToken.ValueError;
    }

    public override double OnCalculate(double number)
    {
        return number;
    }

    public UnaryPlusToken()
    {
    }
}
