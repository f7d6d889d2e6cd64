using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginRightProperty : CssPropertyValue<ZeroableLength>
{
    internal MarginRightProperty(Token name, IList<Token> tokens) : base(PropertyType.MarginRight, name, tokens) { }

    internal MarginRightProperty(ZeroableLength value) : base(PropertyType.MarginRight, value) { }

    private MarginRightProperty() { }

    protected override CssPropertyValue<ZeroableLength> CreateInstance()
    {
        return new MarginRightProperty();
    }

    public static MarginRightProperty Initial
    {
        get { return new MarginRightProperty(ZeroableLength.CreateZero()); }
    }
}
