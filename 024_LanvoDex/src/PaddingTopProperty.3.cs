/*
 * Declares PaddingTop as a general CssValue property rather than an enum one, built from parsed
 * tokens or from a ready CssValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PaddingTopProperty : PropertyBase<CssValue>
{
    internal PaddingTopProperty(CssToken name, IList<CssToken> values): base(PropertyType.PaddingTop, name, values) { }
    internal PaddingTopProperty(CssValue value): base(PropertyType.PaddingTop, value) { }
    
    private PaddingTopProperty() { }

    protected override PropertyBase<CssValue> CreateEmpty()
    {
        return new PaddingTopProperty();
    }

    /// <summary>
    /// The default is a zero length with unit type Number, paired with the token that
    /// CssToken.xmk() returns.
    /// </summary>
    public static PaddingTopProperty Create()
    {
        return new PaddingTopProperty(new CssValue(CssToken.xmk(), new CssLength(0f, CssUnitType.Number)));
    }
}
