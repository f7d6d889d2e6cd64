/*
 * Models background-attachment as an enum-valued property over AttachmentType, with a factory for
 * the scroll value and a bare instance for the base class to fill.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class BackgroundAttachmentProperty : EnumPropertyBase<AttachmentType>
{
    internal BackgroundAttachmentProperty(CssTerm fromValue, IList<CssTerm> values) : base(PropertyType.BackgroundAttachment, fromValue, values)
    {
    }

    private BackgroundAttachmentProperty()
    {
    }

    private BackgroundAttachmentProperty(AttachmentType value) : base(PropertyType.BackgroundAttachment, value)
    {
    }

    protected override ValuePropertyBase<EnumValue<AttachmentType>> CreateEmpty()
    {
        return new BackgroundAttachmentProperty();
    }

    /// <summary>
    /// Builds an instance already set to scroll. The value constructor is private, so this factory
    /// is how a preset instance is made.
    /// </summary>
    public static BackgroundAttachmentProperty CreateScroll()
    {
        return new BackgroundAttachmentProperty(AttachmentType.Scroll);
    }
}
