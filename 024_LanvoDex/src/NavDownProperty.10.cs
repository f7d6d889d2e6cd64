/*
 * Represents a nav-down declaration whose value is a NavLeftValue. ParseValue passes the terms
 * through a CssTokenReader and wraps the normalized term without calling Validate first.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavDownProperty : CssProperty<NavLeftValue>
{

    internal NavDownProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.NavDown, term, terms)
    {
    }

    private NavDownProperty(NavLeftValue value)
        : base(PropertyType.NavDown, value)
    {
    }

    private NavDownProperty()
        : base()
    {
    }

    internal override NavLeftValue ParseValue(IList<ComponentValue2> terms)
    {
        // The terms are normalized only; no Validate call or number parsing happens before the
        // term is stored.
        var list = new CssTokenReader(GetTerm(), terms);

        return new NavLeftValue(list.Normalized());
    }

    protected override CssProperty<NavLeftValue> Instance()
    {
        return new NavDownProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static NavDownProperty CreateDefault()
    {
        // This factory is the only way to build an instance from a ready value, because that
        // constructor is private.
        return new NavDownProperty(NavLeftValue.Id());
    }
}
