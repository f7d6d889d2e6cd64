/*
 * Holds a nav-left declaration as a NavValue built from the value token CssValueParser picks out.
 * The default comes from NavValue.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavLeftValue : CssPropertyBase<NavValue>
{
    internal NavLeftValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.NavLeft, name, tokens)
    {
    }

    /// <summary>
    /// This constructor is private, so code outside the class gets a preset value only through
    /// CreateDefault.
    /// </summary>
    private NavLeftValue(NavValue value)
        : base(PropertyType.NavLeft, value)
    {
    }

    private NavLeftValue()
    {
    }

    internal override NavValue Parse(IList<CssToken2> tokens)
    {
        // No priority is read here, so IsImportant is not set by this Parse.
        CssValueParser parser = new CssValueParser(NameToken, tokens);
        return new NavValue(parser.ValueToken);
    }

    protected override CssPropertyBase<NavValue> CreateEmpty()
    {
        return new NavLeftValue();
    }

    internal static NavLeftValue CreateDefault()
    {
        return new NavLeftValue(NavValue.CreateDefault());
    }
}
