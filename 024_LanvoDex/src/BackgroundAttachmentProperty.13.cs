/*
 * Holds the background-attachment CSS property as an AttachmentType value tagged
 * PropertyType.BackgroundAttachment. The term-list constructor hands parsing to the base class,
 * CreateScroll builds an instance holding Scroll, and CreateInstance gives the base an empty
 * instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentProperty : CssProperty<AttachmentType>
{
	internal BackgroundAttachmentProperty(CssTerm term, IList<CssTerm> terms)
		: base(PropertyType.BackgroundAttachment, term, terms)
	{
	}

	private BackgroundAttachmentProperty()
	{
	}

	private BackgroundAttachmentProperty(AttachmentType value)
		: base(PropertyType.BackgroundAttachment, value)
	{
	}

	protected override CssPropertyBase<CssValue<AttachmentType>> CreateInstance()
	{
		return new BackgroundAttachmentProperty();
	}

	[SpecialName]
	public static BackgroundAttachmentProperty CreateScroll()
	{
		return new BackgroundAttachmentProperty(AttachmentType.Scroll);
	}
}
