/// <summary>
/// Computes the quotient of two metric sources: Evaluate divides the left value by the right under
/// one context, and ToString joins both operands around a helper-supplied separator.
/// </summary>
internal class RatioFunction : ArithmeticFunction
{
    public RatioFunction(MetricSource left, MetricSource right)
        : base(left, right)
    {
    }

    protected internal override double Evaluate(EvaluationContext context)
    {
        // Double division means a zero right value gives infinity or NaN instead of throwing; the
        // left operand is evaluated before the right.
        return GetLeft().Evaluate(context) / GetRight().Evaluate(context);
    }

    public override string ToString()
    {
        int key = 8;
        return string.Concat((object)GetLeft(), (object)LanvoDex.Actions.PdfNamedAction.b("", key), (object)GetRight());
    }
}
