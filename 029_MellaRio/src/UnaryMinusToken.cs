using System.Text;

internal class UnaryMinusToken : ScalarExpression
{

    public override byte Root
    {
        get { return 19; }
    }

    public override void ToString(StringBuilder resultString, FormulaCell cell)
    {
        resultString.Append("-");
    }

    public override int Precedence
    {
        get { return 2; }
    }


    public override double OnCalculate(double number)
    {
        return -number;
    }

    public UnaryMinusToken()
    {
    }
}
