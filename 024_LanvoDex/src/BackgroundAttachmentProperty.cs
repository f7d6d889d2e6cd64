/*
 * Holds the background-attachment keyword as an AttachmentType, relying on the sprᶋ base for
 * parsing and storage. Instances come from parsing, from cloning through CreateEmpty, or from
 * CreateScroll.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

class BackgroundAttachmentProperty : sprᶋ<AttachmentType>
{
    /// <summary>
    /// Returns a blank instance from the private constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<AttachmentType>> CreateEmpty()
    {
        return new BackgroundAttachmentProperty();
    }

    #region Constructors ==================

    internal BackgroundAttachmentProperty(TokenReader current, IList<TokenReader> tokens)
        : base(PropertyType.BackgroundAttachment, current, tokens)
    {
    }

    /// <summary>
    /// ctor Clone
    /// </summary>
    private BackgroundAttachmentProperty()
    {
    }

    /// <summary>
    /// ctor Initial
    /// </summary>
    private BackgroundAttachmentProperty(AttachmentType value)
        : base(PropertyType.BackgroundAttachment, value)
    {
    }

    /// <summary>
    /// Builds an instance fixed to the Scroll keyword.
    /// </summary>
    public static BackgroundAttachmentProperty CreateScroll()
    {
        return new BackgroundAttachmentProperty(AttachmentType.Scroll);
    }

    #endregion
}
