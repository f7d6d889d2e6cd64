/*
 * Serializes a header or footer into its own XML part. Each method creates a fresh MemoryStream,
 * points the shared xmlWriter field at it, writes a root element with namespace declarations and
 * then the item content, closes and flushes the writer, stores the stream in compoundFile under
 * partName, and calls SaveItem. WriteWatermarkHeaderFooter also decides whether a watermark goes
 * into the part. For picture watermarks, it records the image against the header/footer's
 * dictionary key so that relationship can be written later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteWatermarkHeaderFooter(HeaderFooter headerFooter, string name, string partName, string target)
	{
		// Reset before any content is written, since WriteRegion and WriteParagraph run on this
		// same writer state.
		this.isBodyWritten = false;
		MemoryStream memoryStream = new MemoryStream();
		// Replaces the shared xmlWriter, so every later write call, including those inside
		// WriteRegions and WriteWatermark, goes to this part's stream until another part reassigns
		// it.
		this.xmlWriter = this.CreateXmlWriter(memoryStream);
		this.xmlWriter.WriteStartElement("w", "hdr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		this.xmlWriter.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
		this.xmlWriter.WriteAttributeString("xmlns", "o", null, "urn:schemas-microsoft-com:office:office");
		this.xmlWriter.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
		this.xmlWriter.WriteAttributeString("xmlns", "m", null, "http://schemas.openxmlformats.org/officeDocument/2006/math");
		this.xmlWriter.WriteAttributeString("xmlns", "v", null, "urn:schemas-microsoft-com:vml");
		this.xmlWriter.WriteAttributeString("xmlns", "wp", null, "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
		this.xmlWriter.WriteAttributeString("xmlns", "w10", null, "urn:schemas-microsoft-com:office:word");
		this.xmlWriter.WriteAttributeString("xmlns", "w", null, "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		this.xmlWriter.WriteAttributeString("xmlns", "wne", null, "http://schemas.microsoft.com/office/word/2006/wordml");
		this.xmlWriter.WriteAttributeString("xmlns", "sl", null, "http://schemas.openxmlformats.org/schemaLibrary/2006/main");

		// With no watermark in the document, or with this header/footer opted out, items are
		// written exactly as WriteHeaderFooter would write them, only under a w:hdr root.
		if (this.msg.Watermark.Type == WatermarkType.NoWatermark || !headerFooter.WriteWatermark)
		{
			this.WriteRegions(headerFooter.Items, true);
		}
		else
		{
			int count = headerFooter.Items.Count;
			Paragraph single = count == 1 ? headerFooter.Items[0] as Paragraph : null;
			// An empty item list, or a single paragraph with no items, is replaced by one
			// synthesized paragraph so the watermark has a paragraph to live in.
			if (count == 0 || (single != null && single.Items.Count == 0))
			{
				this.xmlWriter.WriteStartElement("p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
				this.xmlWriter.WriteStartElement("pPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
				// The only way to get here with count nonzero is a single empty paragraph, so its
				// format is reused. Otherwise the paragraph falls back to the "Header" style.
				if (count != 0)
				{
					Paragraph paragraph = headerFooter.Items[0] as Paragraph;
					this.WriteParagraph(paragraph.Format, paragraph);
				}
				else
				{
					this.xmlWriter.WriteStartElement("pStyle", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
					this.xmlWriter.WriteAttributeString("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "Header");
					this.xmlWriter.WriteEndElement();
				}
				this.xmlWriter.WriteEndElement();
				// Only the three header types receive the watermark. A footer reaching this branch
				// gets the empty paragraph but no watermark.
				if (headerFooter.Document.Watermark.Type != WatermarkType.NoWatermark
					&& (headerFooter.Type == HeaderFooterType.HeaderFirstPage
						|| headerFooter.Type == HeaderFooterType.HeaderOdd
						|| headerFooter.Type == HeaderFooterType.HeaderEven)
					&& headerFooter.WriteWatermark)
				{
					this.WriteWatermark(headerFooter.Document.Watermark);
				}
				this.xmlWriter.WriteEndElement();
			}

			// Items are written one by one when there is more than one item or the sole item is a
			// non-empty paragraph. Regions for which IsFieldWrapped returns true are skipped here.
			if (count > 0 && (count > 1 || (headerFooter.Items[0] is Paragraph && (headerFooter.Items[0] as Paragraph).Items.Count > 0)))
			{
				foreach (BodyRegion region in headerFooter.Items)
				{
					if (!this.IsFieldWrapped(region))
					{
						this.WriteRegion(region, true);
					}
				}
			}

			if (this.msg.Watermark.Type == WatermarkType.PictureWatermark)
			{
				this.hasBitmap = true;
				string key = string.Empty;
				// Finds this header/footer's key by reference comparison across all type groups.
				// If several entries match, the last one wins. If none match, key stays
				// string.Empty.
				foreach (HeaderFooterType type in this.HeaderFooters.Keys)
				{
					Dictionary<string, HeaderFooter> headerFooters = this.HeaderFooters[type];
					foreach (string text in headerFooters.Keys)
					{
						if (headerFooters[text] == headerFooter)
						{
							key = text;
						}
					}
				}
				PictureWatermark pictureWatermark = this.msg.Watermark as PictureWatermark;
				this.RecordImageKind(pictureWatermark.WordPicture);
				// Groups images per key, for example two parts sharing one key end up in one
				// dictionary. Dictionary.Add throws if imageRelationId is already present under
				// that key.
				if (this.mws().ContainsKey(key))
				{
					Dictionary<string, ImageData2> dictionary = this.NestedParts[key];
					dictionary.Add(this.imageRelationId, pictureWatermark.WordPicture.ImageRecord);
				}
				else
				{
					Dictionary<string, ImageData2> dictionary = new Dictionary<string, ImageData2>();
					dictionary.Add(this.imageRelationId, pictureWatermark.WordPicture.ImageRecord);
					this.mws().Add(key, dictionary);
				}
			}
		}

		this.xmlWriter.WriteEndElement();
		// Flushing pushes buffered XML into memoryStream before the stream is handed to
		// compoundFile.
		this.xmlWriter.Flush();
		this.compoundFile.llx(partName, memoryStream, false, FileAttributes.Archive);
		this.SaveItem(name, target);
	}

	private void WriteHeaderFooter(HeaderFooter headerFooter, string name, string partName, string target)
	{
		MemoryStream memoryStream = new MemoryStream();
		this.xmlWriter = this.CreateXmlWriter(memoryStream);
		// The root is always w:ftr, with the same namespace set as the watermark path, so this
		// method is meant for footer parts.
		this.xmlWriter.WriteStartElement("w", "ftr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		this.xmlWriter.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
		this.xmlWriter.WriteAttributeString("xmlns", "o", null, "urn:schemas-microsoft-com:office:office");
		this.xmlWriter.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
		this.xmlWriter.WriteAttributeString("xmlns", "m", null, "http://schemas.openxmlformats.org/officeDocument/2006/math");
		this.xmlWriter.WriteAttributeString("xmlns", "v", null, "urn:schemas-microsoft-com:vml");
		this.xmlWriter.WriteAttributeString("xmlns", "wp", null, "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
		this.xmlWriter.WriteAttributeString("xmlns", "w10", null, "urn:schemas-microsoft-com:office:word");
		this.xmlWriter.WriteAttributeString("xmlns", "w", null, "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		this.xmlWriter.WriteAttributeString("xmlns", "wne", null, "http://schemas.microsoft.com/office/word/2006/wordml");
		this.xmlWriter.WriteAttributeString("xmlns", "sl", null, "http://schemas.openxmlformats.org/schemaLibrary/2006/main");
		this.WriteRegions(headerFooter.Items, true);
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.Flush();
		this.compoundFile.llx(partName, memoryStream, false, FileAttributes.Archive);
		this.SaveItem(name, target);
	}
}
