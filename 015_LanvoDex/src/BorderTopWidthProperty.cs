using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    internal BorderTopWidthProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.BorderTopWidth, firstToken, tokenList)
    {
    }

    internal BorderTopWidthProperty(BorderWidthProperty val): base(PropertyType.BorderTopWidth, val)
    {
    }

    private BorderTopWidthProperty()
    {
    }

    protected override CssPropertyValue<BorderWidthProperty> CreateInstance()
    {
        return new BorderTopWidthProperty();
    }

    public static BorderTopWidthProperty CreateDefault()
    {
        return new BorderTopWidthProperty(BorderWidthProperty.CreateMedium());
    }
}
