internal partial class MinimumWidthCondition : CssActionBase, ICondition
{
    public MinimumWidthCondition(Token name, Token value)
        : base(name, value)
    {
        // The bound is parsed once here, so Matches only compares two numbers.
        minimumValue = new CssValueParser().Parse(value);
    }

    public override bool Matches(MediaContext context)
    {
        // The bound is inclusive, so a resolution equal to it matches.
        return context.Resolution.ToNumber() >= minimumValue.ToNumber();
    }
}
