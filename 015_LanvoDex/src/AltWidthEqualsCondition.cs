/// <summary>
/// Media condition that is true when GetLength's value exactly equals the context's screen width.
/// </summary>
internal class AltWidthEqualsCondition : BinaryCondition2, ICondition {
    public AltWidthEqualsCondition(Token left, Token right)
        : base(left, right)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return GetLength().Value() == context.ScreenSize.Width;
    }
}
