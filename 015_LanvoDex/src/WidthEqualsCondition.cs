/// <summary>
/// Media condition that is true when GetLength's value exactly equals the width of the context's
/// PaperSize().
/// </summary>
internal class WidthEqualsCondition : BinaryCondition2, ICondition {
    public WidthEqualsCondition(Token left, Token right)
        : base(left, right)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return GetLength().Value() == context.PaperSize().Width;
    }
}
