namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Matches when the argument's value equals the element's alternate width.
    /// </summary>
    internal class SameAlternateWidthRule : sprḛ, sprỂ
    {
        public SameAlternateWidthRule(Argument A_0, Argument A_1) : base(A_0, A_1) { }

        public override bool IsAlternateWidthMatch(sprώ A_0)
        {
            // Same exact float comparison as the width rule, but taken against the alternate
            // bounds rather than the primary ones.
            return this.ᜀ().ᜇ() == A_0.ᜆ().Width;
        }

    }
}
