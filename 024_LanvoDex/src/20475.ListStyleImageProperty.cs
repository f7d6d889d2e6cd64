/*
 * Declares list-style-image with an ImageValue payload. Only CreateEmpty is overridden, so turning
 * tokens into a value is left to CssPropertyBase2. The initial value is ImageValue.CreateNone().
 * Both the token constructor and the value constructor are internal.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class ListStyleImageProperty : CssPropertyBase2<ImageValue>
{
    #region Constructors

    internal ListStyleImageProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.ListStyleImage, textSnapshot, valueTokens)
    { }

    internal ListStyleImageProperty(ImageValue value)
        : base(PropertyType.ListStyleImage, value)
    { }

    private ListStyleImageProperty()
    { }

    #endregion

    #region Protected Methods

    protected override CssPropertyBase2<ImageValue> CreateEmpty()
    {
        return new ListStyleImageProperty();
    }

    #endregion

    #region Static Methods

    public static ListStyleImageProperty CreateInitial()
    {
        return new ListStyleImageProperty(ImageValue.CreateNone());
    }

    #endregion
}
