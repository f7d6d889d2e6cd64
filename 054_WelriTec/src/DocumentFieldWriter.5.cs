/*
 * Writes Word document parts into an OPC package: the VBA project, a VBA-related XML part that
 * lists document events and VBA data entries, and one part per header or footer. Each XML part
 * gets a fresh MemoryStream and a new writer in the shared writer field; the root element is
 * closed, the writer flushed, and the stream added to the archive. For a header with a watermark,
 * the watermark is inserted at the front of a chosen paragraph, the part is written, and the
 * watermark is then removed again. A picture watermark's image record is stored in
 * ImageRecordsByPart under the owning part key and ImageRelationId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocumentFieldWriter : IDisposable
{
	private OpcPackage2 archive;
	private Document document;
	private bool HasWatermark;
	/// <summary>
	/// Outer key is a header/footer part key; inner key is a relation id mapping to the image entry
	/// written for that part.
	/// </summary>
	private Dictionary<string, Dictionary<string, ImageEntry>> ImageRecordsByPart;
	/// <summary>
	/// Header/footer objects grouped by type, then by part key; WriteWatermarkPart scans this to
	/// find the key that owns a given HeaderFooter.
	/// </summary>
	private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerFooters;
	private bool HasContent;
	private Paragraph WatermarkParagraph;
	/// <summary>
	/// Used as the inner key when a picture watermark's image record is added for a part.
	/// </summary>
	private string ImageRelationId;

	private void WriteVbaProject()
	{
		// The VbaProject object is handed to the archive as a part directly, with no XML writing.
		this.archive.AddPart(BookmarkStart.Decode(",", 17), this.document.VbaProject, false, FileAttributes.Archive);
	}

	private void WriteDocumentPart2()
	{
		// namespaceMap must be selected before any element is started, because every namespace
		// argument and most attribute values below are looked up in it.
		this.namespaceMap = this.document.DocxNameSpace.GetNamespaceGroups()[BookmarkStart.Decode("dunk", 10)];
		MemoryStream memoryStream = new MemoryStream();
		this.writer = this.CreateXmlWriter(memoryStream);
		this.writer.StartFullElement(BookmarkStart.Decode("dunk", 10), BookmarkStart.Decode("duog", 10), this.namespaceMap[BookmarkStart.Decode("vbadh", 10)]);
		// This run of root attributes takes its values from namespaceMap, except the last one,
		// whose value is a literal string.
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("oes", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("tmai", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("tyeiilo", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("tfv", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("oeib", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("oeik", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("oeir", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("oeim", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("oei", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("oeii", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("oeil", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("tffv", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("toeb", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("toek", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("toer", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("toem", 10), (string)null, this.namespaceMap[BookmarkStart.Decode("hdi", 10)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("hdi", 10), BookmarkStart.Decode("to", 10), (string)null, BookmarkStart.Decode("citw", 10));
		// The events wrapper is written only when events exist, so an empty collection produces no
		// empty element.
		if (this.document.DocEvents.Count > 0)
		{
			this.writer.StartFullElement(BookmarkStart.Decode("dunk", 10), BookmarkStart.Decode("duon", 10), this.namespaceMap[BookmarkStart.Decode("vbadh", 10)]);
			foreach (string current in this.document.DocEvents)
			{
				// Each event string becomes the local name of an empty child element.
				this.writer.StartFullElement(BookmarkStart.Decode("dunk", 10), current, this.namespaceMap[BookmarkStart.Decode("vbadh", 10)]);
				this.writer.EndElement();
			}
			this.writer.EndElement();
		}
		if (this.document.VbaData.Count > 0)
		{
			this.writer.StartFullElement(BookmarkStart.Decode("dunk", 10), BookmarkStart.Decode("duog", 10), this.namespaceMap[BookmarkStart.Decode("vbadh", 10)]);
			foreach (VbaDataEntry current2 in this.document.VbaData)
			{
				this.writer.StartFullElement(BookmarkStart.Decode("dunk", 10), BookmarkStart.Decode("duog", 10), this.namespaceMap[BookmarkStart.Decode("vbadh", 10)]);
				// The entry name is written twice, once upper-cased and once as is, followed by
				// its encryption and command group values.
				this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 10), BookmarkStart.Decode("ounh", 10), this.namespaceMap[BookmarkStart.Decode("vbadh", 10)], current2.GetName().ToUpper());
				this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 10), BookmarkStart.Decode("oun", 10), this.namespaceMap[BookmarkStart.Decode("vbadh", 10)], current2.GetName());
				this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 10), BookmarkStart.Decode("ounc", 10), this.namespaceMap[BookmarkStart.Decode("vbadh", 10)], current2.GetEncryption());
				this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 10), BookmarkStart.Decode("ouna", 10), this.namespaceMap[BookmarkStart.Decode("vbadh", 10)], current2.GetCommandGroup());
				this.writer.EndElement();
			}
			this.writer.EndElement();
		}
		this.writer.EndElement();
		// Flushing pushes all buffered XML into memoryStream before the stream is given to the
		// archive.
		this.writer.Flush();
		this.archive.AddPart(BookmarkStart.Decode(",", 10), memoryStream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Six fixed types are written in pairs (even, first page, odd), with the footer of each pair
	/// before its header.
	/// </summary>
	private void WriteAllHeadersFooters()
	{
		this.WriteHeaderFooterWatermarks(HeaderFooterType.FooterEven, this.document);
		this.WriteHeaderFooterWatermarks(HeaderFooterType.HeaderEven, this.document);
		this.WriteHeaderFooterWatermarks(HeaderFooterType.FooterFirstPage, this.document);
		this.WriteHeaderFooterWatermarks(HeaderFooterType.HeaderFirstPage, this.document);
		this.WriteHeaderFooterWatermarks(HeaderFooterType.FooterOdd, this.document);
		this.WriteHeaderFooterWatermarks(HeaderFooterType.HeaderOdd, this.document);
	}

	private void WriteHeaderFooterWatermarks(HeaderFooterType A_0, Document A_1)
	{
		// Nothing is written if there are no header/footers at all or none of type A_0.
		if (this.GetHeaderFootersByType().Count == 0)
		{
			return;
		}
		if (!this.GetHeaderFootersByType().ContainsKey(A_0))
		{
			return;
		}
		Dictionary<string, HeaderFooter> dictionary = this.GetHeaderFootersByType()[A_0];
		HeaderFooter headerFooter = null;
		// For each part key, the prefix is stripped from the key with Replace and added back, so a
		// key with or without the prefix yields the same name; e.g. the prefix followed by "3"
		// becomes "3" and then prefix + "3" + the type-specific suffix.
		foreach (string current in dictionary.Keys)
		{
			headerFooter = dictionary[current];
			// Header types go through the watermark-aware writer; footer types go to
			// WriteHeaderFooterPart.
			if (A_0 == HeaderFooterType.HeaderEven || A_0 == HeaderFooterType.HeaderFirstPage || A_0 == HeaderFooterType.HeaderOdd)
			{
				string str = BookmarkStart.Decode("fij01_", 17) + current.Replace(BookmarkStart.Decode("fij01_", 17), "") + BookmarkStart.Decode("fij01_fe", 17);
				string str2 = BookmarkStart.Decode("/wds/", 17) + current.Replace(BookmarkStart.Decode("fij01_", 17), "") + BookmarkStart.Decode("/wds/headerYterer.fsd", 17);
				this.WriteWatermarkPart(headerFooter, current, str, str2);
			}
			else
			{
				string str = BookmarkStart.Decode("fij01_", 17) + current.Replace(BookmarkStart.Decode("fij01_", 17), "") + BookmarkStart.Decode("fij01_od", 17);
				string str2 = BookmarkStart.Decode("/wds/", 17) + current.Replace(BookmarkStart.Decode("fij01_", 17), "") + BookmarkStart.Decode("/wds/headerYterer.fsd", 17);
				this.WriteHeaderFooterPart(headerFooter, current, str, str2);
			}
		}
	}

	private void WriteWatermarkPart(HeaderFooter A_0, string A_1, string A_2, string A_3)
	{
		// HasContent and WatermarkParagraph are reset per part so state from the previously
		// written part does not carry over.
		this.HasContent = false;
		this.namespaceMap = this.document.DocxNameSpace.GetNamespaceGroups()[BookmarkStart.Decode("dunk", 6)];
		MemoryStream memoryStream = new MemoryStream();
		this.writer = this.CreateXmlWriter(memoryStream);
		this.writer.StartFullElement(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("duog", 6), this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.writer.WriteFullAttribute(BookmarkStart.Decode("dunk", 6), BookmarkStart.Decode("vbadh", 6), (string)null, this.namespaceMap[BookmarkStart.Decode("vbadh", 6)]);
		this.WatermarkParagraph = null;
		// For header types, GetOrCreateWatermarkParagraph inserts the watermark into a paragraph;
		// for footer types it returns null and inserts nothing.
		if (A_0.Watermark.Type != WatermarkType.NoWatermark)
		{
			this.WatermarkParagraph = this.GetOrCreateWatermarkParagraph(A_0, A_0.Type);
		}
		// The body items are written while the watermark is still inside the paragraph, so it
		// appears in this part's XML.
		this.WriteBodyRegions(A_0.Items, true);
		this.writer.EndElement();
		this.writer.Flush();
		// Only picture watermarks need an image recorded; HasWatermark is set once any header has
		// one.
		if (A_0.Watermark.Type == WatermarkType.PictureWatermark)
		{
			this.HasWatermark = true;
			string partKey = string.Empty;
			// The owning part key is found by reference comparison over every type and key; the
			// loop does not stop early, so the last match wins.
			foreach (HeaderFooterType type in this.headerFooters.Keys)
			{
				Dictionary<string, HeaderFooter> dictionary2 = this.headerFooters[type];
				foreach (string current2 in dictionary2.Keys)
				{
					if (dictionary2[current2] == A_0)
					{
						partKey = current2;
					}
				}
			}
			// TrackImageType is called on the picture before its image record is added under
			// ImageRelationId.
			this.TrackImageType((A_0.Watermark as PictureWatermark).WordPicture);
			Dictionary<string, ImageEntry> dictionary;
			// The first image for a part creates its inner dictionary; later images are added to
			// it. Dictionary.Add throws if ImageRelationId is already present for that part.
			if (!this.EnsureNestedEntries().ContainsKey(partKey))
			{
				dictionary = new Dictionary<string, ImageEntry>();
				dictionary.Add(this.ImageRelationId, (A_0.Watermark as PictureWatermark).WordPicture.ImageRecord);
				this.EnsureNestedEntries().Add(partKey, dictionary);
			}
			else
			{
				dictionary = this.ImageRecordsByPart[partKey];
				dictionary.Add(this.ImageRelationId, (A_0.Watermark as PictureWatermark).WordPicture.ImageRecord);
			}
		}
		// After writing, the watermark is removed from the paragraph's child objects and the field
		// is cleared.
		if (this.WatermarkParagraph != null)
		{
			this.WatermarkParagraph.ChildObjects.Remove(A_0.Watermark);
			this.WatermarkParagraph = null;
		}
		// The XML stream is stored under part name A_2, then WriteNamedPart is called with the
		// part key and path A_3.
		this.archive.AddPart(A_2, memoryStream, false, FileAttributes.Archive);
		this.WriteNamedPart(A_1, A_3);
	}

	/// <summary>
	/// Picks the paragraph that will carry the watermark and inserts the watermark at index 0 of
	/// its items. An empty body gets a new paragraph at the front. Otherwise the first body item is
	/// used when there are no paragraphs or that item is a structure tag; else the first paragraph
	/// is used. A table or tag that yields no paragraph causes a new paragraph to be inserted at
	/// the front of the owning section's header/footer at index (int)type. Returns null, inserting
	/// nothing, for footer types.
	/// </summary>
	private Paragraph GetOrCreateWatermarkParagraph(HeaderFooter headerFooter, HeaderFooterType type)
	{
		if (type != HeaderFooterType.HeaderEven && type != HeaderFooterType.HeaderOdd && type != HeaderFooterType.HeaderFirstPage)
		{
			return null;
		}
		Paragraph paragraph = null;
		BodyRegionCollection bodyRegion = headerFooter.Items;
		if (bodyRegion.Count == 0)
		{
			paragraph = new Paragraph(bodyRegion.Owner.Document);
			bodyRegion.Insert(0, paragraph);
		}
		else
		{
			Paragraph firstParagraph = headerFooter.Paragraphs.Count > 0 ? headerFooter.Paragraphs[0] : null;
			BodyRegion documentObject;
			if (firstParagraph == null || bodyRegion[0] is StructureDocumentTag)
			{
				documentObject = bodyRegion[0];
			}
			else
			{
				documentObject = firstParagraph;
			}
			if (documentObject is Table)
			{
				paragraph = this.GetTableParagraph(documentObject as Table);
				if (paragraph == null)
				{
					Section section = bodyRegion.Owner.OwnerBase as Section;
					paragraph = new Paragraph(section.Document);
					section.HeadersFooters[(int)type].Items.Insert(0, paragraph);
				}
			}
			else if (documentObject is StructureDocumentTag)
			{
				paragraph = this.ExtractTagParagraph(documentObject as StructureDocumentTag);
				if (paragraph == null)
				{
					Section section2 = bodyRegion.Owner.OwnerBase as Section;
					paragraph = new Paragraph(section2.Document);
					section2.HeadersFooters[(int)type].Items.Insert(0, paragraph);
				}
			}
			else
			{
				paragraph = documentObject as Paragraph;
			}
		}
		paragraph.Items.Insert(0, headerFooter.Watermark);
		return paragraph;
	}

	/// <summary>
	/// Looks only at the first child: a paragraph is returned directly, a table is searched with
	/// GetTableParagraph, and anything else, or no children, gives null.
	/// </summary>
	private Paragraph ExtractTagParagraph(StructureDocumentTag tag)
	{
		if (tag.ChildObjects.Count == 0)
		{
			return null;
		}
		if (tag.ChildObjects[0] is Paragraph)
		{
			return tag.ChildObjects[0] as Paragraph;
		}
		if (tag.ChildObjects[0] is Table)
		{
			return this.GetTableParagraph(tag.ChildObjects[0] as Table);
		}
		return null;
	}
}
