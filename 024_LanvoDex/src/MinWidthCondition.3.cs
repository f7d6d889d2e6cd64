/*
 * Media condition that holds when MaxValue's width is at least the element's viewport width;
 * minValue only reaches the base.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Values;
using LanvoDex.General.Paper.Css.Misc;

internal class MinWidthCondition : ExpressionSelector
{
    public MinWidthCondition(TokenReader minValue, TokenReader maxValue)
        : base(minValue, maxValue)
    {
    }

    public override bool IsSatisfied(ElementInfo element)
    {
        return MaxValue.Width >= element.Viewport.Width;
    }
}
