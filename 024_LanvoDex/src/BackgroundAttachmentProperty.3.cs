/*
 * Holds the background-attachment enum value; the token list itself is handled by
 * EnumPropertyBase. This class adds the property type, a blank instance for CreateEmpty and a
 * factory for scroll.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///             see <see cref="PropertyType.BackgroundAttachment"/>
///             </summary>
internal class BackgroundAttachmentProperty : EnumPropertyBase<AttachmentType>
{
	internal BackgroundAttachmentProperty(ComponentValue2 first, IList<ComponentValue2> others)
		: base(PropertyType.BackgroundAttachment, first, others)
	{
	}

	private BackgroundAttachmentProperty()
	{
	}

	private BackgroundAttachmentProperty(AttachmentType value)
		: base(PropertyType.BackgroundAttachment, value)
	{
	}

	protected override PropertyBase<EnumValue<AttachmentType>> CreateEmpty()
	{
		return new BackgroundAttachmentProperty();
	}

	/// <summary>
	/// Builds the property already set to scroll without parsing any tokens.
	/// </summary>
	public static BackgroundAttachmentProperty CreateScroll()
	{
		return new BackgroundAttachmentProperty(AttachmentType.Scroll);
	}
}
