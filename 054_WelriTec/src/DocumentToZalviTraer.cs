using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;

/// <summary>
/// Converts word documents to PDF documents.
/// </summary>
[ToolboxItem(false)]
internal partial class DocumentToZalviTraer : System.ComponentModel.Component
{
	/// <summary>
	/// The default image format used to render the pages.
	/// </summary>
	private const WelriTec.Documents.ImageType DefaultImageType = WelriTec.Documents.ImageType.Metafile;

	private List<PageSetup> sectionsList;
	private PdfNewDocument pdfDocument;
	private PdfPageBase pdfPage;
	private ToPdfParameterList toPdfParameterList;
	private Dictionary<string, FontEntry3> privateFontsEmbeddingData;
	private PageLayouter currentLayouter;
	private bool wordBookmarksRootAdded;

	//The compress rate of the image.
	private int compressRate = 80;

	#region Constructor
	/// <summary>
	/// Initializes a new instance of the DocumentToZalviTraer class.
	/// </summary>
	public DocumentToZalviTraer()
	{
		sectionsList = new List<PageSetup>();
	}
	#endregion

	#region Properties
	/// <summary>
	/// The list of the pageSetup.
	/// </summary>
	private List<PageSetup> SectionsList
	{
		get
		{
			return this.sectionsList;
		}
	}

	/// <summary>
	/// The parameters between word and pdf.
	/// if the toPdfParameterList is null, just need to initialize it.
	/// </summary>
	private ToPdfParameterList PdfParameters
	{
		get
		{
			if (this.toPdfParameterList == null)
			{
				//new a ToPdfParameterList object to store parameters between word and pdf.
				this.toPdfParameterList = new ToPdfParameterList();
				int identifierCode = 12;
				this.toPdfParameterList.EmbeddedFontNameList.Add(BookmarkStart.b("", identifierCode));
			}

			if (toPdfParameterList.WordBookmarksTitle == null)
			{
				toPdfParameterList.WordBookmarksTitle = string.Empty;
			}

			return this.toPdfParameterList;
		}
	}

	/// <summary>
	/// The embedding data of the private fonts.
	/// </summary>
	private Dictionary<string, FontEntry3> PrivateFontsEmbeddingData
	{
		get
		{
			if (this.privateFontsEmbeddingData == null)
			{
				this.privateFontsEmbeddingData = ConvertPrivateFonts(this.PdfParameters.PrivateFontList);
			}
			return this.privateFontsEmbeddingData;
		}
	}

	/// <summary>
	/// The layouter which is being written to a stream.
	/// </summary>
	private PageLayouter CurrentLayouter
	{
		get
		{
			return this.currentLayouter;
		}
	}

	/// <summary>
	/// The quality of the images drawn into the pdf.
	/// </summary>
	internal int ImageQuality
	{
		set
		{
			this.compressRate = value;
		}
	}
	#endregion

