/*
 * Background attachment property whose value is held as an enum over AttachmentType.
 * CreateScrolling builds one set to Scroll through the private value constructor, and CreateNew
 * returns a blank instance for the base class to fill.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentProperty : CssEnumProperty<AttachmentType>
{
    internal BackgroundAttachmentProperty(CssTerm error, IList<CssTerm> values)
        : base(PropertyType.BackgroundAttachment, error, values)
    {
    }

    private BackgroundAttachmentProperty()
    {
    }

    private BackgroundAttachmentProperty(AttachmentType value)
        : base(PropertyType.BackgroundAttachment, value)
    {
    }

    protected override CssPropertyBase<CssEnumValue<AttachmentType>> CreateNew()
    {
        return new BackgroundAttachmentProperty();
    }

    public static BackgroundAttachmentProperty CreateScrolling()
    {
        return new BackgroundAttachmentProperty(AttachmentType.Scroll);
    }
}
