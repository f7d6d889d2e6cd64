/*
 * Represents the background-clip CSS property as a Box keyword value, built either from parsed
 * tokens or directly from a keyword through the base class. CreateInstance supplies an empty
 * instance to the base class, and CreateBorderBoxInitial gives the border-box starting value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundClipProperty : CssStructValue<Box>
{
    #region Constructor

    internal BackgroundClipProperty(Token implied, IList<Token> expression)
        : base(PropertyType.BackgroundClip, implied, expression)
    {
    }

    internal BackgroundClipProperty(Box keywordType)
        : base(PropertyType.BackgroundClip, keywordType)
    {
    }

    private BackgroundClipProperty()
    {
    }

    #endregion

    #region Overrided members

    protected override CssPropertyValue<StructValue<Box>> CreateInstance()
    {
        return new BackgroundClipProperty();
    }

    #endregion

    #region Internal members

    /// <summary>
    /// Gives a new instance on each call, so callers can change it without affecting other users of
    /// the initial value.
    /// </summary>
    public static BackgroundClipProperty CreateBorderBoxInitial()
    {
        return new BackgroundClipProperty(Box.BorderBox);
    }
    #endregion
}
