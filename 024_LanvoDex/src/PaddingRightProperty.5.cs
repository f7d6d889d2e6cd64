/*
 * Defines padding-right with a CssPerspective value, relying on the CssProperty base for token
 * parsing since this class has no Create override.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingRightProperty : CssProperty<CssPerspective>
{
    #region Ctor

    internal PaddingRightProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.PaddingRight, token, tokens)
    {
    }

    internal PaddingRightProperty(CssPerspective value)
        : base(PropertyType.PaddingRight, value)
    {
    }

    PaddingRightProperty()
    {
    }

    #endregion

    #region Overrides

    protected override CssProperty<CssPerspective> CreateEmpty()
    {
        return new PaddingRightProperty();
    }

    #endregion

    #region Properties

    public static PaddingRightProperty DefaultValue
    {
        get
        {
            // The default pairs an empty term with a unitless 0 length, the same shape
            // CssUnitValueParser gives a zero Number token.
            return new PaddingRightProperty(new CssPerspective(CssTerm.Empty, new CssLength(0.0f, CssUnitType.Number)));
        }
    }

    #endregion
}
