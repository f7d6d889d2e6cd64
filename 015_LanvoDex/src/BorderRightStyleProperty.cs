/*
 * Represents the border-right-style property as a BorderStyle keyword, built from parsed tokens or
 * directly from a keyword through the base class. The initial value is none.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderRightStyleProperty : CssStructValue<BorderStyle>
{
    #region Constructor

    internal BorderRightStyleProperty(Token implied, IList<Token> expression)
        : base(PropertyType.BorderRightStyle, implied, expression)
    {
    }

    private BorderRightStyleProperty()
    {
    }

    internal BorderRightStyleProperty(BorderStyle keywordType)
        : base(PropertyType.BorderRightStyle, keywordType)
    {
    }

    #endregion

    #region Overrided members

    protected override CssPropertyValue<StructValue<BorderStyle>> CreateInstance()
    {
        return new BorderRightStyleProperty();
    }

    #endregion

    #region Internal members

    /// <summary>
    /// Gives a new instance with the none style on each call, which is the style that this property
    /// starts with.
    /// </summary>
    public static BorderRightStyleProperty CreateInitial()
    {
        return new BorderRightStyleProperty(BorderStyle.None);
    }

    #endregion
}
