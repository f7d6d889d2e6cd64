// Written from its callers: TextSegment.2 SplitToWidth sets the line measurer's WrapText from this (it named it
// UsesCompactLayout). The renderer's other renderings declare it, called by nothing else: FontResolver.34.2 IsInTableCell,
// FontResolver.36 IsParagraphInCell, DocumentPainter.24 and ParagraphLayouter.38 IsInTableCell (all out with their pieces).
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver
{
	/// <summary>
	/// True when the run stands in a paragraph of a table cell (its owner paragraph, else the empty paragraph it belongs to).
	/// </summary>
	internal bool IsInTableCell(TextRange range)
	{
		if (range.Owner is Paragraph)
			return (range.Owner as Paragraph).IsInCell;
		if (range.OwnerParagraph == null)
		{
			if (range.OwnerEmptyParagraph != null)
				return range.OwnerEmptyParagraph.IsInCell;
			return false;
		}
		return range.OwnerParagraph.IsInCell;
	}
}
