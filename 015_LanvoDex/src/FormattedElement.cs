/*
 * Wraps a layout item with three flags and an attribute collection, stamps the item's index into
 * that collection as ZId, and on Write passes the item's top-left corner, size, data, flags and
 * attributes to a document writer.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class FormattedElement : FormatContainer
{
	private readonly bool thirdOption;

	private readonly bool firstOption;

	private readonly AttributeCollection attributes;

	private readonly bool secondOption;

	internal override void Write(IDocumentWriter writer)
	{
		writer.__n5feceb66ffc86f38d952786c(new System.Drawing.PointF(ajns.Bounds().Left, ajns.Bounds().Top), ajns.Bounds().Size, ajns.GetData(), firstOption, secondOption, thirdOption, attributes);
	}

	internal FormattedElement(LayoutItem2 item, bool firstOption, bool secondOption, bool thirdOption, AttributeCollection attributes)
	{
		ajns = item;
		this.firstOption = firstOption;
		this.secondOption = secondOption;
		this.attributes = attributes;
		// Needs ajns assigned first; the caller's collection itself is changed, and construction
		// throws if it already holds ZId.
		this.attributes.SetAttribute(FormatAttributeEnum.ZId, ajns.Index());
		this.thirdOption = thirdOption;
	}
}
