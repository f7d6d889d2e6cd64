/*
 * A binary formula node that multiplies its two operands' evaluated values.
 */
using LanvoDex;

internal class ProductFunction : FormulaBase
{
    public ProductFunction(ExpressionOperand left, ExpressionOperand right) : base(left, right)
    {
    }

    protected internal override double Evaluate(EvaluationContext context)
    {
        // Both operands are evaluated under the same context, and NaN or infinity carry through
        // the product.
        return (kyk().kyf(context) * kyl().kyf(context));
    }

    public override string ToString()
    {
        int num = 2;
        // The text is the left operand, then the string from PdfNamedAction.b, then the right
        // operand.
        return (kyk() + LanvoDex.Actions.PdfNamedAction.b("", num) + kyl());
    }
}
