/*
 * Defines the nav-down property. CreateValue wraps the parser's abgw result in a NavDownValue. The
 * value-taking constructor is private, so only Initial, through NavDownValue.nxn, builds an
 * instance from a ready value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavDownProperty : PropertyBase<NavDownValue>
{
    internal NavDownProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.NavDown, term, importants)
    { }
    private NavDownProperty(NavDownValue value)
        : base(PropertyType.NavDown, value)
    { }
    private NavDownProperty()
        : base()
    { }

    internal override NavDownValue CreateValue(IList<ComponentValue> values)
    {
        // abgw is read directly, without the abgy call that ColumnCountProperty makes first.
        PerspectiveParser c = new PerspectiveParser(ite(), values);
        return new NavDownValue(c.abgw());
    }

    protected override PropertyBase<NavDownValue> CreateInstance()
    {
        return new NavDownProperty();
    }

    #region CSSPropertyNavDown.Initial

    internal static NavDownProperty Initial()
    {
        return new NavDownProperty(NavDownValue.nxn());
    } 

    #endregion
}
