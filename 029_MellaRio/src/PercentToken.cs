/*
 * Postfix percent operator node. It renders "%" and divides its single operand by 100, and its
 * operand comes from the left child.
 */
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

internal class PercentToken : ScalarExpression
{

    public override byte TokenCode()
    {
        return 20;
    }

    public override void AppendOperator(StringBuilder resultString, FormulaEvaluationCell cell)
    {
        resultString.Append("%");
    }

    public override int Precedence()
    {
        return 1;
    }

    /// <summary>
    /// The operand is the left child of this node.
    /// </summary>
    public override IRangeFormatter Items()
    {
        return LeftChild();
    }

    /// <summary>
    /// For example, 50 becomes 0.5 and 7 becomes 0.07.
    /// </summary>
    public override double Compute(double number)
    {
        return number / 100d;
    }

    public PercentToken()
    {
    }
}
