/*
 * Represents the CSS padding-right property as one CssExpression, which can be built from a
 * shorthand token and its parts or from a ready expression.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingRightProperty : PropertyBase<CssExpression>
{
    #region Constructors

    internal PaddingRightProperty(CssToken pShortHand, IList<CssToken> parts) :
        base(PropertyType.PaddingRight, pShortHand, parts)
    { }
    internal PaddingRightProperty(CssExpression v) :
        base(PropertyType.PaddingRight, v)
    { }
    /// <summary>
    /// Lets CreateInstance return an empty instance without needing a value.
    /// </summary>
    private PaddingRightProperty() : base() { }

    #endregion

    protected override PropertyBase<CssExpression> CreateInstance()
    {
        return new PaddingRightProperty();
    }

    /// <summary>
    /// Gets the instance of padding-right property with initial values.
    /// </summary>
    /// <returns>instance of padding-right property</returns>
    static public PaddingRightProperty CreateDefault()
    {
        // The initial value is a unitless zero length (0 with CssUnitType.Number).
        return new PaddingRightProperty(new CssExpression(CssToken.wjy(), new CssLength(0f, CssUnitType.Number)));
    }
}
