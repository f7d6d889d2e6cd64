/*
 * Converts an XPS package into a PDF document. The file, byte and stream entry points all end in
 * ConvertStreamAs, which opens the package, copies its outline into PDF bookmarks and its metadata
 * into document information, then adds one section per page reference. Each section is sized from
 * the fixed page's width and height, and a GlyphsRenderer and ContentWriter3 draw the page into
 * it. When the document's WriteWarning flag is set, a red notice is drawn on the first page.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS;
using LanvoDex.Graphics;
using LanvoDex;
using System.IO;

internal class XpsConverter {
	private PdfUnitConvertor unitConvertor;
	/// <summary>
	/// Passed unchanged to every page's GlyphsRenderer; the parameterless constructor sets it to
	/// false.
	/// </summary>
	private bool wholeDocumentConversion;

	public XpsConverter() : this(false) {
	}

	public XpsConverter(bool wholeDocumentConversion) {
		unitConvertor = new PdfUnitConvertor();
		this.wholeDocumentConversion = wholeDocumentConversion;
	}

	#region Read Document Methods
	internal PdfDocumentBase ConvertFile(string pathOfDocument) {
		return ConvertFileAs(pathOfDocument, LanvoDex.PdfConformanceLevel.None);
	}

	internal PdfDocumentBase ConvertFileAs(string pathOfDocument, LanvoDex.PdfConformanceLevel conformanceLevel) {
		return ConvertStreamAs(File.OpenRead(pathOfDocument), conformanceLevel);
	}

	/// <summary>
	/// A null canvas is skipped, and any exception from drawing is ignored so the conversion goes
	/// on.
	/// </summary>
	internal void DrawWarningText(PdfNewDocument Dictionary, PdfCanvas page){
		if(Dictionary.WriteWarning){
			try{
				if(page != null){
					page.DrawString("XPS module is compiled with STATIC MODE. To show DYNAMIC MODE Warning, you should buy a commercial PDF Framework License!", new PdfFont(PdfFontFamily.Helvetica,10), new PdfSolidBrush(Color.Red), 0, 0);
				}
			}
			catch
			{}
		}
	}

	internal PdfDocumentBase ConvertStream(Stream sourceStream) {
		return ConvertStreamAs(sourceStream, LanvoDex.PdfConformanceLevel.None);
	}

	internal PdfDocumentBase ConvertStreamAs(Stream sourceStream, LanvoDex.PdfConformanceLevel conformanceLevel) {
		FixedPage fixedPage;
		PdfSection pageSection;
		PdfPageBase pageBase;
		PdfNewDocument Dictionary = new PdfNewDocument(conformanceLevel);
		// With zero margins, the drawable area equals the page size taken from the XPS page.
		Dictionary.PageSettings.Margins.All = 0f;
		// Starts at -1 because it is incremented before use, so the first page reference has index
		// 0.
		int iPageNumber = -1;
		
		using (ConversionSettings packageReader = new ConversionSettings(sourceStream)) {

			// Called on the package before the outline and metadata are read.
			packageReader.jcl();

			FillBookmarks(packageReader, Dictionary);

			FillDocumentInformation(packageReader.jcg(), Dictionary);

			foreach (PageRef page in packageReader.jcf())
			{
				iPageNumber++;

				try {
					fixedPage = (FixedPage)packageReader.jcq(page.jcx(), page.jcv);
				}
				catch (Exception) {
					// A page that fails to load still gets an empty section and page, so later
					// pages keep their positions in the PDF.
					Dictionary.Sections.Add().Pages.Add();
					continue;
				}

				// A null page adds no section at all, unlike a page that throws.
				if (fixedPage == null)
					continue;

				pageSection = Dictionary.Sections.Add();
				
				// get the size of source document
				double width = double.Parse(fixedPage.Width, CultureInfo.InvariantCulture);
				double height = double.Parse(fixedPage.Height, CultureInfo.InvariantCulture);

				// A source page 816 by 1056 units becomes 612 by 792 points; it is set to
				// landscape only when the width is strictly greater than the height.
				pageSection.PageSettings.Size = new SizeF(ConvertToPoints(width), ConvertToPoints(height));
				if (width > height)
				    pageSection.PageSettings.Orientation = PdfPageOrientation.Landscape;

				// create new PDF page
				pageBase = pageSection.Pages.Add();
			    pageBase.IsConvertFromXps = true;

				GlyphsRenderer renderer = new GlyphsRenderer(pageBase, packageReader, fixedPage, wholeDocumentConversion);

				//处理资源文件释放
				using (renderer) {
					//绘画Page
					using (ContentWriter3 writer = new ContentWriter3(fixedPage, renderer)) {
						writer.ajcu();
					}

					// Only index 0 gets the notice; if the first page failed to load, the continue
					// skips this, and no page gets it.
					if (iPageNumber == 0)
						DrawWarningText(Dictionary, renderer.GetCanvas());

					renderer.GetCanvas().Restore();
					renderer.GetCanvas().StreamWriter.uyg();

					fixedPage = null;
				}
			}
		}
		
		return Dictionary;
	}

	internal PdfDocumentBase ConvertBytes(byte[] documentBytes) {
		return ConvertBytesAs(documentBytes, LanvoDex.PdfConformanceLevel.None);
	}

	internal PdfDocumentBase ConvertBytesAs(byte[] documentBytes, LanvoDex.PdfConformanceLevel conformanceLevel) {
		// Wrap the bytes in a stream
		MemoryStream stream = new MemoryStream( documentBytes );
		// Parse the stream
		return ConvertStreamAs(stream, conformanceLevel);
	}
	
	#endregion

private System.DateTime GetDateTime(string date)
{

	System.DateTime ret = DateTime.MinValue;

	// On a parse failure TryParseExact leaves ret at DateTime.MinValue, so bad or missing dates
	// never throw.
	DateTime.TryParseExact(date, "D:yyyyMMddHHmmss'Z'", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out ret);
	return ret;
}

private float ConvertToPoints(double value)
{
	// XPS measures in units of 1/96 inch and PDF in points of 1/72 inch; for example, 96 becomes
	// 72.
	return (float)value * 72f / 96f;
}

private void FillDocumentInformation(Stream norvoTor, PdfDocumentBase document)
{
	PdfDocumentInformation docIinfo;
	string node;
	XmlReader xmlReader;

	if (norvoTor == null) return;

	try
	{
		xmlReader = XmlReader.Create(norvoTor);
		if (xmlReader == null) return;

		// Moves past the XML declaration and any other non-element nodes to the root element.
		while (xmlReader.NodeType != XmlNodeType.Element)
			xmlReader.Read();

		if (xmlReader.LocalName != "cp:category")
			throw new XmlException("Unknown element in DocumentInformation \"" + xmlReader.LocalName);

		// An empty root element leaves the document information unchanged.
		if (xmlReader.IsEmptyElement)
			return;

		docIinfo = document.DocumentInformation;
		xmlReader.Read();

		// ReadValue and Skip both move the reader past the current node, so each pass handles one
		// child until the root's end tag; any exception ends the loop and keeps the fields already
		// set.
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}

			node = xmlReader.LocalName;

			if (node == "")
				docIinfo.SetCustomerDefined("cp:category", ReadValue(xmlReader));
			else if (node == "")
				docIinfo.CreationDate = GetDateTime(ReadValue(xmlReader));
			else if (node == "")
				docIinfo.Author = ReadValue(xmlReader);
			else if (node == "")
				docIinfo.SetCustomerDefined("", ReadValue(xmlReader));
			else if (node == "")
				docIinfo.Keywords = ReadValue(xmlReader);
			else if (node == "")
				docIinfo.SetCustomerDefined("", ReadValue(xmlReader));
			else if (node == "")
				docIinfo.SetCustomerDefined("", ReadValue(xmlReader));
			else if (node == "")
				docIinfo.ModificationDate = GetDateTime(ReadValue(xmlReader));
			else if (node == "")
				docIinfo.Subject = ReadValue(xmlReader);
			else if (node == "")
				docIinfo.Title = ReadValue(xmlReader);
			else if (node == "")
				docIinfo.SetCustomerDefined("", ReadValue(xmlReader));
			else
				docIinfo.SetCustomerDefined(xmlReader.LocalName, ReadValue(xmlReader));
		}
	}
	catch (Exception)
	{
	}
}

/// <summary>
/// Returns the text of the current element and leaves the reader just after its end tag, on the
/// next sibling. An empty element or one with no content gives an empty string; otherwise the first
/// child node's Value is taken.
/// </summary>
private string ReadValue(XmlReader xmlReader)
{
	string value;

	if (xmlReader.IsEmptyElement)
	{
		xmlReader.Read();
		return string.Empty;
	}

	xmlReader.Read();

	if (xmlReader.NodeType == XmlNodeType.EndElement)
	{
		value = string.Empty;
	}
	else
	{
		value = xmlReader.Value;
		xmlReader.Skip();
	}

	xmlReader.Skip();
	return value;
}

private void FillBookmarks(ConversionSettings documentStructure, PdfDocumentBase document)
{
	// Does nothing unless the package has an outline at every level of this chain.
	if (documentStructure.jch() == null || documentStructure.jch().DocumentStructureOutline == null || documentStructure.jch().DocumentStructureOutline.DocumentOutline == null)
		return;

	Dictionary<int, PdfBookmark> Bookmarks = new Dictionary<int, PdfBookmark>();
	PdfBookmark bookmark = null;

	OutlineEntry[] entries = documentStructure.jch().DocumentStructureOutline.DocumentOutline.OutlineEntry;
	string description, OutlineTarget;

	int OutlineLevel;
	
	for (int i = 0; i < entries.Length; i++)
	{
		OutlineEntry entry = entries[i];
		OutlineLevel = entry.OutlineLevel;
		OutlineTarget = entry.OutlineTarget;

		// Only the part after the first '#' is kept as the named destination.
		if(OutlineTarget.IndexOf("#")>=0) 			OutlineTarget = OutlineTarget.Substring(OutlineTarget.IndexOf("#")+1);

		description = entry.Description;

		// Maps each level to its most recent bookmark. An entry goes under the last bookmark one
		// level up, or at the top if none exists: levels 1, 2, 2, 1 give two top-level bookmarks,
		// the first holding two children.
		if (!Bookmarks.ContainsKey(OutlineLevel - 1))
		{
			bookmark = document.Bookmarks.Add(description);
				Bookmarks[OutlineLevel] = bookmark;
		}
		else
		{
			PdfBookmark parentbookmark = Bookmarks[OutlineLevel - 1];
			bookmark = parentbookmark.Add(description);
				Bookmarks[OutlineLevel] = bookmark;
		}

		bookmark.Color = Color.Black;
		bookmark.Action = new PdfGotoNameAction(OutlineTarget);
	}
}
}
