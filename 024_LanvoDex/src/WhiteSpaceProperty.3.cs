/*
 * Holds the white-space CSS property as a WhiteSpace enum value, either parsed from tokens through
 * EnumProperty or given directly. The private constructor serves CreateEmptyInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WhiteSpaceProperty : EnumProperty<WhiteSpace>
{
    #region · Constructor ·

    internal WhiteSpaceProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.WhiteSpace, token, tokenList)
    {
    }

    internal WhiteSpaceProperty(WhiteSpace whiteSpace)
        : base(PropertyType.WhiteSpace, whiteSpace)
    {
    }

    private WhiteSpaceProperty()
    {
    }

    #endregion

    #region · Override Parser Rule ·

    protected override CssProperty<CssValue2<WhiteSpace>> CreateEmptyInstance()
    {
        return new WhiteSpaceProperty();
    }

    #endregion

    #region · Static · Empty ·

    public static WhiteSpaceProperty InitialWhiteSpace
    {
        // Each read returns a new instance set to Normal.
        get { return new WhiteSpaceProperty(WhiteSpace.Normal); }
    }

    #endregion
}
