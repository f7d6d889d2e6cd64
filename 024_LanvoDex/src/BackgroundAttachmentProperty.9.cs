/// <summary>
/// Binds the BackgroundAttachment property type to the AttachmentType enumeration through
/// EnumProperty. The internal constructor parses terms, and the private constructors back
/// CreateEmpty and CreateScroll. CreateScroll returns a property already set to
/// AttachmentType.Scroll.
/// </summary>
class BackgroundAttachmentProperty : EnumProperty
	<LanvoDex.General.Paper.Css.Model.AttachmentType>
{
	internal BackgroundAttachmentProperty(ComponentValue source, System.Collections.Generic.IList<
		ComponentValue> terms)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment
			, source, terms)
	{
	}

	private BackgroundAttachmentProperty()
	{
	}

	private BackgroundAttachmentProperty(LanvoDex.General.Paper.Css.Model.AttachmentType attachment)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment
			, attachment)
	{
	}

	protected override PropertyBase<PropertyValue3<LanvoDex.General.Paper.Css.Model.AttachmentType
		>> CreateEmpty()
	{
		return new BackgroundAttachmentProperty();
	}

	/// <summary>
	/// Creates a new instance of BackgroundAttachment.
	/// </summary>
	public static BackgroundAttachmentProperty CreateScroll()
	{
		return new BackgroundAttachmentProperty(LanvoDex.General.Paper.Css.Model.AttachmentType.Scroll);
	}
}
