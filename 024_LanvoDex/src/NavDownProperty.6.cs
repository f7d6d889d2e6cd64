/*
 * Declares the nav-down property, whose NavTarget value wraps the token that a NumberParser reads
 * from the declared values, starting from NavTarget.Auto.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class NavDownProperty : CssProperty<NavTarget>
{
    internal NavDownProperty(CssValue2 source, IList<CssValue2> values) : base(PropertyType.NavDown, source, values)
    {
    }

    private NavDownProperty(NavTarget initial) : base(PropertyType.NavDown, initial)
    {
    }

    private NavDownProperty() : base()
    {
    }

    internal override NavTarget BuildValue(IList<CssValue2> values)
    {
        // The parser is given Source and the declared values, and the token from ReadToEnd is
        // wrapped as the target.
        var stackSource = new NumberParser(Source, values);
        return new NavTarget(stackSource.ReadToEnd());
    }

    protected override CssProperty<NavTarget> CreateEmpty()
    {
        return new NavDownProperty();
    }

    /// <summary>
    /// The value constructor is private, so outside code can get the Auto start value only through
    /// this internal getter.
    /// </summary>
    internal static NavDownProperty Default
    {
        get { return new NavDownProperty(NavTarget.Auto); }
    }
}
