/*
 * Holds the ElementStyle shared by the property resolvers and gives them three lookups: FindValue
 * by property type, ResolveValue by type with a caller-supplied default, and GetValueOr keyed by a
 * property instance.
 */
#pragma warning disable CS1591

internal class PropertyResolverBase
{
    private readonly ElementStyle style;

    internal PropertyResolverBase(ElementStyle style)
    {
        this.style = style;
    }

    protected ElementStyle Provider()
    {
        return this.style;
    }

    internal T Resolve<T>(LanvoDex.General.Paper.Css.Model.PropertyType type) where T : CssProperty
    {
        return this.style.FindValue<T>(type);
    }

    internal T Resolve<T>(LanvoDex.General.Paper.Css.Model.PropertyType type, T defaultValue) where T : CssProperty
    {
        return this.style.ResolveValue<T>(type, defaultValue);
    }

    internal T Resolve<T>(T property) where T : CssProperty
    {
        return this.style.GetValueOr<T>(property);
    }
}
