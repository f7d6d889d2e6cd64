using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

internal class PercentToken : ScalarExpression
{

    public override byte Root
    {
        get { return 20; }
    }

    public override void ToString(StringBuilder resultString, FormulaCell cell)
    {
        resultString.Append("%");
    }

    public override int Precedence
    {
        get { return 1; }
    }

    public override IRangeFormatter Items()
    {
        return LeftChild();
    }

    public override double OnCalculate(double number)
    {
        return number / 100d;
    }

    public PercentToken()
    {
    }
}
