/*
 * Unary plus node. It adds no text when rendered, and it passes its operand's evaluated result
 * through unchanged.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

internal class UnaryPlusToken : ScalarExpression
{

    public override byte TokenCode()
    {
        return 18;
    }

    /// <summary>
    /// Unary plus adds nothing to the rendered formula, so "+A1" is written back as "A1".
    /// </summary>
    public override void AppendOperator(StringBuilder resultString, FormulaEvaluationCell cell)
    {
        resultString.Append("");
    }

    public override int Precedence()
    {
        return 2;
    }

    /// <summary>
    /// The operand is evaluated with the current cell and its result is returned as it is, without
    /// numeric conversion. A missing operand yields the #VALUE error token.
    /// </summary>
    protected override IRangeFormatter Compute(FormulaEvaluationCell cell)
    {
        IRangeFormatter operand = Items();

        if (operand != null)
            return operand.Calculate(cell);

        return ErrorToken.ValueError;
    }

    public override double Compute(double number)
    {
        return number;
    }

    public UnaryPlusToken()
    {
    }
}
