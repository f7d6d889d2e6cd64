/// <summary>
/// Evaluates both operands in the given context and divides left by right as doubles, so a zero
/// right side gives infinity or NaN instead of throwing; ToString joins both operands with " / ".
/// </summary>
internal class RatioExpression : BinaryExpression
{
    public RatioExpression(ValueExpression left, ValueExpression right)
        :
        base(left, right)
    { 
    }


    /// <summary>
    /// Get double value
    /// </summary>
    protected internal override double Evaluate(ItemCollection5 context)
    {
        double numerator = Left().Evaluate(context);
        double denominator = Right().Evaluate(context);

        return numerator / denominator;
    }

    public override string ToString()
    {
        return Left() + " / " + Right();
    }
}
