// Written from its callers (the docx reader DocxReader.LoadTheme ReadMarginSettings (w:div, parent id), the RTF
// reader RtfDocumentReader.OverrideLevelFormat (division border keyword) and the RTF writer RtfExporter/.ProcessToken (border flag, paragraph in a cell);
// the members they name that WebSection lacks).
internal partial class WebSection
{
	private int parentId;

	private bool hasBorderKeyword;

	private bool isInCell;

	// The id of the division this one is nested in (w:divsChild); 0 for a top-level division.
	internal void SetParentId(int value)
	{
		this.parentId = value;
	}

	// The RTF division's border flag as read.
	internal void SetHasBorder(bool value)
	{
		this.hasBorderKeyword = value;
	}

	// Whether one of the division's borders draws a line.
	internal bool HasBorder()
	{
		return !this.Borders.NoBorder;
	}

	// Set when a paragraph in a table cell uses the division (RtfExporter.ParagraphCss, twin RtfWriter method_12(paragraph.IsInCell)).
	internal void nfv(bool inCell)
	{
		this.isInCell = inCell;
	}
}
