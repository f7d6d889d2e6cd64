/*
 * Matches when the condition's size value is greater than or equal to the box's page width, in
 * place of the inherited equality test.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WidthAtLeastCondition : WidthEqualsCondition
{
    public WidthAtLeastCondition(CssTerm tkSizeType, CssTerm tkSize) : base(tkSizeType, tkSize)
    {
    }

    public override bool Matches(CssBox box)
    {
        return (base.Size.Value >= box.PageSize.Width);
    }
}
