// Written from its caller: one <comment> of a worksheet's comments part, which
// WorksheetXmlReader.ReadExtendedFormat (the commentList loop, authors already read) hands over. The writer
// WorksheetXmlWriter5.WriteComment gives its shape: ref = the cell name, authorId = the index into the authors,
// text = the rich string (plain <t> or <r> runs). The comment itself was made by the VML drawing before this part is
// read (WorksheetPartWriter reads the comments only when the sheet has comments), so the reader fills in the author
// and text of the sheet's comment at that cell.
// ReadWorksheetSection: the sheet's autoFilter element in the worksheet part's second pass (WriteSheetXml), read back as
// WorksheetXmlWriter5.WriteAutoFilters writes it: ref the filter range (setting it makes one filter per column), then
// one filterColumn per filtered column, which ReadAutoFilters (WorksheetXmlReaderToExcel.cs, called by no other reader)
// reads by its colId.
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlReader
{
	private void ReadExtendedFormatList(XmlReader reader, List<string> shareStringList, XlsWorksheet sheet)
	{
		string reference = null;
		int authorId = -1;
		if (reader.MoveToAttribute("ref"))
			reference = reader.Value;
		if (reader.MoveToAttribute("authorId"))
			authorId = XmlConvert.ToInt32(reader.Value);
		reader.MoveToElement();

		XlsComment comment = null;
		long key = CellKeyHelper.CellRefToRowCol(reference);
		if (key >= 0)
			comment = sheet.InnerComments[CellKeyHelper.GetRow(key), CellKeyHelper.GetColumn(key)] as XlsComment;
		if (comment != null && shareStringList != null && authorId >= 0 && authorId < shareStringList.Count)
			comment.Author = shareStringList[authorId];

		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "text" && !reader.IsEmptyElement)
			{
				RichTextString2 text = ReadCommentText(reader);
				if (comment != null)
				{
					RichTextString2 target = comment.InnerRichText.TextObject;
					target.SetText(text.GetText());
					text.CopyRunsTo(target);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	// The <text> of a comment: plain <t> text, or <r> runs (AppendText reads a run's font and text).
	private RichTextString2 ReadCommentText(XmlReader reader)
	{
		RichTextString2 result = new RichTextString2();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "t")
				result.SetText(result.GetText() + reader.ReadElementContentAsString());
			else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "r")
				AppendText(reader, result);
			else
				reader.Skip();
		}
		reader.ReadEndElement();
		return result;
	}

	private void ReadWorksheetSection(XmlReader reader, XlsWorksheet worksheet)
	{
		XlsAutoFiltersCollection filters = (XlsAutoFiltersCollection)worksheet.AutoFilters;
		if (reader.MoveToAttribute("ref"))
			filters.Range = worksheet.Range[reader.Value];
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "filterColumn")
				ReadAutoFilters(reader, filters);
			else
				reader.Skip();
		}
		reader.Read();
	}
}
