/*
 * Turns a document into text, writing into several shared buffers (list, table, comment, endnote)
 * that are filled in a fixed order. WriteSections drives the flow: it writes the background once,
 * then each section's headers, footers and body, which go down through paragraphs, structure tags
 * and tables. Output for each section goes into the endnote buffer, and the comment and endnote
 * buffers are appended to the table buffer after each section. Default character and paragraph
 * formats go separately into the list buffer.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
	private void WriteDefaults()
	{
		// Writes two blocks: the document's default character format, then its default paragraph
		// format. Each block has its own prefix and ends with "} {" and a newline.
		TextBuffer buffer = new TextBuffer();
		TextBuffer buffer2 = buffer;
		buffer2.Append(BookmarkStart.b("", 11) + this.separator + BookmarkStart.b("", 11) + this.separator + BookmarkStart.b("", 11));
		buffer.Append(WriteCharacterFormat(this.document.DefCharFormat));
		buffer.Append("} {");
		buffer.Append(System.Environment.NewLine);
		TextBuffer buffer3 = buffer;
		buffer3.Append(BookmarkStart.b("", 11) + this.separator + BookmarkStart.b("", 11) + this.separator + BookmarkStart.b("", 11));
		buffer.Append(BuildParagraphCss(this.document.DefParaFormat, null));
		buffer.Append("} {");
		buffer.Append(System.Environment.NewLine);
		this.ListBuffer().Append(buffer);
	}

	private void WriteSections()
	{
		WriteBackground();
		int num = 0;
		int num2 = this.document.Sections.Count;
		while (true)
		{
			if (num >= num2)
			{
				break;
			}
			// Footnote and endnote flags are reset so each section starts numbering state afresh.
			this.endnotesStarted = (this.footnotesStarted = false);
			Section section = this.document.Sections[num];
			this.WriteSection(section);
			this.WriteSectionContent(section);
			this.CloseOpenFields();
			// The comment buffer is appended before the endnote buffer, so comment output comes
			// first for each section in the table buffer.
			this.TableBuffer().Append(this.CommentBuffer());
			this.bodyBuffer = null;
			this.TableBuffer().Append(this.EndnoteBuffer());
			this.endnoteBuffer = null;
			num++;
		}
	}

	private void WriteBackground()
	{
		// Documents without a background write nothing here; otherwise one block with a prefix,
		// the converted background and "} }" goes to the table buffer.
		if (this.document.Background.Type == BackgroundType.NoBackground)
		{
			return;
		}
		OutputBuffer buffer = new OutputBuffer();
		buffer.Write(this.separator + BookmarkStart.b("", 19));
		buffer.Write(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
		buffer.Write(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
		OutputBuffer buffer2 = buffer;
		buffer2.Write(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
		buffer.Write(this.BuildBackground(this.document.Background));
		buffer.Write("} }");
		buffer.Write(System.Environment.NewLine);
		this.TableBuffer().Append(buffer);
	}

	private void WriteSectionContent(Section section)
	{
		// Only the last section (no next sibling) skips the trailing marker; every section still
		// ends with a newline.
		bool flag = section.NextSibling == null;
		this.WriteHeadersFooters(section.HeadersFooters);
		this.WriteBodyItems(section.Body.Items);
		if (!flag)
		{
			this.EndnoteBuffer().Append(this.separator + BookmarkStart.b("", 6));
		}
		this.EndnoteBuffer().Append(System.Environment.NewLine);
	}

	private void WriteBodyItems(BodyRegionCollection items)
	{
		// Structure tags with content are flattened by recursing into their items, so their
		// paragraphs and tables are written as if they were in the body. Any other item is passed
		// to WriteTable.
		foreach (DocumentObject documentObject in items)
		{
			if (documentObject is Paragraph)
			{
				this.WriteParagraphContent(documentObject as Paragraph);
			}
			else if (documentObject is StructureDocumentTag
				&& (documentObject as StructureDocumentTag).SDTContent != null
				&& (documentObject as StructureDocumentTag).SDTContent.Items != null)
			{
				this.WriteBodyItems((documentObject as StructureDocumentTag).SDTContent.Items);
			}
			else
			{
				this.WriteTable(documentObject as Table);
			}
		}
		// An empty (non-null) collection still writes a marker, so an empty body or header leaves
		// a trace in the output.
		if (items != null && items.Count <= 0)
		{
			this.EndnoteBuffer().Append(this.separator + BookmarkStart.b("", 0));
		}
	}

	private void WriteHeadersFooters(HeadersFooters headersFooters)
	{
		// Returns early only when there are no headers and footers and the document has no
		// watermark.
		if (headersFooters == null && this.document.Watermark == null)
		{
			return;
		}
		// The order is fixed: even header, odd header, even footer, odd footer, first-page header,
		// first-page footer.
		this.WriteHeaderFooter(BookmarkStart.b("", 10) + this.separator + BookmarkStart.b("", 10), headersFooters.EvenHeader);
		this.WriteHeaderFooter(BookmarkStart.b("", 10) + this.separator + BookmarkStart.b("", 10), headersFooters.OddHeader);
		this.WriteHeaderFooter(BookmarkStart.b("", 10) + this.separator + BookmarkStart.b("", 10), headersFooters.EvenFooter);
		this.WriteHeaderFooter(BookmarkStart.b("", 10) + this.separator + BookmarkStart.b("", 10), headersFooters.OddFooter);
		this.WriteHeaderFooter(BookmarkStart.b("", 10) + this.separator + BookmarkStart.b("", 10), headersFooters.FirstPageHeader);
		this.WriteHeaderFooter(BookmarkStart.b("", 10) + this.separator + BookmarkStart.b("", 10), headersFooters.FirstPageFooter);
	}

	private string GetWatermarkText(HeaderFooter headerFooter)
	{
		// Returns an empty string when there is no watermark. Any type other than a text watermark
		// is treated as a picture watermark.
		string result = string.Empty;
		WatermarkBase watermark = headerFooter.Watermark;
		if (watermark == null || watermark.Type == WatermarkType.NoWatermark)
		{
			return result;
		}
		if (watermark.Type == WatermarkType.TextWatermark)
		{
			result = this.ConvertTextWatermark(watermark as TextWatermark);
		}
		else
		{
			result = this.ConvertPictureWatermark(watermark as PictureWatermark);
		}
		return result;
	}

	private void WriteHeaderFooter(string prefix, HeaderFooter headerFooter)
	{
		// A header or footer is skipped only when it has no items and no real watermark. One with
		// only a watermark still writes its prefix, the watermark text and the closing "} }".
		if (headerFooter.Items.Count <= 0)
		{
			if (headerFooter.Watermark == null || headerFooter.Watermark.Type == WatermarkType.NoWatermark)
			{
				return;
			}
		}
		this.EndnoteBuffer().Append(prefix);
		this.EndnoteBuffer().Append(this.GetWatermarkText(headerFooter));
		this.WriteBodyItems(headerFooter.Items);
		this.EndnoteBuffer().Append("} }");
	}

	private void WriteParagraphContent(Paragraph paragraph)
	{
		// List style comes first, then paragraph formatting, then each item in order; the
		// paragraph mark is added last, only when NeedsParagraphMark allows it.
		this.EndnoteBuffer().Append(this.WriteListStyle(paragraph.GetListFormatForApplyStyle(), paragraph.ListText));
		this.EndnoteBuffer().Append(this.BuildParagraphCss(paragraph.Format, paragraph));
		ParagraphBase paragraphBase = null;
		int num = paragraph.Items.Count;
		for (int i = 0; i < num; i++)
		{
			paragraphBase = paragraph.Items[i];
			this.WriteParagraphItem(paragraphBase);
		}
		if (this.NeedsParagraphMark(paragraph))
		{
			this.WriteParagraphMark(paragraph);
		}
	}

	private void WriteParagraphMark(Paragraph paragraph)
	{
		// The mark is built in its own buffer from the break character format, then appended as
		// one piece followed by a newline.
		OutputBuffer buffer = new OutputBuffer();
		buffer.Write(BookmarkStart.b("", 9));
		buffer.Write(this.WriteCharacterFormat(paragraph.BreakCharacterFormat));
		buffer.Write(this.separator + BookmarkStart.b("", 9));
		buffer.Write("} }");
		this.EndnoteBuffer().Append(buffer);
		this.EndnoteBuffer().Append(System.Environment.NewLine);
	}
}
