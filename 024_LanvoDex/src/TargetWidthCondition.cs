/// <summary>
/// Holds when the value from ᜀ().ᜇ() equals the width reported by the context's ᜆ().
/// </summary>
internal class TargetWidthCondition : sprḝ, sprể
{
    public TargetWidthCondition(CssTokenReader first, CssTokenReader second) : base(first, second)
    {
    }

    public override bool IsContentWidthAtLeast(EvaluationContext context)
    {
        return ᜀ().ᜇ() == context.ᜆ().Width;
    }
}
