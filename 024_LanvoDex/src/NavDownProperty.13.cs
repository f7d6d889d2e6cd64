/*
 * Holds a NavTarget for downward navigation; token arguments are read through a CssTokenReader and
 * wrapped as a target, and only the token constructor and DefaultInstance are reachable from
 * outside.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class NavDownProperty : PropertyBase<NavTarget>
{
    internal NavDownProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.NavDown, source, args)
    {
    }

    private NavDownProperty(NavTarget value)
        : base(PropertyType.NavDown, value)
    {
    }

    private NavDownProperty()
    {
    }

    internal override NavTarget CreateValue(IList<CssToken> args)
    {
        var source = new CssTokenReader(Body, args);
        // Whatever GetRest returns becomes the target; no keyword or shape check happens here.
        return new NavTarget(source.GetRest());
    }

    protected override PropertyBase<NavTarget> CreateEmpty()
    {
        return new NavDownProperty();
    }

    internal static NavDownProperty DefaultInstance
    {
        get
        {
            // The default is the Auto target, new on each read.
            return new NavDownProperty(NavTarget.Auto);
        }
    }
}
