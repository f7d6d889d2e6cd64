/*
 * Enum-backed background attachment property: the term constructor passes parsing to the enum
 * base, CreateScroll builds a scroll-valued instance, and CreateDefault hands the base class an
 * empty one.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentProperty : CssEnumPropertyBase<AttachmentType> {

	internal BackgroundAttachmentProperty(CssTerm orig, global::System.Collections.Generic.IList<CssTerm> terms)
		: base(PropertyType.BackgroundAttachment, orig, terms)
	{
	}

	private BackgroundAttachmentProperty()
	{
	}

	private BackgroundAttachmentProperty(AttachmentType value)
		: base(PropertyType.BackgroundAttachment, value)
	{

	}

	protected override CssProperty<CssValue<AttachmentType>> CreateDefault()
	{
		return new BackgroundAttachmentProperty();
	}

	public static BackgroundAttachmentProperty CreateScroll()
	{
		return new BackgroundAttachmentProperty(AttachmentType.Scroll);
	}
}
