/*
 * Data holder for one header or footer field, carrying its field type, style options and text,
 * with no behaviour of its own.
 */
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterField : HeaderFooterElement
{
	internal HFFieldType FieldType { get; set; }

	internal CloneableStyle Options { get; set; }

	internal string Text { get; set; }

	public HeaderFooterField()
	{
	}
}
