/*
 * Reads the flex settings of one element style through the resolver base. FlexBasis yields its
 * inner length-or-keyword, and FlexDirection and FlexWrap reduce to keywords. FlexGrow and
 * FlexShrink unwrap twice to reach a plain float.
 */
using LanvoDex.General.Paper.Css.Model;

internal class FlexProperties : PropertyResolverBase
{
    internal FlexProperties(ElementStyle style) : base(style) { }

    public LengthOrKeyword FlexBasis()
    {
        FlexBasisProperty resolved = Resolve<FlexBasisProperty>(PropertyType.FlexBasis, FlexBasisProperty.CreateDefault());
        return resolved.Value().Inner();
    }

    public FlexDirection FlexDirection()
    {
        FlexDirectionProperty resolved = Resolve<FlexDirectionProperty>(PropertyType.FlexDirection, FlexDirectionProperty.CreateDefault());
        return resolved.Value().Keyword();
    }

    public float FlexGrow()
    {
        FlexGrowProperty resolved = Resolve<FlexGrowProperty>(PropertyType.FlexGrow, FlexGrowProperty.CreateDefault());
        // Two unwraps reach the float, so a caller never sees the number wrapper; FlexShrink
        // follows the same chain.
        return resolved.Value().Inner().Value();
    }

    public float FlexShrink()
    {
        FlexShrinkProperty resolved = Resolve<FlexShrinkProperty>(PropertyType.FlexShrink, FlexShrinkProperty.Create());
        return resolved.Value().Inner().Value();
    }

    public FlexWrap FlexWrap()
    {
        FlexWrapProperty resolved = Resolve<FlexWrapProperty>(PropertyType.FlexWrap, FlexWrapProperty.CreateDefault);
        return resolved.Value().Keyword();
    }
}
