/*
 * Writes each header and footer of a document into the output archive as its own XML part.
 * WriteAllHeaderFooters goes through six header/footer types, and WriteHeaderFootersOfType looks
 * up each type's key-to-HeaderFooter dictionary from GetHeaderFooters. It sends header types to
 * WriteHeaderFooterPart and footer types to WriteHeaderFooterItems. Both writers point the shared
 * xmlWriter field at a new MemoryStream, write a root element with fixed attributes and the body
 * regions, add the stream to archive and then call WritePart. Of these methods, only the header
 * writer looks at the document watermark and records picture-watermark images by key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal partial class sprọ : IDisposable
{
	/// <summary>
	/// Covers the even, first-page and odd pairs, with the footer written before the header in each
	/// pair. Each call checks on its own whether its type has any entries.
	/// </summary>
	private void WriteAllHeaderFooters()
	{
		WriteHeaderFootersOfType(HeaderFooterType.FooterEven, document);
		WriteHeaderFootersOfType(HeaderFooterType.HeaderEven, document);
		WriteHeaderFootersOfType(HeaderFooterType.FooterFirstPage, document);
		WriteHeaderFootersOfType(HeaderFooterType.HeaderFirstPage, document);
		WriteHeaderFootersOfType(HeaderFooterType.FooterOdd, document);
		WriteHeaderFootersOfType(HeaderFooterType.HeaderOdd, document);
	}

	private void WriteHeaderFootersOfType(HeaderFooterType type, Document doc)
	{
		// Returns with nothing written when there are no headers or footers at all, or none of the
		// requested type.
		if (GetHeaderFooters().Count == 0)
		{
			return;
		}
		if (!GetHeaderFooters().ContainsKey(type))
		{
			return;
		}
		Dictionary<string, HeaderFooter> dictionary = GetHeaderFooters()[type];
		HeaderFooter headerFooter = null;
		// Each key under the type becomes one archive part. The key is also passed on to WritePart
		// and, for picture watermarks, used as the image-record key.
		foreach (string item in dictionary.Keys)
		{
			headerFooter = dictionary[item];
			// Every occurrence of the decoded string is removed from the key, and the same string
			// is added before and after what remains. The relation name on the next line is built
			// by the identical expression, so the two names are always equal.
			string partName = BookmarkStart.DecodeString("sisVEEBEON", 19) + item.Replace(BookmarkStart.DecodeString("sisVEEBEON", 19), string.Empty) + BookmarkStart.DecodeString("sisVEEBEON", 19);
			string relationName = BookmarkStart.DecodeString("sisVEEBEON", 19) + item.Replace(BookmarkStart.DecodeString("sisVEEBEON", 19), string.Empty) + BookmarkStart.DecodeString("sisVEEBEON", 19);
			// Only the three header types take the watermark-aware path; every other type is
			// written as plain items.
			if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
			{
				WriteHeaderFooterPart(headerFooter, item, partName, relationName);
			}
			else
			{
				WriteHeaderFooterItems(headerFooter, item, partName, relationName);
			}
		}
	}

	private void WriteHeaderFooterPart(HeaderFooter headerFooter, string key, string partName, string relationName)
	{
		// Cleared at the start of every header part; the footer writer does not touch this flag.
		isPartOpen = false;
		MemoryStream memoryStream = new MemoryStream();
		// From here on, every helper that writes through xmlWriter, such as WriteBodyRegions,
		// writes into this part's stream.
		this.xmlWriter = CreateXmlWriter(memoryStream);
		this.xmlWriter.WriteStartElement(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8));
		// Ten attributes are written on the root element with a null namespace argument. The
		// footer writer writes ten of its own.
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		this.xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), null, BookmarkStart.DecodeString("sisVEEBEON", 8));
		// Without a document watermark, or when this header does not ask for one, all items go
		// through WriteBodyRegions unchanged.
		if (document.Watermark.Type == WatermarkType.NoWatermark || !headerFooter.WriteWatermark)
		{
			WriteBodyRegions(headerFooter.Items, true);
		}
		else
		{
			// Counts as empty when there are no items or only a single paragraph with no items.
			// For example, one Paragraph with Items.Count 0 takes this branch, and that
			// paragraph's format is written as the properties.
			if (headerFooter.Items.Count == 0 || (headerFooter.Items.Count == 1 && headerFooter.Items[0] is Paragraph && (headerFooter.Items[0] as Paragraph).Items.Count == 0))
			{
				xmlWriter.WriteStartElement(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8));
				xmlWriter.WriteStartElement(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8));
				// With no items at all there is no paragraph to copy from, so a single fixed child
				// element with one attribute is written in place of the properties.
				if (headerFooter.Items.Count != 0)
				{
					Paragraph paragraph = headerFooter.Items[0] as Paragraph;
					WriteParagraphProperties(paragraph.Format, paragraph);
				}
				else
				{
					xmlWriter.WriteStartElement(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8));
					xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8), BookmarkStart.DecodeString("sisVEEBEON", 8));
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				// The watermark goes inside the outer element opened above, after its properties
				// element has been closed.
				if (headerFooter.Document.Watermark.Type != WatermarkType.NoWatermark && (headerFooter.Type == HeaderFooterType.HeaderFirstPage || headerFooter.Type == HeaderFooterType.HeaderOdd || headerFooter.Type == HeaderFooterType.HeaderEven) && headerFooter.WriteWatermark)
				{
					WriteWatermark(headerFooter.Document.Watermark);
				}
				xmlWriter.WriteEndElement();
			}
			// Used when there is real content: more than one item, or one paragraph that holds
			// items. Regions accepted by IsPageFieldRange are not written on this path.
			if (headerFooter.Items.Count > 1 || (headerFooter.Items.Count == 1 && headerFooter.Items[0] is Paragraph && (headerFooter.Items[0] as Paragraph).Items.Count > 0))
			{
				foreach (BodyRegion region in headerFooter.Items)
				{
					if (!IsPageFieldRange(region))
					{
						WriteBodyRegion(region, true);
					}
				}
			}
			if (document.Watermark.Type == WatermarkType.PictureWatermark)
			{
				emitVbaProject = true;
				string imageKey = string.Empty;
				// Searches every type's dictionary for the entry that is this same HeaderFooter
				// object, compared by reference. If several keys match, the last one found wins.
				foreach (HeaderFooterType type in GetHeaderFooters().Keys)
				{
					Dictionary<string, HeaderFooter> dictionary3 = GetHeaderFooters()[type];
					foreach (string key2 in dictionary3.Keys)
					{
						if (dictionary3[key2] as object == headerFooter)
						{
							imageKey = key2;
						}
					}
				}
				// RecordPictureFormat runs before imageData is used as the key below.
				RecordPictureFormat((document.Watermark as PictureWatermark).WordPicture);
				// The inner dictionary for a key is created on first use and reused afterwards.
				// Dictionary.Add throws if the same imageData key is already stored under that
				// part.
				if (GetImageRecordsByPart().ContainsKey(imageKey))
				{
					Dictionary<string, ImageRecord2> dictionary = imageRecordsByPart[imageKey];
					dictionary.Add(imageData, (document.Watermark as PictureWatermark).WordPicture.ImageRecord);
				}
				else
				{
					Dictionary<string, ImageRecord2> dictionary2 = new Dictionary<string, ImageRecord2>();
					dictionary2.Add(imageData, (document.Watermark as PictureWatermark).WordPicture.ImageRecord);
					GetImageRecordsByPart().Add(imageKey, dictionary2);
				}
			}
		}
		// Closes the root element opened at the start of the method, whichever branch was taken.
		xmlWriter.WriteEndElement();
		// Flush moves any buffered XML into memoryStream before the stream is handed to the
		// archive.
		xmlWriter.Flush();
		archive.AddEntry(partName, memoryStream, false, FileAttributes.Archive);
		// Runs only after the part's entry has been added to the archive.
		WritePart(key, relationName);
	}

	private void WriteHeaderFooterItems(HeaderFooter headerFooter, string key, string partName, string relationName)
	{
		MemoryStream memoryStream = new MemoryStream();
		// Replaces the shared xmlWriter the same way the header writer does, so this part's output
		// does not mix with an earlier part's.
		xmlWriter = CreateXmlWriter(memoryStream);
		xmlWriter.WriteStartElement(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.DecodeString("sisVEEBEON", 12), BookmarkStart.DecodeString("sisVEEBEON", 12), null, BookmarkStart.DecodeString("sisVEEBEON", 12));
		// Footers are written in full with no watermark check and no page-field filtering at this
		// level.
		WriteBodyRegions(headerFooter.Items, true);
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		// The stream is flushed just before this call, so the archive entry holds the complete
		// part before WritePart runs.
		archive.AddEntry(partName, memoryStream, false, FileAttributes.Archive);
		WritePart(key, relationName);
	}
}
