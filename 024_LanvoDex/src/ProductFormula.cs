/*
 * Multiplies the values of the two operands for a selector. The formula text joins both operands
 * around a separator string returned by DecryptString.
 */
using LanvoDex.Actions;

internal class ProductFormula : ValueRangeBase
{
    public ProductFormula(AxisSource left, AxisSource right)
        : base(left, right)
    {
    }

    protected internal override double Evaluate(
        ValueSelector selector)
    {
        return this.Left().GetValue(selector) * this.Right().GetValue(selector);
    }

    public override string FormulaText()
    {
        int key = 1;
        return this.Left() + PdfNamedAction.DecryptString("", key) + this.Right();
    }
}
