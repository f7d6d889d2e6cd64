/*
 * Serializes header and footer parts into the archive. Each writer builds XML in a new
 * MemoryStream through the shared xmlWriter field, adds that stream to the archive at the part
 * path, then calls WritePartForKey to write a companion part. That companion part lists the
 * images, relations, objects and other entries recorded under the part key.
 * WriteHeaderFooterWithWatermark also handles watermarks: it wraps an empty header in a paragraph
 * carrying the watermark, and records a picture watermark's image under the matching key. Because
 * xmlWriter is replaced on each call, these writers must run one after another, not interleaved.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal partial class DocxWriter : IDisposable
{
	private void WriteHeaderFooterWithWatermark(HeaderFooter headerFooter, string partKey, string partPath, string relationsPath)
	{
		isFirstPart = false;
		MemoryStream memoryStream = new MemoryStream();
		xmlWriter = CreateWriter(memoryStream);
		xmlWriter.WriteStartElement(BookmarkStart.GetString("", 18), "Foot", BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "mc", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "o", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "r", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "m", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "v", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "wp", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "w10", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "w", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "wps", null, BookmarkStart.GetString("", 18));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), "wpg", null, BookmarkStart.GetString("", 18));
		// With no watermark, or when this header/footer opts out, the content is written exactly
		// as WriteHeaderFooterItems would write it.
		if (document.Watermark.Type == WatermarkType.NoWatermark || !headerFooter.WriteWatermark)
		{
			WriteBodyRegions(headerFooter.Items, true);
		}
		else
		{
			// Counts as empty when there are no items, or only one Paragraph with no children; for
			// example, a single blank paragraph is empty, and its formatting is reused below.
			bool isEmpty = headerFooter.Items.Count == 0
				|| (headerFooter.Items.Count == 1 && headerFooter.Items[0] is Paragraph && ((Paragraph)headerFooter.Items[0]).Items.Count == 0);
			if (isEmpty)
			{
				xmlWriter.WriteStartElement(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
				xmlWriter.WriteStartElement(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
				// Keeps the existing blank paragraph's properties; with no items at all, a default
				// property element with one attribute is written instead.
				if (headerFooter.Items.Count != 0)
				{
					Paragraph paragraph = (Paragraph)headerFooter.Items[0];
					WriteParagraphProperties(paragraph.Format, paragraph);
				}
				else
				{
					xmlWriter.WriteStartElement(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
					xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				// Only the three header types receive the watermark; footer types get just the
				// empty paragraph.
				if (headerFooter.Document.Watermark.Type != WatermarkType.NoWatermark
					&& (headerFooter.Type == HeaderFooterType.HeaderFirstPage || headerFooter.Type == HeaderFooterType.HeaderOdd || headerFooter.Type == HeaderFooterType.HeaderEven)
					&& headerFooter.WriteWatermark)
				{
					WriteWatermark(headerFooter.Document.Watermark);
				}
				xmlWriter.WriteEndElement();
			}
			// Content regions are written one by one so that regions matched by IsPageFieldRegion
			// can be skipped.
			bool hasContent = headerFooter.Items.Count > 1
				|| (headerFooter.Items.Count > 0 && headerFooter.Items[0] is Paragraph && ((Paragraph)headerFooter.Items[0]).Items.Count > 0);
			if (hasContent)
			{
				foreach (BodyRegion bodyRegion in headerFooter.Items)
				{
					if (!IsPageFieldRegion(bodyRegion))
					{
						WriteBodyRegion(bodyRegion, true);
					}
				}
			}
			// The picture's image record is stored here so that WritePartForKey, called at the
			// end, can list it for this part.
			if (document.Watermark.Type == WatermarkType.PictureWatermark)
			{
				hasBitmapPicture = true;
				string key = string.Empty;
				// Scans every type and name in headerFooterImages for this exact headerFooter
				// instance; if several names match, the last one wins.
				foreach (HeaderFooterType type in headerFooterImages.Keys)
				{
					Dictionary<string, HeaderFooter> headerFooters = headerFooterImages[type];
					foreach (string name in headerFooters.Keys)
					{
						if (headerFooters[name] == headerFooter)
						{
							key = name;
						}
					}
				}
				PictureWatermark watermark = (PictureWatermark)document.Watermark;
				TrackPictureType(watermark.WordPicture);
				// The first image for a key creates its inner dictionary; later images are added
				// to it, and adding an imageId already present for that key throws.
				if (!GetImageRecords().ContainsKey(key))
				{
					Dictionary<string, ImageEntry> records = new Dictionary<string, ImageEntry>();
					records.Add(imageId, watermark.WordPicture.ImageRecord);
					GetImageRecords().Add(key, records);
				}
				else
				{
					imageRecords[key].Add(imageId, watermark.WordPicture.ImageRecord);
				}
			}
		}
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		archive.AddFile(partPath, memoryStream, false, FileAttributes.Archive);
		// Runs after the part is added, so it sees any image record registered above.
		WritePartForKey(partKey, relationsPath);
	}

	/// <summary>
	/// Writes a header/footer part with no watermark handling, then its companion part.
	/// </summary>
	private void WriteHeaderFooterItems(HeaderFooter headerFooter, string partKey, string partPath, string relationsPath)
	{
		MemoryStream memoryStream = new MemoryStream();
		xmlWriter = CreateWriter(memoryStream);
		xmlWriter.WriteStartElement(BookmarkStart.GetString("", 2), "hdr", BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "mc", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "o", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "r", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "m", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "v", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "wp", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "w10", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "w", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "wps", null, BookmarkStart.GetString("", 2));
		xmlWriter.WriteAttributeString(BookmarkStart.GetString("", 2), "wpg", null, BookmarkStart.GetString("", 2));
		WriteBodyRegions(headerFooter.Items, true);
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		archive.AddFile(partPath, memoryStream, false, FileAttributes.Archive);
		WritePartForKey(partKey, relationsPath);
	}

	/// <summary>
	/// Writes the companion part only when image or relation entries exist for the key. Object,
	/// extra or external entries on their own produce no part. When the part is written, entries
	/// appear in this order: images, relations, objects, extra, external.
	/// </summary>
	private void WritePartForKey(string partKey, string partPath)
	{
		bool hasImages = GetImageRecords().ContainsKey(partKey);
		bool hasRelations = GetRelationEntries().ContainsKey(partKey);
		bool hasObjects = GetObjectRecords().ContainsKey(partKey);
		if (hasImages || hasRelations)
		{
			MemoryStream memoryStream = new MemoryStream();
			xmlWriter = CreateWriter(memoryStream);
			xmlWriter.WriteStartElement("Types", BookmarkStart.GetString("", 12));
			if (hasImages)
			{
				WriteDictionaryEntries(memoryStream, GetImageRecords()[partKey]);
			}
			if (hasRelations)
			{
				WriteEntriesToStream(memoryStream, GetRelationEntries()[partKey]);
			}
			if (hasObjects)
			{
				WriteDictionaryEntries(memoryStream, GetObjectRecords()[partKey]);
			}
			if (GetExtraEntries().ContainsKey(partKey))
			{
				// Unlike the other groups, this one is written through xmlWriter without the
				// stream argument.
				WriteEntries(GetExtraEntries()[partKey]);
			}
			if (GetExternalEntries().ContainsKey(partKey))
			{
				WriteEntriesToStream(memoryStream, GetExternalEntries()[partKey]);
			}
			xmlWriter.WriteEndElement();
			xmlWriter.Flush();
			archive.AddFile(partPath, memoryStream, false, FileAttributes.Archive);
		}
	}

	/// <summary>
	/// Each value's Key is read as the content type and its Value as text, and both are cast to
	/// string. Non-string values throw InvalidCastException.
	/// </summary>
	private void WriteEntriesToStream(MemoryStream A_0, Dictionary<string, DictionaryEntry> A_1)
	{
		foreach (KeyValuePair<string, DictionaryEntry> item in A_1)
		{
			string key = item.Key;
			DictionaryEntry value = item.Value;
			string contentType = (string)value.Key;
			string text = (string)value.Value;
			// The dictionary key is passed through as the entry's own name.
			WriteCustomProperty(A_0, key, contentType, text);
		}
	}
}
