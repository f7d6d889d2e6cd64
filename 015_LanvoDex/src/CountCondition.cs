/// <summary>
/// Media condition on the count from the context metrics: zero, the default when no value is given,
/// matches any count above zero, while any other value must equal the count exactly; negative
/// values throw.
/// </summary>
internal class CountCondition : IntegerPropertyBase, ICondition
{
    public CountCondition(Token name, Token value)
        : base(name, value)
    {
        if (GetIntValue() < 0)
        {
            throw new UnexpectedTokenException(value);
        }
    }

    public CountCondition(Token name)
        : base(name, 0) { }

    public override bool Matches(MediaContext context)
    {
        if (GetIntValue() != 0)
        {
            return context.Metrics.GetCount() == GetIntValue();
        }
        return context.Metrics.GetCount() > GetIntValue();
    }
}
