/*
 * Defines the background-attachment property as a typed property over AttachmentType, built either
 * from tokens or directly from a single attachment value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentProperty : PropertyBase<AttachmentType>
{
    internal BackgroundAttachmentProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.BackgroundAttachment, token, tokens)
    {
    }

    private BackgroundAttachmentProperty()
    {
    }

    private BackgroundAttachmentProperty(AttachmentType attachment)
        : base(PropertyType.BackgroundAttachment, attachment)
    {
    }

    protected override TypedProperty<CssTypedValue<AttachmentType>> CreateEmpty()
    {
        return new BackgroundAttachmentProperty();
    }

    /// <summary>
    /// Produces a property already set to AttachmentType.Scroll, with no tokens behind it.
    /// </summary>
    public static BackgroundAttachmentProperty CreateScrolled()
    {
        return new BackgroundAttachmentProperty(AttachmentType.Scroll);
    }
}
