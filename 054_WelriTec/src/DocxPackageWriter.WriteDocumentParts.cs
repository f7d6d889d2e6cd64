using System;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Writes the macro support part with document events and macro entries.
	/// </summary>
	private void WriteDocumentParts()
	{
		int key = 13;
		this.namespaceMap = this.document.DocxNameSpace.GetNamespaceMaps()[BookmarkStart.b("", key)];
		MemoryStream stream = new MemoryStream();
		this.writer = this.CreateWriter(stream);
		this.writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
		if (this.document.DocEvents.Count > 0)
		{
			this.writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
			foreach (string docEvent in this.document.DocEvents)
			{
				this.writer.WriteStartElement(BookmarkStart.b("", key), docEvent, this.namespaceMap[BookmarkStart.b("", key)]);
				this.writer.WriteEndElement();
			}
			this.writer.WriteEndElement();
		}
		if (this.document.VbaData.Count > 0)
		{
			this.writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
			foreach (VbaDataEntry module in this.document.VbaData)
			{
				this.writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), this.namespaceMap[BookmarkStart.b("", key)]);
				this.writer.WriteAttributeString("w", "name", this.namespaceMap[BookmarkStart.b("", key)], module.GetName().ToUpper());
				this.writer.WriteAttributeString("w", "Name", this.namespaceMap[BookmarkStart.b("", key)], module.GetName());
				this.writer.WriteAttributeString("w", "StorageId", this.namespaceMap[BookmarkStart.b("", key)], module.GetEncryption());
				this.writer.WriteAttributeString("w", "Reference", this.namespaceMap[BookmarkStart.b("", key)], module.GetCommandGroup());
				this.writer.WriteEndElement();
			}
			this.writer.WriteEndElement();
		}
		this.writer.WriteEndElement();
		this.writer.Flush();
		this.archive.AddEntry(BookmarkStart.b("", key), stream, false, FileAttributes.Archive);
	}

	private void ProcessAllHeaderFooters()
	{
		this.ProcessHeaderFooterType(HeaderFooterType.FooterEven, this.document);
		this.ProcessHeaderFooterType(HeaderFooterType.HeaderEven, this.document);
		this.ProcessHeaderFooterType(HeaderFooterType.FooterFirstPage, this.document);
		this.ProcessHeaderFooterType(HeaderFooterType.HeaderFirstPage, this.document);
		this.ProcessHeaderFooterType(HeaderFooterType.FooterOdd, this.document);
		this.ProcessHeaderFooterType(HeaderFooterType.HeaderOdd, this.document);
	}

	/// <summary>
	/// Writes the parts of all headers or footers of the given type.
	/// </summary>
	/// <param name="type">header type</param>
	/// <param name="doc">document</param>
	void ProcessHeaderFooterType(HeaderFooterType type, Document doc)
	{
		int key = 16;
		if (this.GetHeaderFootersByType().Count == 0)
			return;
		if (!this.GetHeaderFootersByType().ContainsKey(type))
			return;
		Dictionary<string, HeaderFooter> headers = this.GetHeaderFootersByType()[type];
		HeaderFooter headerFooter = null;
		foreach (string headerFooterName in headers.Keys)
		{
			headerFooter = headers[headerFooterName];
			string part;
			string relationId;
			if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
			{
				part = BookmarkStart.b("", key) + headerFooterName.Replace(BookmarkStart.b("", key), "") + BookmarkStart.b("", key);
				relationId = BookmarkStart.b("", key) + headerFooterName.Replace(BookmarkStart.b("", key), "") + BookmarkStart.b("", key);
				this.WriteWatermarkPart(headerFooter, headerFooterName, part, relationId);
			}
			else
			{
				part = BookmarkStart.b("", key) + headerFooterName.Replace(BookmarkStart.b("", key), "") + BookmarkStart.b("", key);
				relationId = BookmarkStart.b("", key) + headerFooterName.Replace(BookmarkStart.b("", key), "") + BookmarkStart.b("", key);
				this.WriteHeaderFooterPart(headerFooter, headerFooterName, part, relationId);
			}
		}
	}

	void WriteWatermarkPart(HeaderFooter headerFooter, string headerFooterName, string part, string relationId)
	{
		int key = 8;
		this.isDirty = false;
		this.namespaceMap = this.document.DocxNameSpace.GetNamespaceMaps()[BookmarkStart.b("", key)];
		MemoryStream stream = new MemoryStream();
		this.writer = this.CreateWriter(stream);
		this.writer.WriteStartElement(BookmarkStart.b("", key), "hdr", this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.writer.WriteAttributeString("xmlns", BookmarkStart.b("", key), null, this.namespaceMap[BookmarkStart.b("", key)]);
		this.currentParagraph = null;
		if (headerFooter.Watermark.Type != WatermarkType.NoWatermark)
		{
			this.currentParagraph = this.GetOrCreateHeaderParagraph(headerFooter, headerFooter.Type);
		}
		this.WriteBodyRegions(headerFooter.Items, true);
		this.writer.WriteEndElement();
		this.writer.Flush();
		if (headerFooter.Watermark.Type == WatermarkType.PictureWatermark)
		{
			this.hasBitmap = true;
			string partKey = string.Empty;
			foreach (HeaderFooterType headerType in this.headerFootersByType.Keys)
			{
				Dictionary<string, HeaderFooter> headers = this.headerFootersByType[headerType];
				foreach (string name in headers.Keys)
				{
					if (headers[name] == headerFooter)
						partKey = name;
				}
			}
			this.CheckPicture((headerFooter.Watermark as PictureWatermark).WordPicture);
			if (!this.PartEntryMap().ContainsKey(partKey))
			{
				Dictionary<string, ImageReference> dic = new Dictionary<string, ImageReference>();
				dic.Add(this.imageKey, (headerFooter.Watermark as PictureWatermark).WordPicture.ImageRecord);
				this.PartEntryMap().Add(partKey, dic);
			}
			else
			{
				Dictionary<string, ImageReference> dic = this.imageRecordsByPart[partKey];
				dic.Add(this.imageKey, (headerFooter.Watermark as PictureWatermark).WordPicture.ImageRecord);
			}
		}
		if (this.currentParagraph != null)
		{
			this.currentParagraph.ChildObjects.Remove(headerFooter.Watermark);
			this.currentParagraph = null;
		}
		this.archive.AddEntry(part, stream, false, FileAttributes.Archive);
		this.WriteEntryByKey(headerFooterName, relationId);
	}

	/// <summary>
	/// Inserts the watermark at the start of the first header paragraph and returns that paragraph.
	/// </summary>
	/// <param name="headFooter"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	Paragraph GetOrCreateHeaderParagraph(HeaderFooter headFooter, HeaderFooterType type)
	{
		Paragraph paragraph;
		BodyRegionCollection bodyRegion;
		Paragraph firstPara;
		DocumentObject childObject;
		if (type != HeaderFooterType.HeaderEven && type != HeaderFooterType.HeaderOdd && type != HeaderFooterType.HeaderFirstPage)
			return null;

		paragraph = null;
		bodyRegion = headFooter.Items;
		if (bodyRegion.Count == 0)
		{
			paragraph = new Paragraph(bodyRegion.Owner.Document);
			bodyRegion.Insert(0, paragraph);
		}
		else
		{
			if (headFooter.Paragraphs.Count > 0)
				firstPara = headFooter.Paragraphs[0];
			else
				firstPara = null;

			if (firstPara == null || bodyRegion[0] is StructureDocumentTag)
				childObject = bodyRegion[0];
			else
				childObject = firstPara;

			if (childObject is Table)
			{
				paragraph = this.FindParagraphInTable(childObject as Table);
				if (paragraph == null)
				{
					Section section = bodyRegion.Owner.OwnerBase as Section;
					paragraph = new Paragraph(section.Document);
					section.HeadersFooters[type].Items.Insert(0, paragraph);
				}
			}
			else if (childObject is StructureDocumentTag)
			{
				paragraph = this.GetFirstParagraph(childObject as StructureDocumentTag);
				if (paragraph == null)
				{
					Section section = bodyRegion.Owner.OwnerBase as Section;
					paragraph = new Paragraph(section.Document);
					section.HeadersFooters[type].Items.Insert(0, paragraph);
				}
			}
			else
			{
				paragraph = childObject as Paragraph;
			}
		}
		paragraph.Items.Insert(0, headFooter.Watermark);
		return paragraph;
	}

	Paragraph GetFirstParagraph(StructureDocumentTag structureDocumentTag)
	{
		if (structureDocumentTag.ChildObjects.Count > 0)
		{
			if (structureDocumentTag.ChildObjects[0] is Paragraph)
			{
				return structureDocumentTag.ChildObjects[0] as Paragraph;
			}
			else if (structureDocumentTag.ChildObjects[0] is Table)
			{
				return this.FindParagraphInTable(structureDocumentTag.ChildObjects[0] as Table);
			}
		}
		return null;
	}
}
