/*
 * Wraps one vertical alignment value, reports it as the element's only enum attribute with no
 * child elements, and lets ApplyAlignment add style properties to a content node for the subscript
 * and superscript cases.
 */
using LanvoDex.Actions;

internal class VerticalAlignRunFormatter : ElementBase
{
	OmlverticalAlignRunType alignment = OmlverticalAlignRunType.NullValue;

	internal VerticalAlignRunFormatter(OmlverticalAlignRunType alignment)
	{
		this.alignment = alignment;
	}

	public EnumAttribute[] GetAttributes()
	{
		return new EnumAttribute[] { new EnumAttribute(PdfNamedAction.b("", 11), alignment) };
	}

	/// <summary>
	/// The interface version forwards to the public method, so both calls return the same single
	/// attribute, built fresh each time.
	/// </summary>
	EnumAttribute[] ElementBase.GetAttributes()
	{
		return this.GetAttributes();
	}

	public ChildElement[] GetElements()
	{
		// The element has no children, so this returns an empty array rather than null.
		return new ChildElement[0];
	}

	internal void ApplyAlignment(ContentNode node)
	{
		// Baseline and NullValue match no case, so the node is left unchanged for them.
		switch (this.alignment)
		{
			case OmlverticalAlignRunType.Subscript:
			{
				node.AddItem(new StyleProperty(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0)));
				node.AddItem(new StyleProperty(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0)));
				break;
			}

			case OmlverticalAlignRunType.Superscript:
			{
				node.AddItem(new StyleProperty(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0)));
				node.AddItem(new StyleProperty(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0)));
				break;
			}
		}
	}

	internal enum OmlverticalAlignRunType
	{
		[System.ComponentModel.DescriptionAttribute("baseline")]
		Baseline,
		[System.ComponentModel.DescriptionAttribute("superscript")]
		Superscript,
		[System.ComponentModel.DescriptionAttribute("subscript")]
		Subscript,
		[System.ComponentModel.DescriptionAttribute("null value")]
		NullValue
	}
}
