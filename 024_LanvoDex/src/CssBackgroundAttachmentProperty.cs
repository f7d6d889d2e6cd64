/*
 * Represents background-attachment as a typed AttachmentType value. It can be built from parsed
 * name and terms, from a single value, or empty through the parameterless constructor.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class CssBackgroundAttachmentProperty : CssTypedProperty<AttachmentType>
{
    internal CssBackgroundAttachmentProperty(TokenReader name, IList<TokenReader> terms) : base(PropertyType.BackgroundAttachment, name, terms)
    {
    }

    private CssBackgroundAttachmentProperty()
    {
    }

    private CssBackgroundAttachmentProperty(AttachmentType value)
        : base(PropertyType.BackgroundAttachment, value)
    {
    }

    protected override CssPropertyBase<CssValue<AttachmentType>> CreateDefaultInstance()
    {
        return new CssBackgroundAttachmentProperty();
    }

    /// <summary>
    /// Builds a Scroll instance directly through the value constructor, with no token parsing.
    /// </summary>
    public static CssBackgroundAttachmentProperty CreateScroll()
    {
        return new CssBackgroundAttachmentProperty(AttachmentType.Scroll);
    }
}
