/// <summary>
/// Evaluates the left and right operands in the same render context and returns their sum; Describe
/// joins both operands' string forms.
/// </summary>
internal class CompositeSize : ActionExpression
{
    public CompositeSize(NumericBase left, NumericBase right)
        : base(left, right)
    {
    }

    protected internal override double ComputeValue(RenderContext2 context)
    {
        return Left().GetValue(context) + Right().GetValue(context);
    }

    public override string Describe()
    {
        return string.Concat((object)Left(), (object)"", (object)Right());
    }
}
