// Written from its caller (RtfDocumentReader.BuildField, the end of a field group: the field result text range),
// as the reader's other renderings do it at the same place: 054 RtfReader.10:437 SplitRangeIntoParagraphs (RtfReader.11),
// ListFormatter.9:407 SplitRangeAtMarker (ListFormatter.10), DocumentConverter.9:451 SplitTextRangeByMarker (DocumentConverter.10).
// The result text is cut at its first paragraph break; the rest goes, with the items after the range, into a copy of the
// paragraph that waits in paragraphs until the paragraph end (RtfDocumentReader.RowAndCellFormats) adds it after the paragraph.
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfDocumentReader
{
	private void SplitRangeIntoParagraphs(TextRange range, Field field)
	{
		int index = -1;
		string rest = string.Empty;
		TextRange newRange = null;
		Paragraph ownerParagraph = null, newParagraph = null;
		WelriTec.Collections.ParagraphItemCollection items = null;
		string text = string.Empty;
		text = range.Text.Replace(SpecialCharacters.CrLf, SpecialCharacters.CarriageReturnOnly);
		text = text.Replace('\n', '\r');

		if (text.Contains(SpecialCharacters.CarriageReturnOnly))
		{
			index = text.IndexOf(SpecialCharacters.CarriageReturnOnly);
			rest = text.Substring(index + 1);
			newRange = range.Clone() as TextRange;

			if (index > 0)
			{
				newRange.Text = text.Substring(index + 1);
				range.Text = text.Substring(0, index);
			}
			else if (rest != string.Empty)
			{
				newRange.Text = rest;
				range.Text = string.Empty;
			}

			ownerParagraph = range.OwnerParagraph;
			newParagraph = ownerParagraph.Clone() as Paragraph;

			newParagraph.ClearItems();
			paragraphs.Add(newParagraph);
			newParagraph.Items.Add(newRange);

			if (text == SpecialCharacters.CarriageReturnOnly)
			{
				range.Text = string.Empty;
				newRange.Text = string.Empty;
			}

			items = ownerParagraph.Items;
			if (items != null)
			{
				int itemIndex = items.IndexOf(range);
				newParagraph.MoveItemsFrom(items, itemIndex + 1, field);
			}

			SplitRangeIntoParagraphs(newRange, field);
		}
	}
}
