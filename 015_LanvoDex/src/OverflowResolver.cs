/*
 * Resolves overflow-x, overflow-y and overflow-style through PropertyResolverBase.Resolve, each
 * with a default instance. The two axis methods return the Overflow enum, while overflow-style
 * returns the whole OverflowStyleList.
 */
using SC = System.Drawing.Color;

using LanvoDex.General.Paper.Css.Model;

internal class OverflowResolver : PropertyResolverBase
{
    internal OverflowResolver(ElementStyle style) : base(style)
    { }

    public Overflow OverflowX()
    {
        return this.Resolve<OverflowXProperty2>(PropertyType.OverflowX, OverflowXProperty2.CreateDefault()).Value().EnumValue();
    }

    public Overflow OverflowY()
    {
        return this.Resolve<OverflowYProperty>(PropertyType.OverflowY, OverflowYProperty.CreateOverflowY).Value().EnumValue();
    }

    public OverflowStyleList OverflowStyle()
    {
        return this.Resolve<OverflowStyleProperty>(PropertyType.OverflowStyle, OverflowStyleProperty.CreateOverflowStyle).Value();
    }
}
