/*
 * Exposes nav-index and the four directional navigation properties of a style rule as typed
 * values. Each accessor fetches its property from the base PropertyGroup by PropertyType, passing
 * a newly created default instance on every call. It then converts the value: a BleedValue for
 * NavIndex and a NavValue.Target for each direction.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Values;

internal class NavigationProperties : PropertyGroup
{
    /// <summary>
    /// The style rule is handed to the base group, which every accessor reads from.
    /// </summary>
    internal NavigationProperties(StyleRule ctor) : base(ctor)
    {

    }

    [System.Runtime.CompilerServices.SpecialName]
    public BleedValue NavIndex()
    {
        return GetProperty<NavIndexProperty>(PropertyType.NavIndex, NavIndexProperty.CreateDefault()).GetValue().ToBleedValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NavValue.Target NavUp()
    {
        return GetProperty<NavUpProperty>(PropertyType.NavUp, NavUpProperty.CreateDefault()).GetValue().ToNavValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NavValue.Target NavLeft()
    {
        return GetProperty<NavLeftValue>(PropertyType.NavLeft, NavLeftValue.CreateDefault()).GetValue().ToNavValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NavValue.Target NavDown()
    {
        return GetProperty<NavDownProperty>(PropertyType.NavDown, NavDownProperty.DefaultNavDown()).GetValue().ToNavValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NavValue.Target NavRight()
    {
        return GetProperty<NavRightProperty>(PropertyType.NavRight, NavRightProperty.CreateDefault()).GetValue().ToNavValue();
    }
}
