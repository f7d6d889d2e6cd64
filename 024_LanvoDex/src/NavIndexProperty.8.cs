/*
 * Parses the nav-index style into a CssPerspective and rejects any value whose length is zero or
 * negative. The value constructor is private, so outside code obtains a preset value only through
 * CreateDefault. That default is built from an empty term and CssLength2's default.
 */
#region Using
using LanvoDex.General.Paper.Css.Model;
#endregion

/// <summary>
/// Converts tokens to a value with a positive length.
/// </summary>
internal class NavIndexProperty : CssProperty<CssPerspective>
{
    #region Ctor
    internal NavIndexProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> inheritedTokens)
        : base(PropertyType.NavIndex, token, inheritedTokens)
    { }

    private NavIndexProperty(CssPerspective value) : base(PropertyType.NavIndex, value)
    { }

    private NavIndexProperty() { }
    #endregion

    internal override CssPerspective Parse(System.Collections.Generic.IList<CssTerm> terms)
    {
        var cursor = new CssValueCursor(GetToken(), terms);
        var value = new CssPerspective(cursor.Current());
        // The check is made on the parsed float: 0 or -2 throws, while 0.5 passes.
        if (value.GetLength().GetValue() <= 0f)
        {
            throw new CssParseException(cursor.Current());
        }
        return value;
    }

    protected override CssProperty<CssPerspective> CreateInstance()
    {
        return new NavIndexProperty();
    }
    #region Value factory methods

    internal static NavIndexProperty CreateDefault()
    {
        // The default is assembled directly and skips the positive-length check that Parse
        // applies.
        return new NavIndexProperty(new CssPerspective(CssTerm.CreateEmpty(), CssLength2.CreateDefault()));
    }
    #endregion
}
