/*
 * Background-attachment property holding an AttachmentType. Token parsing is left to the base
 * class, CreateInstance gives the blank instance the base needs, and CreateScrolling builds the
 * Scroll value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentProperty : CssStructValue<AttachmentType>
{
    internal BackgroundAttachmentProperty(Token caller, IList<Token> param)
        : base(PropertyType.BackgroundAttachment, caller, param)
    { }

    private BackgroundAttachmentProperty() { }

    private BackgroundAttachmentProperty(AttachmentType param) : base(PropertyType.BackgroundAttachment, param) { }

    protected override CssPropertyValue<StructValue<AttachmentType>> CreateInstance() { return new BackgroundAttachmentProperty() { }; }

    public static BackgroundAttachmentProperty CreateScrolling() { return new BackgroundAttachmentProperty(AttachmentType.Scroll); }
}
