/*
 * Matches a box by its page count. A nonzero number needs exactly that many pages. Zero, which the
 * one-argument constructor uses and which negative input can never reach, matches any box with at
 * least one page.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CountCondition : IntegerConditionBase, ICondition
{
    public CountCondition(CssTerm tkSizeType, CssTerm tkSize) : base(tkSizeType, tkSize)
    {
        if (this.Number < 0)
        {
            throw new CssParseException(tkSize);
        }
    }

    public CountCondition(CssTerm tkSizeType) : base(tkSizeType, 0)
    {
    }

    public override bool Matches(CssBox box)
    {
        if (this.Number != 0)
        {
            return (box.Pages.Count == this.Number);
        }
        return (box.Pages.Count > this.Number);
    }
}
