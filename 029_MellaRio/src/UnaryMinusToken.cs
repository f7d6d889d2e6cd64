/*
 * Unary negation node. It renders "-" before its operand and flips the operand's sign, so 3
 * becomes -3.
 */
using System.Text;

internal class UnaryMinusToken : ScalarExpression
{

    public override byte TokenCode()
    {
        return 19;
    }

    public override void AppendOperator(StringBuilder resultString, FormulaEvaluationCell cell)
    {
        resultString.Append("-");
    }

    public override int Precedence()
    {
        return 2;
    }


    public override double Compute(double number)
    {
        return -number;
    }

    public UnaryMinusToken()
    {
    }
}
