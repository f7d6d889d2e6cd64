/// <summary>
/// Enum-valued property for background attachment. Parsing comes from CssEnumProperty, and this
/// class only supplies the property type, a blank instance for the base class through
/// CreateInstance, and a default built through the private value constructor holding
/// AttachmentType.Scroll.
/// </summary>
internal class BackgroundAttachmentProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.AttachmentType>
{
	internal BackgroundAttachmentProperty (CssNode nameNode, System.Collections.Generic.IList<CssNode> valueNodes) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment, nameNode, valueNodes)
	{
	}

	private BackgroundAttachmentProperty () : base ()
	{
	}

	private BackgroundAttachmentProperty (LanvoDex.General.Paper.Css.Model.AttachmentType value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment, value)
	{
	}
	protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.AttachmentType>> CreateInstance ()
	{
		return new BackgroundAttachmentProperty ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static BackgroundAttachmentProperty CreateDefault ()
	{
		return new BackgroundAttachmentProperty (LanvoDex.General.Paper.Css.Model.AttachmentType.Scroll);
	}
}
