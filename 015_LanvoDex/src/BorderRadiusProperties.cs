/*
 * Reads the four corner radii from an element style: each method resolves one border-radius
 * property type through the shared resolver base and returns that property's value pair unchanged.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BorderRadiusProperties : PropertyResolverBase
{
    internal BorderRadiusProperties(ElementStyle style) : base(style) { }

    public ValuePair TopLeftRadius()
    {
        // The second argument is built before Resolve runs, so a new default instance is made on
        // every call even when the style declares the property; the other three corners work the
        // same way.
        BoxShadowProperty resolved = this.Resolve<BoxShadowProperty>(PropertyType.BorderTopLeftRadius, BoxShadowProperty.CreateDefault());
        return resolved.Value();
    }

    public ValuePair TopRightRadius()
    {
        BorderTopRightRadiusProperty resolved = this.Resolve<BorderTopRightRadiusProperty>(PropertyType.BorderTopRightRadius, BorderTopRightRadiusProperty.CreateInitial());
        return resolved.Value();
    }

    public ValuePair BottomRightRadius()
    {
        BorderBottomRightRadiusProperty resolved = this.Resolve<BorderBottomRightRadiusProperty>(PropertyType.BorderBottomRightRadius, BorderBottomRightRadiusProperty.InitialBorderBottomRightRadius());
        return resolved.Value();
    }

    public ValuePair BottomLeftRadius()
    {
        BorderBottomLeftRadiusProperty resolved = this.Resolve<BorderBottomLeftRadiusProperty>(PropertyType.BorderBottomLeftRadius, BorderBottomLeftRadiusProperty.InitialBorderBottomLeftRadius());
        return resolved.Value();
    }
}
