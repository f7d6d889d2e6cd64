// Written from its callers (session 26 WT161, for the RTF reader's division table RtfDocumentReader.12 ApplyBorderSetting,
// twin DocumentConverter.13 ApplyBorderAttribute, out; the docx readers DocxReader.3 and CharacterFormatReader.3 build
// divisions the same way): a division made for a document, its id, and the border flag the RTF division keyword sets
// (the RTF writer RtfExporter writes that keyword from HasBorder).
using WelriTec;

internal partial class BorderBox
{
	private Document document;

	private bool hasBorderKeyword;

	internal BorderBox()
	{
	}

	internal BorderBox(Document document)
	{
		this.document = document;
	}

	internal void SetId(int value)
	{
		this.id = value;
	}

	// The RTF division's border flag as read.
	internal void SetHasBorder(bool value)
	{
		this.hasBorderKeyword = value;
	}
}
