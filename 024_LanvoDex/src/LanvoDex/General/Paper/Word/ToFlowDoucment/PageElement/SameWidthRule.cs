namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Matches when the argument's value equals the element's width.
    /// </summary>
    internal class SameWidthRule:sprḛ,sprỂ
    {
        public SameWidthRule(Argument A_0, Argument A_1) : base(A_0, A_1) { }

        public override bool IsAlternateWidthMatch(sprώ A_0)
        {
            // Exact float equality, so widths differing only by rounding do not match.
            return this.ᜀ().ᜇ() == A_0.ᜁ().Width;
        }

    }
}
