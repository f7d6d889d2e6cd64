/*
 * Models an enum-valued property over AttachmentType, tagged PropertyType.BackgroundAttachment,
 * with parsing done by the EnumProperty base. The private value constructor is reached only
 * through the static factory, which presets Scroll.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentProperty : EnumProperty<AttachmentType>
{
	internal BackgroundAttachmentProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.BackgroundAttachment, term, terms)
	{
	}

	private BackgroundAttachmentProperty()
	{
	}

    private BackgroundAttachmentProperty(AttachmentType value) : base(PropertyType.BackgroundAttachment, value)
	{
    }

    protected override CssPropertyBase<PropertyValue<AttachmentType>> __n5feceb66ffc86f38d952786c()
    {
        return new BackgroundAttachmentProperty();
    }
    
    [SpecialName]
    public static BackgroundAttachmentProperty CreateScrollDefault()
    {
        return new BackgroundAttachmentProperty(AttachmentType.Scroll);
    }
}
