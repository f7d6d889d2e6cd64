using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MinWidthProperty : CssPropertyValue<NumberProperty>
{
    internal MinWidthProperty(Token name, IList<Token> tokens) : base(PropertyType.MinWidth, name, tokens) { }

    internal MinWidthProperty(NumberProperty value) : base(PropertyType.MinWidth, value) { }

    private MinWidthProperty() { }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new MinWidthProperty();
    }

    public static MinWidthProperty Initial
    {
        get { return new MinWidthProperty(NumberProperty.CreateZero()); }
    }
}
