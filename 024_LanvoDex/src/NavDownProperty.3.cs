/*
 * Models nav-down with a NavigationValue. CreateValue wraps the last term from a CssTermReader
 * without further checks, so the target comes from the final term of the list. The value
 * constructor is private, so outside code builds instances only from terms or through
 * CreateInitial, which uses NavigationValue.Auto().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// http://www.w3.org/TR/CSS2/ui.html#propdef-nav-up
/// </summary>
internal class NavDownProperty : CssPropertyBase<NavigationValue>
{
    internal NavDownProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.NavDown, propertyValue, propertyValues)
    {
    }
    private NavDownProperty(NavigationValue targetName)
        : base(PropertyType.NavDown, targetName)
    {
    }
    private NavDownProperty()
    {
    }

    internal override NavigationValue CreateValue(IList<CssTerm> propertyValues)
    {
        CssTermReader values = new CssTermReader(Source(), propertyValues);
        return new NavigationValue(values.GetLast());
    }

    protected override CssPropertyBase<NavigationValue> CreateEmpty()
    {
        return new NavDownProperty();
    }

    #region Keyword value instance
    internal static NavDownProperty CreateInitial()
    {
        return new NavDownProperty(NavigationValue.Auto());
    }
    #endregion
}
