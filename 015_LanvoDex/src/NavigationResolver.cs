/*
 * Resolves nav-index and the four directional navigation properties for an element style. Each
 * method calls PropertyResolverBase.Resolve with the property type and an initial instance, then
 * unwraps the resolved value. NavIndex returns its number form, and the directional ones return
 * ContentValue.
 */
using SC = System.Drawing.Color;

using LanvoDex.General.Paper.Css.Model;

internal class NavigationResolver : PropertyResolverBase
{
    internal NavigationResolver(ElementStyle style) : base(style)
    { }

    public LengthOrKeyword NavIndex()
    {
        return this.Resolve<NavIndexProperty>(PropertyType.NavIndex, NavIndexProperty.CreateInitial()).Value().GetNumber();
    }

    public ContentProperty.ContentValue NavUp()
    {
        return this.Resolve<NavUpProperty>(PropertyType.NavUp, NavUpProperty.CreateInitial()).Value().Content();
    }

    public ContentProperty.ContentValue NavLeft()
    {
        return this.Resolve<NavLeftProperty>(PropertyType.NavLeft, NavLeftProperty.Initial).Value().Content();
    }

    public ContentProperty.ContentValue NavDown()
    {
        return this.Resolve<NavDownProperty>(PropertyType.NavDown, NavDownProperty.Initial()).Value().Content();
    }

    public ContentProperty.ContentValue NavRight()
    {
        return this.Resolve<NavRightProperty>(PropertyType.NavRight, NavRightProperty.CreateDefault()).Value().Content();
    }
}
