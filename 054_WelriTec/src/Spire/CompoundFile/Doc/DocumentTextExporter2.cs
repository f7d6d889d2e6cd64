/*
 * Writes a document body's text into the current section buffer: paragraphs, structured tags,
 * tables and header/footer regions. WriteHeadersFooters passes each region that qualifies to
 * WriteRegion, which writes a prefix and optional watermark text and then walks the region's items
 * through WriteBodyRegion. WriteBodyRegion handles each item by kind and recurses into
 * structured-tag content. WriteParagraph emits list and paragraph formatting, then each inline
 * item, then sometimes a closing mark. All output goes through SectionBuffer(), so the order of
 * calls is the order of the text.
 */
using WelriTec.Actions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections;
namespace Spire.CompoundFile.Doc
{
	internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
	{
		private void WriteBodyRegion(BodyRegionCollection regions)
		{
			// The checks run in a fixed order: paragraph first, then a structured tag with
			// non-null content, and any other item is handed to WriteTable after an "as" cast.
			foreach (WelriTec.DocumentObject item in (IEnumerable)regions)
			{
				WelriTec.Documents.Paragraph paragraph = item as WelriTec.Documents.Paragraph;
				if (paragraph != null)
				{
					this.WriteParagraph(paragraph);
					continue;
				}
				WelriTec.Documents.StructureDocumentTag structureDocumentTag = item as WelriTec.Documents.StructureDocumentTag;
				if (structureDocumentTag != null && structureDocumentTag.SDTContent != null && structureDocumentTag.SDTContent.Items != null)
				{
					// Recursing here writes a tag's contents inline, as if they were direct items
					// of this region.
					this.WriteBodyRegion(structureDocumentTag.SDTContent.Items);
					continue;
				}
				this.WriteTable(item as WelriTec.Table);
			}
			// An empty collection still emits a line break and a marker, so a region with no items
			// does not produce empty output.
			if (regions.Count <= 0)
			{
				this.SectionBuffer().Append(newLine + ClipboardData.b("", 5));
			}
		}

		private void WriteHeadersFooters(HeadersFooters headersFooters)
		{
			if (headersFooters == null && document.Watermark == null)
			{
				return;
			}
			string empty = string.Empty;
			WatermarkBase watermark = document.Watermark;
			// A watermark of type NoWatermark counts as no watermark at all, and any non-text type
			// is formatted as a picture.
			bool hasWatermark = watermark != null && watermark.Type != WatermarkType.NoWatermark;
			if (hasWatermark)
			{
				empty = ((watermark.Type != WatermarkType.TextWatermark) ? FormatPictureWatermark(watermark as PictureWatermark) : FormatTextWatermark(watermark as TextWatermark));
			}
			// Headers get the watermark text and are written even with no items if they carry a
			// watermark, while footers never get it and need items. Regions go out in a fixed
			// order: even header, odd header, even footer, odd footer, first-page header,
			// first-page footer.
			if (headersFooters.EvenHeader.Items.Count > 0 || (hasWatermark && headersFooters.EvenHeader.WriteWatermark))
			{
				this.WriteRegion(ClipboardData.b("", 19) + newLine + ClipboardData.b("", 19), headersFooters.EvenHeader.Items, empty);
			}
			if (headersFooters.OddHeader.Items.Count > 0 || (hasWatermark && headersFooters.OddHeader.WriteWatermark))
			{
				this.WriteRegion(ClipboardData.b("", 19) + newLine + ClipboardData.b("", 19), headersFooters.OddHeader.Items, empty);
			}
			if (headersFooters.EvenFooter.Items.Count > 0)
			{
				this.WriteRegion(ClipboardData.b("", 19) + newLine + ClipboardData.b("", 19), headersFooters.EvenFooter.Items, string.Empty);
			}
			if (headersFooters.OddFooter.Items.Count > 0)
			{
				this.WriteRegion(ClipboardData.b("", 19) + newLine + ClipboardData.b("", 19), headersFooters.OddFooter.Items, string.Empty);
			}
			if (headersFooters.FirstPageHeader.Items.Count > 0 || (hasWatermark && headersFooters.FirstPageHeader.WriteWatermark))
			{
				this.WriteRegion(ClipboardData.b("", 19) + newLine + ClipboardData.b("", 19), headersFooters.FirstPageHeader.Items, empty);
			}
			if (headersFooters.FirstPageFooter.Items.Count > 0)
			{
				this.WriteRegion(ClipboardData.b("", 19) + newLine + ClipboardData.b("", 19), headersFooters.FirstPageFooter.Items, string.Empty);
			}
		}

		private void WriteRegion(string prefix, BodyRegionCollection items, string watermarkText)
		{
			// Output order is prefix, then watermark text (possibly empty), then the items, then a
			// closing marker.
			this.SectionBuffer().Append(prefix);
			this.SectionBuffer().Append(watermarkText);
			this.WriteBodyRegion(items);
			this.SectionBuffer().Append(ClipboardData.b("", 16));
		}

		private void WriteParagraph(WelriTec.Documents.Paragraph paragraph)
		{
			this.SectionBuffer().Append(RenderListFormat(paragraph.ListFormat));
			this.SectionBuffer().Append(this.ExportParagraph(paragraph.Format, paragraph));
			WelriTec.Fields.ParagraphBase paragraphBase = null;
			int num = 0;
			for (int count = paragraph.Items.Count; num < count; num++)
			{
				paragraphBase = paragraph.Items[num];
				this.WriteParagraph(paragraphBase);
			}
			// The paragraph mark is written only when ShouldSkipParagraph returns true.
			if (this.ShouldSkipParagraph(paragraph))
			{
				this.WriteParagraphMark(paragraph);
			}
		}

		private void WriteParagraphMark(WelriTec.Documents.Paragraph paragraph)
		{
			// The mark is assembled in a local buffer that the using block disposes, and it is
			// appended as one string, with the platform newline added after it.
			using (TextBuffer buffer = new TextBuffer())
			{
				buffer.Append(ClipboardData.b("", 1));
				buffer.Append(CharacterFormatToRtf(paragraph.BreakCharacterFormat));
				buffer.Append(newLine + ClipboardData.b("", 1));
				buffer.Append(ClipboardData.b("", 1));
				this.SectionBuffer().Append(buffer.ToString());
			}
			this.SectionBuffer().Append(Environment.NewLine);
		}
	}
}
