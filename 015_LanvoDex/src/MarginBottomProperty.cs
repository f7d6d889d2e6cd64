using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parsing is left to the base class. The initial value is ZeroableLength.CreateZero(), which the
/// margin shorthand also uses as its bottom default.
/// </summary>
internal class MarginBottomProperty : CssPropertyValue<ZeroableLength>
{
    internal MarginBottomProperty(Token declaration, IList<Token> tokens)
        : base(PropertyType.MarginBottom, declaration, tokens)
    {
    }

    internal MarginBottomProperty(ZeroableLength sample)
        : base(PropertyType.MarginBottom, sample)
    {
    }

    private MarginBottomProperty()
    {
    }

    protected override CssPropertyValue<ZeroableLength> CreateInstance()
    {
        return new MarginBottomProperty();
    }

    public static MarginBottomProperty CreateInitial()
    {
        return new MarginBottomProperty(ZeroableLength.CreateZero());
    }
}
