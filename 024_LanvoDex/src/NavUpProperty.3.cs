/*
 * Defines the nav-up CSS property, whose value type is NavLeftValue. Parsing wraps the reader's
 * aaow() result with no further checks. The parameterless override returns an empty instance, and
 * Instance() builds a default one from NavLeftValue.nqn().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
internal class NavUpProperty : CssProperty<NavLeftValue>
{
    internal NavUpProperty(ComponentValue2 token, System.Collections.Generic.IList<ComponentValue2> values) : base(PropertyType.NavUp, token, values)
    {
    }
    private NavUpProperty(NavLeftValue value) : base(PropertyType.NavUp, value)
    {
    }
    private NavUpProperty()
    {
    }

    /// <summary>
    /// No token type is checked here, so any input becomes a NavLeftValue rather than raising a
    /// CssParseException.
    /// </summary>
    internal override NavLeftValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
    {
        CssTokenReader tokenManager = new CssTokenReader(ilz(), values);
        return new NavLeftValue(tokenManager.aaow());
    }

    protected override CssProperty<NavLeftValue> __n5feceb66ffc86f38d952786c()
    {
        return new NavUpProperty();
    }
    /// <summary>
    /// Each call builds a new property around a fresh NavLeftValue.nqn() value.
    /// </summary>
    static internal NavUpProperty Instance()
    {
        return new NavUpProperty(NavLeftValue.nqn());
    }
}
