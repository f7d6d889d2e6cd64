/*
 * Layout span whose only override reports its kind as BasicLayoutSpanType.Space to callers.
 */
using LanvoDex;
using LanvoDex.General.Find;

class SpaceSpanLayout : LayoutSpanBase
{
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType()
    {
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
        }
    }
}
