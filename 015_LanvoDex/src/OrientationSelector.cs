/*
 * Orientation media feature: the constructor parses the value token's text through the registry,
 * and Matches compares the result with the box's orientation.
 */
using LanvoDex.General.Paper.Css.Model;

internal partial class OrientationSelector : MediaFeatureBase, Block2 
{
    public OrientationSelector(CssToken other, CssToken value)
        : base(other, value) 
    {
        orientation = CssValueRegistry.Lookup<LanvoDex.General.Paper.Css.Orientation>().Parse(value.Value());
    }

    public override bool Matches(LayoutBox3 arg0) 
    {
        return orientation == arg0.Orientation();
    }
}
