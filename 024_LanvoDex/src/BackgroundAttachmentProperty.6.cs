/*
 * Models the background-attachment property over AttachmentType values, built either from parsed
 * tokens or from a fixed attachment type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentProperty : CssPropertyBase<AttachmentType>
{
    #region Constructors

    internal BackgroundAttachmentProperty(CssValue2 token, IList<CssValue2> tokens)
        : base(PropertyType.BackgroundAttachment, token, tokens)
    { }

    private BackgroundAttachmentProperty()
    { }

    private BackgroundAttachmentProperty(AttachmentType type)
        : base(PropertyType.BackgroundAttachment, type)
    { }

    #endregion

    #region Protected methods

    /// <summary>
    /// Returns a fresh instance made with the private parameterless constructor.
    /// </summary>
    protected override CssProperty<BoxValue<AttachmentType>> CreateAttachmentParser()
    {
        return new BackgroundAttachmentProperty();
    }

    #endregion

    #region publics methods

    /// <summary>
    /// Builds the scroll attachment through the private value constructor, which code outside this
    /// class cannot call directly.
    /// </summary>
    public static BackgroundAttachmentProperty CreateScrollAttachment()
    {
        return new BackgroundAttachmentProperty(AttachmentType.Scroll);
    }

    #endregion
}
