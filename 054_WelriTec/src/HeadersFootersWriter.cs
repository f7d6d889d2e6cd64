/*
 * Gathers the header and footer parts of every section into two lists, then writes them as grouped
 * scopes through the shared Writer. WriteSections collects first and writes afterwards, because
 * WriteHeaderFooterGroups reads only the gathered lists. The lists are never cleared here, so each
 * collect call adds to what earlier calls gathered. ProcessWatermark decides which parts are
 * dropped and may add watermark content to a part before it is written.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal class HeadersFootersWriter : WriterBase
{
	private DocumentObjectWriter objectWriter;

	internal static int HeaderGroupCode;

	internal static int FooterGroupCode;

	private List<HeaderFooter> headers = new List<HeaderFooter>();

	private List<HeaderFooter> footers = new List<HeaderFooter>();

	internal HeadersFootersWriter(DocumentFormatWriter formatWriter, ref Document document, byte code = 10)
		: base(ref formatWriter, ref document, code)
	{
		objectWriter = new DocumentObjectWriter(formatWriter, ref document, 16);
	}

	internal HeadersFootersWriter()
	{
	}

	internal List<HeaderFooter> Headers
	{
		get
		{
			return headers;
		}
		set
		{
			headers = value;
		}
	}

	internal List<HeaderFooter> Footers
	{
		get
		{
			return footers;
		}
		set
		{
			footers = value;
		}
	}

	internal void WriteSections(SectionCollection sections)
	{
		// Every section is collected before any group is written, so all headers end up in one
		// group and all footers in another.
		using (new WriteScope(ref Writer))
		{
			for (int i = 0; i < sections.Count; i++)
			{
				CollectHeadersFooters(sections[i].HeadersFooters);
			}
			WriteHeaderFooterGroups();
		}
	}

	internal void WriteHeaderFooterGroups()
	{
		// Headers go under tag 0 and footers under tag 1. An empty list writes no group scope at
		// all.
		if (headers.Count > 0)
		{
			using (new WriteScope(ref Writer, 0, 0))
			{
				WriteHeaderFooters(headers);
			}
		}
		if (footers.Count <= 0)
		{
			return;
		}
		using (new WriteScope(ref Writer, 1, 0))
		{
			WriteHeaderFooters(footers);
		}
	}

	internal void CollectHeadersFooters(HeadersFooters headersFooters)
	{
		// Within each section the order is first page, even, then odd, and the output keeps that
		// order. A part is dropped when ProcessWatermark returns true.
		if (headersFooters.FirstPageHeader != null && !ProcessWatermark(headersFooters.FirstPageHeader))
		{
			Headers.Add(headersFooters.FirstPageHeader);
		}
		if (headersFooters.EvenHeader != null && !ProcessWatermark(headersFooters.EvenHeader))
		{
			headers.Add(headersFooters.EvenHeader);
		}
		if (headersFooters.OddHeader != null && !ProcessWatermark(headersFooters.OddHeader))
		{
			headers.Add(headersFooters.OddHeader);
		}
		if (headersFooters.FirstPageFooter != null && !ProcessWatermark(headersFooters.FirstPageFooter))
		{
			footers.Add(headersFooters.FirstPageFooter);
		}
		if (headersFooters.EvenFooter != null && !ProcessWatermark(headersFooters.EvenFooter))
		{
			footers.Add(headersFooters.EvenFooter);
		}
		if (headersFooters.OddFooter != null && !ProcessWatermark(headersFooters.OddFooter))
		{
			footers.Add(headersFooters.OddFooter);
		}
	}

	/// <summary>
	/// Returns true only when the part should be skipped. A part with a watermark shape, when
	/// Document is set, is always kept. For example, an empty part without a watermark returns
	/// true, while an empty part with a watermark shape receives one new tag and returns false.
	/// </summary>
	internal bool ProcessWatermark(HeaderFooter headerFooter)
	{
		if (headerFooter.Watermark != null && headerFooter.Watermark.MShapeObject != null && Document != null)
		{
			// An empty part gets a new StructureDocumentTag that holds the shape, added through
			// method_25.
			if (headerFooter.ChildObjects.Count <= 0)
			{
				StructureDocumentTag structureDocumentTag = new StructureDocumentTag(Document);
				structureDocumentTag.method_25(headerFooter.Watermark.MShapeObject);
				headerFooter.method_25(structureDocumentTag);
			}
			else
			{
				// Each existing StructureDocumentTag child gets a new Paragraph carrying the
				// shape. If there is no such child, nothing is added, but the part is still kept.
				for (int i = 0; i < headerFooter.ChildObjects.Count; i++)
				{
					DocumentObject documentObject = headerFooter.ChildObjects[i];
					if (documentObject is StructureDocumentTag)
					{
						Paragraph item = new Paragraph(Document);
						item.method_25(headerFooter.Watermark.MShapeObject);
						(documentObject as StructureDocumentTag).method_25(item);
					}
				}
			}
			return false;
		}
		return headerFooter.ChildObjects.Count <= 0;
	}

	internal void WriteHeaderFooters(List<HeaderFooter> headerFooters)
	{
		for (int i = 0; i < headerFooters.Count; i++)
		{
			HeaderFooter headerFooter = headerFooters[i];
			// Any type not listed below keeps the FirstPage default. The kind, cast to a byte,
			// becomes the scope tag.
			HeaderFooterKind value = HeaderFooterKind.FirstPage;
			switch (headerFooter.Type)
			{
			case HeaderFooterType.HeaderEven:
			case HeaderFooterType.FooterEven:
				value = HeaderFooterKind.Even;
				break;
			case HeaderFooterType.HeaderOdd:
			case HeaderFooterType.FooterOdd:
				value = HeaderFooterKind.Odd;
				break;
			case HeaderFooterType.HeaderFirstPage:
			case HeaderFooterType.FooterFirstPage:
				value = HeaderFooterKind.FirstPage;
				break;
			}
			using (new WriteScope(ref Writer, (byte)value, 0))
			{
				WriteHeaderFooterContent(headerFooter);
			}
		}
	}

	internal void WriteHeaderFooterContent(HeaderFooter headerFooter)
	{
		// All of a part's children are written in order inside a single tag 5 scope.
		using (new WriteScope(ref Writer, 5, 0))
		{
			for (int i = 0; i < headerFooter.ChildObjects.Count; i++)
			{
				DocumentObject child = headerFooter.ChildObjects[i];
				objectWriter.method_2(child, false);
			}
		}
	}
}
