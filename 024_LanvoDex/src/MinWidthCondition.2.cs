/// <summary>
/// Holds when the parsed numeric value is greater than or equal to the viewport width.
/// </summary>
internal class MinWidthCondition : CssConditionBase
{
    public MinWidthCondition(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
    }

    public override bool FitsWidth(EvaluationContext context)
    {
        return GetValue().GetNumber() >= context.GetViewport().Width;
    }
}
