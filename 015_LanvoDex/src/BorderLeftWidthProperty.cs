using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents css property "border-left-width"
/// </summary>
internal class BorderLeftWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    internal BorderLeftWidthProperty(Token errorTerm, IList<Token> terms)
        : base(PropertyType.BorderLeftWidth, errorTerm, terms)
    {
    }

    internal BorderLeftWidthProperty(BorderWidthProperty val)
        : base(PropertyType.BorderLeftWidth, val)
    {
    }

    private BorderLeftWidthProperty()
    {
    }

    protected override CssPropertyValue<BorderWidthProperty> CreateEmpty()
    {
        return new BorderLeftWidthProperty();
    }
    public static BorderLeftWidthProperty CreateInitial()
    {
        return new BorderLeftWidthProperty(BorderWidthProperty.CreateMedium());
    }
    public static BorderLeftWidthProperty CreateAlternate()
    {
        return new BorderLeftWidthProperty(BorderWidthProperty.CreateZero());
    }
}
