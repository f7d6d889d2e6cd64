/*
 * Models the CSS background-attachment property as an enum-valued property over AttachmentType,
 * built either from parsed tokens or from a fixed value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class BackgroundAttachmentProperty : EnumProperty<AttachmentType>
{
	internal BackgroundAttachmentProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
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

	/// <summary>
	/// Returns a new empty instance of this same type, so the factory produces objects of the
	/// subclass rather than the generic enum property.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<AttachmentType>> CreateFactory()
	{
		return new BackgroundAttachmentProperty();
	}

	[SpecialName]
	public static BackgroundAttachmentProperty CreateScroll()
	{
		// Builds a property fixed to Scroll without any source tokens.
		return new BackgroundAttachmentProperty(AttachmentType.Scroll);
	}
}
