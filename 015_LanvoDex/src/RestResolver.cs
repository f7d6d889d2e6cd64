/*
 * Resolves the rest-after and rest-before properties, each with a default instance, and returns
 * the LengthProperty2 value unchanged.
 */
using SC = System.Drawing.Color;

using LanvoDex.General.Paper.Css.Model;

internal class RestResolver : PropertyResolverBase
{
    internal RestResolver(ElementStyle style) : base(style)
    { }

    public LengthProperty2 RestAfter()
    {
        return this.Resolve<RestAfterProperty>(PropertyType.RestAfter, RestAfterProperty.CreateDefault()).Value();
    }

    public LengthProperty2 RestBefore()
    {
        return this.Resolve<RestBeforeProperty>(PropertyType.RestBefore, RestBeforeProperty.CreateDefault()).Value();
    }
}