	#region Dispose
	/// <summary>
	/// Releases the resources.
	/// </summary>
	/// <param name="disposing">If true, disposes managed resources.</param>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		if (sectionsList != null)
		{
			sectionsList.Clear();
			sectionsList = null;
		}
		pdfDocument = null;
		pdfPage = null;
		toPdfParameterList = null;
	}
	#endregion

	#region convert
	/// <summary>
	/// Convert the document to the PdfDocument.
	/// </summary>
	/// <param name="document">the document to be converted.</param>
	/// <returns>return the converted PdfDocument.</returns>
	public PdfNewDocument ConvertToPdf(Document document)
	{
		using (PageLayouter layouter = new PageLayouter())
		{
			document.OperationType = ConvertOperation.Rendering;
			layouter.PdfParameters = this.PdfParameters;
			layouter.IsWrapped = true;
			layouter.LayoutDocument(document);
			document.OperationType = ConvertOperation.Writing;
			return ConvertToPdf(layouter);
		}
	}

	/// <summary>
	/// Convert the document to the PdfDocument.
	/// </summary>
	/// <param name="document">the document to be converted.</param>
	/// <param name="toPdfParameterList">toPdfParameterList includes param between word and pdf.</param>
	/// <returns>return the converted PdfDocument.</returns>
	public PdfNewDocument ConvertToPdf(Document document, ToPdfParameterList toPdfParameterList)
	{
		int identifierCode = 10;

		this.toPdfParameterList = toPdfParameterList;
		this.toPdfParameterList.EmbeddedFontNameList.Add(BookmarkStart.b("", identifierCode));

		return ConvertToPdf(document);
	}

	/// <summary>
	/// Convert the document to the PdfDocument.
	/// </summary>
	/// <param name="document">the document to be converted.</param>
	/// <param name="fontNameList">a font list which can be find in the word document.</param>
	/// <returns>return the converted PdfDocument.</returns>
	public PdfNewDocument ConvertToPdf(Document document, List<string> fontNameList)
	{
		ToPdfParameterList toPdfParameterList = new ToPdfParameterList();
		toPdfParameterList.EmbeddedFontNameList = fontNameList;
		return ConvertToPdf(document, toPdfParameterList);
	}

	/// <summary>
	/// Convert the word document to the PdfDocument.
	/// </summary>
	/// <param name="fileName">the path of the document to be converted.</param>
	/// <returns>return the converted PdfDocument.</returns>
	public PdfNewDocument ConvertToPdf(string fileName)
	{
		Document doc = new Document(fileName, FileFormat.Auto);
		return ConvertToPdf(doc);
	}

	/// <summary>
	/// Convert the word document to the PdfDocument.
	/// </summary>
	/// <param name="inputStream">the inputStream of the document to be converted.</param>
	/// <returns>return the converted PdfDocument.</returns>
	public PdfNewDocument ConvertToPdf(Stream inputStream)
	{
		Document doc = new Document(inputStream, FileFormat.Auto);
		return ConvertToPdf(doc);
	}

	/// <summary>
	/// To convert a series of images to pdf document
	/// </summary>
	/// <param name="imageList">Image list</param>
	/// <returns>the pdf document, or null if the list is null.</returns>
	internal PdfNewDocument ConvertToPdf(List<Image> imageList)
	{
		if (imageList == null)
		{
			//the image list is null.
			return null;
		}

		int pageCount = imageList.Count;
		int gcRate;
		if (pageCount > 90)
		{
			gcRate = 3;
		}
		else if (pageCount > 60)
		{
			gcRate = 5;
		}
		else if (pageCount > 30)
		{
			gcRate = 10;
		}
		else
		{
			gcRate = pageCount;
		}

		pdfDocument = CreatePdfDocument();

		for (int pageNumber = 0; pageNumber < pageCount; pageNumber++)
		{
			Image img = imageList[pageNumber];
			using (img)
			{
				PdfSection pdfSection = AddSection(new SizeF(img.Width * 0.75f, img.Height * 0.75f));
				PdfNewPage page = pdfSection.Pages.Add();
				this.pdfPage = page;
				using (PdfMetafile meta = (PdfMetafile)PdfImage.FromImage(img))
				{
					meta.Quality = this.compressRate;
					//draw the metafile on the PdfPage.
					meta.DrawImage(page, new RectangleF(PointF.Empty, page.Size), true, this.PdfParameters.EmbeddedFontNameList, this.PdfParameters.IsEmbeddedAllFonts);
				}
				img.Dispose();
			}

			//GC work.
			if (pageNumber % gcRate == 0)
			{
				GC.Collect();
			}
		}
		return pdfDocument;
	}

	/// <summary>
	/// To convert doc to pdf and write it to a stream.
	/// </summary>
	/// <param name="document">Word document</param>
	/// <param name="stream">The stream for storing pdf document.</param>
	/// <param name="param">param includes param between word and pdf</param>
	internal void ConvertToPdf(Document document, Stream stream, ToPdfParameterList param)
	{
		int identifierCode = 17;

		this.toPdfParameterList = param;
		this.toPdfParameterList.EmbeddedFontNameList.Add(BookmarkStart.b("", identifierCode));

		using (PageLayouter layouter = new PageLayouter())
		{
			document.OperationType = ConvertOperation.Rendering;
			layouter.UsePsCoversion = this.PdfParameters.UsePSCoversion;
			layouter.PdfParameters = this.PdfParameters;
			layouter.IsWrapped = true;
			layouter.LayoutDocument(document);
			document.OperationType = ConvertOperation.Writing;
			currentLayouter = layouter;
			//do the actual job.
			ConvertToPdf(layouter, stream);
			currentLayouter = null;
		}
	}
	#endregion

	#region document property
	private PdfNewDocument CreatePdfDocument()
	{
		PdfNewDocument pdfNewDocument;
		if (this.PdfParameters.PdfConformanceLevel == PdfConformanceLevel.None)
		{
			pdfNewDocument = new PdfNewDocument();
			pdfNewDocument.InitializeStructure();
			pdfNewDocument.FileStructure.CrossReferenceType = PdfCrossReferenceType.CrossReferenceStream;
			pdfNewDocument.FileStructure.Version = PdfVersion.Version1_5;
			pdfNewDocument.SetSecurity(this.PdfParameters.PdfSecurity);
		}
		else
		{
			pdfNewDocument = new PdfNewDocument(this.PdfParameters.PdfConformanceLevel);
			pdfNewDocument.ConformanceEnabled = false;
		}

		//set the page margins to 0.
		pdfNewDocument.PageSettings.Margins.All = 0;
		return pdfNewDocument;
	}

	/// <summary>
	/// To add a new section for the given page setup.
	/// </summary>
	private PdfSection AddSection(PageSetup setup)
	{
		PdfSection pdfSection = pdfDocument.Sections.Add();
		pdfSection.PageSettings.Margins.All = 0;
		pdfSection.PageSettings.Orientation = (setup.Orientation == PageOrientation.Portrait && setup.PageSize.Width <= setup.PageSize.Height) ? PdfPageOrientation.Portrait : PdfPageOrientation.Landscape;
		pdfSection.PageSettings.Size = setup.PageSize;
		return pdfSection;
	}

	/// <summary>
	/// To Add a new section for generated pdf
	/// </summary>
	/// <param name="size">the page size</param>
	/// <returns>PdfSection</returns>
	private PdfSection AddSection(SizeF size)
	{
		PdfSection Section = pdfDocument.Sections.Add();
		Section.PageSettings.Margins.All = 0;
		Section.PageSettings.Size = size;
		return Section;
	}

	private void InitSectionList(PageLayouter layouter)
	{
		for (int i = 0; i < layouter.Pages.Count; i++)
		{
			PageItem pr = layouter.Pages[i];
			this.SectionsList.Add(pr.PreferedPageSetup);
		}
	}

	// To create documenttype properties.
	private void CreateDocProperty(BuiltinDocumentProperties properties)
	{
		//add documenttype properties.
		pdfDocument.DocumentInformation.Author = string.IsNullOrEmpty(properties.Author) ? string.Empty : properties.Author;
		pdfDocument.DocumentInformation.CreationDate = properties.CreateDate;
		pdfDocument.DocumentInformation.Creator = string.IsNullOrEmpty(properties.Company) ? string.Empty : properties.Company;
		pdfDocument.DocumentInformation.Keywords = string.IsNullOrEmpty(properties.Keywords) ? string.Empty : properties.Keywords;
		pdfDocument.DocumentInformation.Producer = string.IsNullOrEmpty(properties.Company) ? string.Empty : properties.Company;
		pdfDocument.DocumentInformation.Subject = string.IsNullOrEmpty(properties.Subject) ? string.Empty : properties.Subject;
		pdfDocument.DocumentInformation.Title = string.IsNullOrEmpty(properties.Title) ? string.Empty : properties.Title;
	}

	private void ConvertDocumentProperties(BuiltinDocumentProperties properties, DocumentInfoWriter docInfo)
	{
		docInfo.SetAuthor(properties.Author);
		docInfo.SetKeywords(properties.Keywords);
		docInfo.SetProducer(properties.Company);
		docInfo.SetSubject(properties.Subject);
		docInfo.SetTitle(properties.Title);
	}

	private void ConvertAnchorDictionaryToDestinationCollection(
		List<Dictionary<string, RectangleF>> anchorsInPages, TextPlacer textPlacer)
	{
		if (anchorsInPages == null)
		{
			return;
		}
		if (textPlacer == null)
		{
			return;
		}
		if (this.PdfParameters.DisableLink)
		{
			return;
		}

		for (int i = 0; i < anchorsInPages.Count; i++)
		{
			foreach (KeyValuePair<string, RectangleF> anchorPair in anchorsInPages[i])
			{
				RectangleF anchorPosition = anchorPair.Value;
				string anchorName = anchorPair.Key;
				if (!string.IsNullOrEmpty(anchorName))
				{
					NamedRegion destination = new NamedRegion(anchorPosition, anchorName);
					textPlacer.Add(destination);
				}
			}
		}
	}

	private void ConvertInernalLinkDictionaryToDestinationCollection(
		List<Dictionary<string, BookmarkEntry>> internalLinksInPages, TextPlacer textPlacer, int pageCount, int pageIndex, bool extractHeaderFooter)
	{
		if (internalLinksInPages == null)
		{
			return;
		}
		if (internalLinksInPages.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < internalLinksInPages.Count; i++)
		{
			foreach (KeyValuePair<string, BookmarkEntry> linksPair in internalLinksInPages[i])
			{
				BookmarkEntry link = linksPair.Value;
				if (link.IsHeaderFooter != extractHeaderFooter)
				{
					continue;
				}

				//the link lies on the current page.
				if (link.SourcePageNumber == pageIndex + 1)
				{
					string linkName = linksPair.Key;
					if (!string.IsNullOrEmpty(linkName))
					{
						textPlacer.Add(link.Anchor, link.Text, link.DestPageNumber - 1, link.Location);
					}
				}

				if (!extractHeaderFooter)
				{
					continue;
				}
				if (pageCount < link.DestPageNumber || link.DestPageNumber == 0)
				{
					continue;
				}
				if (pageIndex + 1 != link.DestPageNumber)
				{
					continue;
				}

				//the destination lies on the current page.
				RectangleF linkLocation = link.Location;
				BookmarkItem bookmark = new BookmarkItem(linkLocation.Location, link.Level, link.Title);
				bookmark.Color = new ArgbColor(Color.SaddleBrown.ToArgb());
				bookmark.Style = FontStyle.Bold;
				textPlacer.Add(bookmark, pageIndex);
			}
		}
	}

	private void ConvertBookmarkToPdfBookmark(List<WelriTec.Documents.Rendering.BookmarkLevel> levels, TextPlacer textPlacer, int pageCount, int pageIndex)
	{
		if (levels == null)
		{
			return;
		}
		if (levels.Count <= 0)
		{
			return;
		}

		//add the root of the word bookmarks once.
		if (!wordBookmarksRootAdded)
		{
			wordBookmarksRootAdded = true;
			PdfParameters.WordBookmarksTitle.ToString();
			BookmarkItem wordBookmark = new BookmarkItem(new PointF(0f, 0f), 0, this.PdfParameters.WordBookmarksTitle);
			wordBookmark.IsHeaderFooter = true;
			wordBookmark.Color = new ArgbColor(this.PdfParameters.WordBookmarksColor.ToArgb());
			wordBookmark.Style = ToFontStyle(this.PdfParameters.WordBookmarksTextStyle);
			textPlacer.Add(wordBookmark, pageIndex);
		}

		for (int i = 0; i < levels.Count; i++)
		{
			WelriTec.Documents.Rendering.BookmarkLevel level = levels[i];
			if (pageCount < level.TargetPageNumber || level.TargetPageNumber == 0)
			{
				continue;
			}

			if (pageIndex + 1 == level.TargetPageNumber)
			{
				// Create word bookmark
				RectangleF reactangle = level.TargetBounds;
				BookmarkItem bookmark = new BookmarkItem(reactangle.Location, level.Level, level.Name);
				Color color = level.Color == Color.SaddleBrown && this.PdfParameters.WordBookmarksColor != Color.SaddleBrown ? this.PdfParameters.WordBookmarksColor : level.Color;
				bookmark.Color = new ArgbColor(color.ToArgb());
				bookmark.Style = level.Style == BookmarkTextStyle.Bold && this.PdfParameters.WordBookmarksTextStyle != BookmarkTextStyle.Bold ? ToFontStyle(this.PdfParameters.WordBookmarksTextStyle) : ToFontStyle(level.Style);
				textPlacer.Add(bookmark, pageIndex);
			}

			// Append child bookmark
			if (level.ChildObjects.Count > 0)
			{
				ConvertBookmarkToPdfBookmark(level.ChildObjects, textPlacer, pageCount, pageIndex);
			}
		}
	}

	private PdfTextStyle ToPdfTextStyle(BookmarkTextStyle style)
	{
		switch (style)
		{
			case BookmarkTextStyle.Italic:
				return PdfTextStyle.Italic;
			case BookmarkTextStyle.Bold:
				return PdfTextStyle.Bold;
			case BookmarkTextStyle.Italic | BookmarkTextStyle.Bold:
				return PdfTextStyle.Bold | PdfTextStyle.Italic;
			default:
				return PdfTextStyle.Regular;
		}
	}

	private FontStyle ToFontStyle(BookmarkTextStyle style)
	{
		switch (style)
		{
			case BookmarkTextStyle.Italic:
				return FontStyle.Italic;
			case BookmarkTextStyle.Bold:
				return FontStyle.Bold;
			case BookmarkTextStyle.Italic | BookmarkTextStyle.Bold:
				return FontStyle.Bold | FontStyle.Italic;
			default:
				return FontStyle.Regular;
		}
	}
	#endregion

	#region Render into pages.
	/// <summary>
	/// Convert the laid out document to PdfDocument, and append the bookmarks generated from word heading.
	/// </summary>
	/// <param name="layouter">a PageLayouter which has the page information.</param>
	/// <returns>return the PdfDocument after convert.</returns>
	private PdfNewDocument ConvertToPdf(PageLayouter layouter)
	{
		//initialize the sectionList
		InitSectionList(layouter);
		//calculate the page count
		int pageCount = layouter.Pages.Count;
		int gcRate;
		if (pageCount > 90)
		{
			gcRate = 3;
		}
		else if (pageCount > 60)
		{
			gcRate = 5;
		}
		else if (pageCount > 30)
		{
			gcRate = 10;
		}
		else
		{
			gcRate = pageCount;
		}

		pdfDocument = CreatePdfDocument();

		for (int pageNumber = 0; pageNumber < pageCount; pageNumber++)
		{
			using (MemoryStream imgMemStream = new MemoryStream())
			{
				// Render page to stream
				layouter.RenderPageImagesCore(pageNumber, 1, WelriTec.Documents.ImageType.Metafile, imgMemStream, false, false, true);

				PdfSection pdfSection = AddSection(this.SectionsList[pageNumber]);
				PdfNewPage page = pdfSection.Pages.Add();
				this.pdfPage = page;
				using (PdfMetafile meta = (PdfMetafile)PdfImage.FromImage(layouter.RenderContext.MetaFiles[pageNumber].Metafile))
				{
					meta.Quality = this.compressRate;
					//draw the metafile on the PdfPage.
					meta.DrawImage(page, new RectangleF(PointF.Empty, page.Size), true, this.PdfParameters.EmbeddedFontNameList, this.PdfParameters.IsEmbeddedAllFonts, this.PrivateFontsEmbeddingData);
				}

				HandleWordBookmarks(layouter.RenderContext.MetaFiles[pageNumber].PageLinks);

				// Destroy rendered metafile object
				layouter.RenderContext.MetaFiles[pageNumber].Metafile.Dispose();
				layouter.RenderContext.MetaFiles[pageNumber].Metafile = null;
			}

			//GC work.
			if (pageNumber % gcRate == 0)
			{
				GC.Collect();
			}
		}

		HandleWordBookmarks(layouter, pageCount, false);

		//Iterate all bookmarks in word doc
		if (this.PdfParameters.CreateWordBookmarks)
		{
			if (layouter.BookmarkLevels.Count > 0)
			{
				PdfBookmark wordBookmark = pdfDocument.Bookmarks.Add(this.PdfParameters.WordBookmarksTitle);
				wordBookmark.Color = new PdfRGBColor(this.PdfParameters.WordBookmarksColor);
				wordBookmark.DisplayStyle = ToPdfTextStyle(this.PdfParameters.WordBookmarksTextStyle);
				ConvertBookmarkToPdfBookmark(layouter.BookmarkLevels, wordBookmark);
			}
		}
		else
		{
			HandleWordBookmarks(layouter, pageCount, true);
		}

		//Set document properties
		CreateDocProperty(layouter.Document.BuiltinDocumentProperties);
		layouter.ClearRenderState();
		return pdfDocument;
	}

	// Collect the bookmarks of every page.
	private void HandleWordBookmarks(PageLayouter layouter, int pageCount, bool extractHeaderFooter)
	{
		if (layouter == null)
		{
			return;
		}
		if (layouter.StyleDictionaries.Count <= 0)
		{
			return;
		}

		Dictionary<string, PdfBookmark> lastPdfBookmarkInALLPage = new Dictionary<string, PdfBookmark>();
		for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
		{
			pdfPage = pdfDocument.Pages[pageIndex];
			GetLastBookmarkInPage(layouter.StyleDictionaries, lastPdfBookmarkInALLPage, extractHeaderFooter);
		}
	}

	private void CreateWithJpegEncoder(SourceDocument source, PropertySet properties, Stream stream)
	{
		PdfSaver saver = new PdfSaver();
		saver.Save(source, properties, stream);
	}

	/// <summary>
	/// Write the laid out document as pdf to a stream.
	/// </summary>
	/// <param name="layouter">a PageLayouter which has the page information.</param>
	/// <param name="stream">the stream to store the result pdf document.</param>
	private void ConvertToPdf(PageLayouter layouter, Stream stream)
	{
		//set the pdf information.
		DocumentInfoWriter docInfo = new DocumentInfoWriter();
		docInfo.CreateWithJpegEncoder = new DocumentInfoWriter.CreateWithJpegEncoderHandler(this.CreateWithJpegEncoder);
		docInfo.SetImageQuality(this.compressRate);
		ConvertDocumentProperties(layouter.Document.BuiltinDocumentProperties, docInfo);

		PdfStreamWriter creator = new PdfStreamWriter(stream, docInfo);
		creator.SetProgressHandler(new ProgressHandler(this.creator_CreateExportStarted));
		creator.BeginExport();

		//initialize the sectionList
		InitSectionList(layouter);
		//calculate the page count
		int pageCount = layouter.Pages.Count;
		int gcRate;
		if (pageCount > 90)
		{
			gcRate = 3;
		}
		else if (pageCount > 60)
		{
			gcRate = 5;
		}
		else if (pageCount > 30)
		{
			gcRate = 10;
		}
		else
		{
			gcRate = pageCount;
		}

		List<PageImage> pages = new List<PageImage>();
		for (int pageNumber = 0; pageNumber < pageCount; pageNumber++)
		{
			pages.Add(layouter.CollectPageElements(pageNumber, 1)[pageNumber]);
		}

		for (int i = 0; i < pages.Count; i++)
		{
			PageImage page = pages[i];
			creator.Visit(page);

			//GC work.
			if (i % gcRate == 0)
			{
				GC.Collect();
			}
		}

		creator.Close();
		stream.Flush();
		layouter.ClearRenderState();
	}

	private void creator_CreateExportStarted(object entity, SectionCursor cursor)
	{
		if (CurrentLayouter == null)
		{
			return;
		}

		PageLayouter layouter = CurrentLayouter;
		TextPlacer textPlacer = cursor.GetTextPlacer();
		cursor.Prepare();
		int pageIndex = cursor.GetPageIndex();
		int pageCount = layouter.RenderContext.MetaFiles.Count;

		//To set destination for outline item
		ConvertAnchorDictionaryToDestinationCollection(layouter.RenderContext.MetaFiles[pageIndex].PageLinks, textPlacer);
		//Extern hyperlink attach
		ConvertInernalLinkDictionaryToDestinationCollection(layouter.StyleDictionaries, textPlacer, pageCount, pageIndex, false);

		if (!this.PdfParameters.CreateWordBookmarks)
		{
			ConvertInernalLinkDictionaryToDestinationCollection(layouter.StyleDictionaries, textPlacer, pageCount, pageIndex, true);
			return;
		}

		ConvertBookmarkToPdfBookmark(layouter.BookmarkLevels, textPlacer, pageCount, pageIndex);
	}

	private Dictionary<string, FontEntry3> ConvertPrivateFonts(Dictionary<string, FontDescriptor> privateFonts)
	{
		int identifierCode = 3;
		Dictionary<string, FontEntry3> embeddingData = new Dictionary<string, FontEntry3>();

		foreach (KeyValuePair<string, FontDescriptor> fontPair in privateFonts)
		{
			string fontKey = fontPair.Key;
			string suffix = fontKey.Contains(BookmarkStart.b("", identifierCode))
				? fontKey.Substring(fontKey.IndexOf(BookmarkStart.b("", identifierCode)))
				: string.Empty;
			string baseName = fontKey.Contains(BookmarkStart.b("", identifierCode))
				? fontKey.Substring(0, fontKey.IndexOf(BookmarkStart.b("", identifierCode)))
				: fontKey;
			FontDescriptor font = fontPair.Value;
			if (font.FontCollection.Families.Length <= 0)
			{
				continue;
			}

			string familyName = font.FontCollection.Families[0].Name.ToLowerInvariant();
			string fontName = string.Concat(familyName, suffix);
			if (embeddingData.ContainsKey(fontName) && familyName.Equals(baseName))
			{
				continue;
			}
			if (!familyName.Equals(baseName))
			{
				fontName = string.Concat(baseName, suffix);
			}

			FontEntry3 entry = default(FontEntry3);
			entry.FontCollection = font.FontCollection;
			entry.FontData = font.FontData;
			entry.FontFile = font.FontFile;
			embeddingData.Add(fontName, entry);
		}

		return embeddingData;
	}

	private void AddWarningPage(int pageIndex)
	{
		int identifierCode = 10;

		//new a PdfPageSection.
		PdfSection pdfPageSection = AddSection(this.SectionsList[pageIndex]);

		//new a PdfPage.
		PdfNewPage page = pdfPageSection.Pages.Add();
		this.pdfPage = page;

		PdfCanvas pdfCanvas = page.Canvas;
		//draw some text to pdfPage
		pdfCanvas.DrawString(BookmarkStart.b("", identifierCode), new PdfFont(PdfFontFamily.TimesRoman, 16f, PdfFontStyle.Bold), PdfBrushes.Red, new PointF(10f, 10f));
		pdfCanvas.DrawString(BookmarkStart.b("", identifierCode), new PdfFont(PdfFontFamily.TimesRoman, 10f), PdfBrushes.Red, new PointF(10f, 30f));
		pdfCanvas.DrawString(BookmarkStart.b("", identifierCode), new PdfFont(PdfFontFamily.TimesRoman, 10f), PdfBrushes.Red, new PointF(10f, 42f));
	}
	#endregion
}
