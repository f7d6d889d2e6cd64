internal partial class MaxValueCondition : AttributeSelectorBase, ISelectorCondition
{
    public MaxValueCondition(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
        // The limit is parsed once, here, and reused on every Matches call.
        this.limit = new CssExpressionParser().Parse(value);
    }

    public override bool Matches(EvaluationContext context)
    {
        // Matches when the feature value is at or below the limit, so equal values pass.
        return context.GetFeatureValue().ToNumber() <= this.limit.ToNumber();
    }
}
