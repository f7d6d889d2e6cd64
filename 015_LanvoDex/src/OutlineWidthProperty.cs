using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    internal OutlineWidthProperty(Token name, IList<Token> tokens) : base(PropertyType.OutlineWidth, name, tokens) { }

    internal OutlineWidthProperty(BorderWidthProperty value) : base(PropertyType.OutlineWidth, value) { }

    private OutlineWidthProperty() { }

    protected override CssPropertyValue<BorderWidthProperty> CreateInstance()
    {
        return new OutlineWidthProperty();
    }

    public static OutlineWidthProperty Initial
    {
        get { return new OutlineWidthProperty(new BorderWidthProperty(Token.CreateEmpty(), LanvoDex.General.Paper.Css.Model.BorderWidth.Medium)); }
    }
}
