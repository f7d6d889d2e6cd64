/// <summary>
/// Holds when the value from ᜀ().ᜇ() exactly equals the width reported by the context's ᜁ().
/// </summary>
internal class ViewportWidthCondition : sprḝ, sprể
{
    public ViewportWidthCondition(CssTokenReader first, CssTokenReader second) : base(first, second)
    {
    }

    public override bool IsContentWidthAtLeast(EvaluationContext context)
    {
        return ᜀ().ᜇ() == context.ᜁ().Width;
    }
}
