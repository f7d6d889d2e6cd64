/*
 * Division node that evaluates left divided by right and joins the operands' string forms around a
 * separator.
 */
using LanvoDex.Actions;

internal class DivisionExpression : PdfBinaryExpression
{
    public DivisionExpression(PdfExpression left, PdfExpression right) : 
        base(left, right)
    {
    }
    
    protected internal override double Evaluate(EvaluationContext context)
    {
        // With doubles, a zero divisor gives infinity or NaN instead of throwing.
        return GetLeft().Evaluate(context) / GetRight().Evaluate(context);
    }
    
    public override string Format()
    {
        return string.Concat(GetLeft(), PdfNamedAction.DecryptString("", 11), GetRight());
    }
}
