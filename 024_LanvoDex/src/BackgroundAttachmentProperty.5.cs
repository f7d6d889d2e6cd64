/*
 * Declares background-attachment as an enum-valued property over AttachmentType. A bare instance
 * is returned as the base class's factory, and Default() is built on AttachmentType.Scroll.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentProperty : EnumPropertyBase<AttachmentType>
{
    internal BackgroundAttachmentProperty(CssToken2 token, IList<CssToken2> tokens)
        : base(PropertyType.BackgroundAttachment, token, tokens)
    {

    }

    private BackgroundAttachmentProperty()
    {

    }
    private BackgroundAttachmentProperty(AttachmentType valueType)
        : base(PropertyType.BackgroundAttachment, valueType)
    {
    }

    protected override CssPropertyBase<EnumValue<AttachmentType>> CreateFactory()
    {
        return new BackgroundAttachmentProperty();
    }
    public static BackgroundAttachmentProperty Default()
    {
        // Uses the private value constructor, the only shown way to give this property a value
        // without tokens.
        return new BackgroundAttachmentProperty(AttachmentType.Scroll);
    }
}
