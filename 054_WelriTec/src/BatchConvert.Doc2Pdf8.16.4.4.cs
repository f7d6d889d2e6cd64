/*
 * Converts a document or a list of images into PDF, either as an in-memory PdfNewDocument built
 * one page at a time from rendered metafiles, or written straight into an output stream through a
 * write session. The document paths first lay out the input with a DocumentLayouter configured
 * from the shared parameter list. They then walk the pages in order, forcing a garbage collection
 * every few pages, and add links, bookmarks and metadata. The in-memory path adds them after the
 * page loop; the streaming path adds them per page from a progress callback. The parameters,
 * target document, current page and collected page setups live on the instance and are shared by
 * the helpers, so page setups must be gathered before a section is generated by page index.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using WelriTec;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;

[ToolboxItem(false)]
internal partial class DocumentToZalviTraer : Component
{
	private const WelriTec.Documents.ImageType TIFF_COMPRESSION_TYPE = WelriTec.Documents.ImageType.Metafile;
	private const string WATERMARK = "Arial Narrow";

	/// <summary>
	/// Page setups appended in page order by DocumentPageSetup; GeneratePdfDocSection and
	/// AddWarningPage read them by page index.
	/// </summary>
	private List<PageSetup> pageSetups;
	/// <summary>
	/// Target of the in-memory conversions, created by getNewDoc at the start of each one and
	/// returned to the caller.
	/// </summary>
	private PdfNewDocument newDoc;
	/// <summary>
	/// Page currently being filled; AddPageBookmarks repoints it at each existing page before
	/// adding that page's bookmarks.
	/// </summary>
	private PdfPageBase _currentPage;
	private ToPdfParameterList parameters;

	//mapping of the used fonts
	private Dictionary<string, PdfFontSetting> _dic = null;

	/// <summary>
	/// Set only while WritePages runs, so the OnPageWritten callback can reach the layout; when it
	/// is null the callback does nothing.
	/// </summary>
	private DocumentLayouter _drr;

	/// <summary>
	/// Makes the word-bookmark title node get written once, on the first callback that has
	/// bookmarks.
	/// </summary>
	private bool bookmarkAdded;

	private List<PageSetup> PageSetups
	{
		get
		{
			return pageSetups;
		}
	}

	/// <summary>
	/// Created lazily with one embedded font name already in its list. WordBookmarksTitle is
	/// replaced by an empty string when it is null, which also applies to lists passed in by
	/// callers.
	/// </summary>
	private ToPdfParameterList Params
	{
		get
		{
			if (this.parameters == null)
			{
				this.parameters = new ToPdfParameterList();
				this.parameters.EmbeddedFontNameList.Add(BookmarkStart.b("", 8));
			}
			if (this.parameters.WordBookmarksTitle == null)
			{
				this.parameters.WordBookmarksTitle = string.Empty;
			}
			return this.parameters;
		}
	}

	private Dictionary<string, PdfFontSetting> FontsScreenMapping
	{
		get
		{
			return this._dic;
		}
	}

	private DocumentLayouter DocumentRenderingResult
	{
		get
		{
			return this._drr;
		}
	}

	// To improve rendering quality of metafiles. Default is 80.
	int pdfMetafileQuality = 80;
	/// <summary>
	/// Write-only; the value feeds both metafile drawing in the in-memory paths and the builder's
	/// image quality in the streaming path.
	/// </summary>
	internal int ImageQuality
	{
		set { pdfMetafileQuality = value; }
	}

	public DocumentToZalviTraer()
	{
		this.pageSetups = new List<PageSetup>();
	}
	/// <summary>
	/// The base is disposed first, then the page setup list is emptied and the document, page and
	/// parameter references are dropped.
	/// </summary>
	protected override void Dispose(bool release)
	{
		base.Dispose(release);
		if (this.pageSetups != null)
		{
			this.pageSetups.Clear();
			this.pageSetups = null;
		}
		this.newDoc = null;
		this._currentPage = null;
		this.parameters = null;
	}

	/// <summary>
	/// The layouter is disposed in the finally block even when layout or conversion throws. The
	/// font mapping is built from the fonts the layout reports, before the pages are converted,
	/// because ConvertPages passes it to every metafile draw.
	/// </summary>
	public PdfNewDocument ConverToPdf(Document inputDoc)
	{
		DocumentLayouter docPageSequence = new DocumentLayouter();
		try
		{
			inputDoc.OperationType = DocumentOperationMode.ToPdf;
			docPageSequence.SetParameters(this.Params);
			docPageSequence.SetForPdf(true);
			docPageSequence.Layout(inputDoc);
			this._dic = this.MapUsedFonts(docPageSequence.GetUsedFonts());
			inputDoc.OperationType = DocumentOperationMode.None;
			return this.ConvertPages(docPageSequence);
		}
		finally
		{
			if (docPageSequence != null)
			{
				((IDisposable)docPageSequence).Dispose();
			}
		}
	}

	/// <summary>
	/// Converts document to pdf, with font-embedding option.
	/// </summary>
	/// <param name="inputDoc">Document object to be converted.</param>
	/// <param name="parms">Font-embedding </param>
	/// <returns>Pdf document object.</returns>
	public PdfNewDocument ConverToPdf(Document inputDoc, ToPdfParameterList parms)
	{
		// Storing the list on the instance means later calls through Params reuse it; the fixed
		// font name is added only when absent, so repeated calls do not duplicate it.
		this.parameters = parms;
		if (!this.parameters.EmbeddedFontNameList.Contains("?????????"))
		{
			this.parameters.EmbeddedFontNameList.Add("?????????");
		}
		return this.ConverToPdf(inputDoc);
	}

	/// <summary>
	/// Converts document to pdf, embedding the listed fonts.
	/// </summary>
	public PdfNewDocument ConverToPdf(Document inputDoc, List<string> namelist)
	{
		// Builds a fresh parameter list holding only the given font names, then takes the same
		// path as the parameter overload.
		ToPdfParameterList parms = new ToPdfParameterList();
		parms.EmbeddedFontNameList = namelist;
		return this.ConverToPdf(inputDoc, parms);
	}

	public PdfNewDocument ConvertToPdf(string path)
	{
		// The Document is disposed when the conversion returns; the returned PDF document is kept.
		using (Document inputDoc = new Document(path, WelriTec.FileFormat.Auto))
		{
			return this.ConverToPdf(inputDoc);
		}
	}
	public PdfNewDocument ConvertToPdf(Stream stream)
	{
		using (Document inputDoc = new Document(stream, WelriTec.FileFormat.Auto))
		{
			return this.ConverToPdf(inputDoc);
		}
	}

	/// <summary>
	/// A null list returns null. Each image gets its own section sized to the image, so a 800x600
	/// image yields a 600x450 section.
	/// </summary>
	internal PdfNewDocument ConvertToPdf(List<Image> images)
	{
		if (images == null)
		{
			return null;
		}
		int count = images.Count;
		// Same batching rule as the page loops: 100 items give 3, 70 give 5, 45 give 10, and 20
		// give 20. An empty list gives 0, but then the loop never runs, so the modulo is never
		// taken.
		int batchSize = (count > 90) ? 3 : ((count > 60) ? 5 : ((count > 30) ? 10 : count));
		this.newDoc = this.getNewDoc();
		for (int j = 0; j < count; j++)
		{
			Image image = images[j];
			// The using block disposes each caller-supplied image once it has been drawn.
			using (image)
			{
				PdfSection pdfSection = this.GeneratePdfDocSection(new SizeF(image.Width * 0.75f, image.Height * 0.75f));
				PdfNewPage page = pdfSection.Pages.Add();
				this._currentPage = page;
				using (PdfMetafile metafile = (PdfMetafile)PdfImage.FromImage(image))
				{
					metafile.Quality = this.pdfMetafileQuality;
					metafile.DrawWithFonts(page, new RectangleF(PointF.Empty, page.Size), true, this.Params.EmbeddedFontNameList, this.Params.IsEmbeddedAllFonts);
				}
			}
			// With a batch size of 10, collection runs at j = 0, 10, 20, and so on.
			if (j % batchSize == 0)
			{
				GC.Collect();
			}
		}
		return this.newDoc;
	}

	internal void ConvertToPdf(Document inputDoc, Stream outputStream, ToPdfParameterList parms)
	{
		// Same parameter handling as the public parameter overload, but output goes straight to
		// the stream.
		this.parameters = parms;
		if (!this.parameters.EmbeddedFontNameList.Contains("?????????"))
		{
			this.parameters.EmbeddedFontNameList.Add("?????????");
		}
		DocumentLayouter docPageSequence = new DocumentLayouter();
		try
		{
			inputDoc.OperationType = DocumentOperationMode.ToPdf;
			docPageSequence.SetUsePSConversion(this.Params.UsePSCoversion);
			docPageSequence.SetParameters(this.Params);
			docPageSequence.SetForPdf(true);
			docPageSequence.Layout(inputDoc);
			inputDoc.OperationType = DocumentOperationMode.None;
			// Exposed to OnPageWritten only for the duration of WritePages, then cleared.
			this._drr = docPageSequence;
			this.WritePages(docPageSequence, outputStream);
			this._drr = null;
		}
		finally
		{
			if (docPageSequence != null)
			{
				((IDisposable)docPageSequence).Dispose();
			}
		}
	}

	//initialize the newly created pdf document
	private PdfNewDocument getNewDoc()
	{
		// Memory optimization is enabled on the default instance before the conformance check.
		PdfNewDocument pdfNewDocument = new PdfNewDocument();
		pdfNewDocument.EnableMemoryOptimization();
		if (this.Params.PdfConformanceLevel == LanvoDex.PdfConformanceLevel.None)
		{
			pdfNewDocument.FileStructure.CrossReferenceType = PdfCrossReferenceType.CrossReferenceStream;
			pdfNewDocument.FileStructure.Version = PdfVersion.Version1_5;
			pdfNewDocument.ApplySecurity(this.Params.PdfSecurity);
		}
		else
		{
			// For any conformance level other than None, a new instance is built for that level
			// and its file ID is set with false. Security, the cross-reference stream and version
			// 1.5 are applied only in the None branch.
			pdfNewDocument = new PdfNewDocument(this.Params.PdfConformanceLevel);
			pdfNewDocument.SetNewFileID(false);
		}
		// Margins are zeroed so page content fills the whole page area.
		pdfNewDocument.PageSettings.Margins.All = 0.0f;
		return pdfNewDocument;
	}

	//create section
	private PdfSection GeneratePdfDocSection(PageSetup pageSetup)
	{
		PdfSection pdfSection = this.newDoc.Sections.Add();
		pdfSection.PageSettings.Margins.All = 0f;
		// Portrait is kept only when the setup says portrait and the width does not exceed the
		// height. A portrait-tagged 842x595 page becomes a landscape section.
		pdfSection.PageSettings.Orientation =
			((WelriTec.Documents.PageOrientation.Portrait == pageSetup.Orientation && pageSetup.PageSize.Width <= pageSetup.PageSize.Height) ?
			PdfPageOrientation.Portrait : PdfPageOrientation.Landscape);
		pdfSection.PageSettings.Size = pageSetup.PageSize;
		return pdfSection;
	}

	//create section
	private PdfSection GeneratePdfDocSection(SizeF size)
	{
		PdfSection pdfSection = this.newDoc.Sections.Add();
		pdfSection.PageSettings.Margins.All = 0f;
		pdfSection.PageSettings.Size = size;
		return pdfSection;
	}

	/// <summary>
	/// Get the pagesetup of the document, and appends the result into the global list.
	/// </summary>
	/// <param name="pageSequence"></param>
	private void DocumentPageSetup(DocumentLayouter pageSequence)
	{
		// Appends rather than replaces, so the list index matches the page index only for the
		// first layout added on this instance.
		for (int i = 0; i < pageSequence.GetPageLayouts().Count; i++)
		{
			this.PageSetups.Add(pageSequence.GetPageLayouts()[i].PageSetup);
		}
	}

	//set metadata of pdf document
	private void setDocMetaData(BuiltinDocumentProperties builtinProperties)
	{
		// Null or empty properties become empty strings before being copied into the PDF
		// information dictionary.
		string text = builtinProperties.Author;
		if (string.IsNullOrEmpty(builtinProperties.Author))
		{
			text = string.Empty;
		}
		string text2 = builtinProperties.Company;
		if (string.IsNullOrEmpty(builtinProperties.Company))
		{
			text2 = string.Empty;
		}
		string text3 = builtinProperties.Keywords;
		if (string.IsNullOrEmpty(builtinProperties.Keywords))
		{
			text3 = string.Empty;
		}
		string text4 = builtinProperties.Subject;
		if (string.IsNullOrEmpty(builtinProperties.Subject))
		{
			text4 = string.Empty;
		}
		string text5 = builtinProperties.Title;
		if (string.IsNullOrEmpty(builtinProperties.Title))
		{
			text5 = string.Empty;
		}
		this.newDoc.DocumentInformation.Author = text;
		this.newDoc.DocumentInformation.CreationDate = builtinProperties.CreateDate;
		// The company value fills both Creator and Producer.
		this.newDoc.DocumentInformation.Creator = text2;
		this.newDoc.DocumentInformation.Keywords = text3;
		this.newDoc.DocumentInformation.Producer = text2;
		this.newDoc.DocumentInformation.Subject = text4;
		this.newDoc.DocumentInformation.Title = text5;
	}

	//set metadata of the streamed pdf document
	private void setBuilderMetaData(BuiltinDocumentProperties builtinProperties, DocumentInfoBuilder infoBuilder)
	{
		// Values are passed to the builder as they are, without the empty-string substitution used
		// for the in-memory document.
		infoBuilder.SetAuthor(builtinProperties.Author);
		infoBuilder.SetKeywords(builtinProperties.Keywords);
		infoBuilder.SetCompany(builtinProperties.Company);
		infoBuilder.SetSubject(builtinProperties.Subject);
		infoBuilder.SetTitle(builtinProperties.Title);
	}

	//add hyperlink areas to the link writer
	private void AddLinkNodes(List<Dictionary<string, RectangleF>> linksInPages, DocumentLinkWriter linkWriter)
	{
		// Nothing is added when links are disabled in the parameters or either argument is null.
		// Entries with an empty key are skipped, and each remaining area becomes a destination
		// link.
		if (linksInPages == null || linkWriter == null || this.Params.DisableLink)
		{
			return;
		}
		for (int i = 0; i < linksInPages.Count; i++)
		{
			IEnumerator<KeyValuePair<string, RectangleF>> enumerator = linksInPages[i].GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, RectangleF> current = enumerator.Current;
					RectangleF value = current.Value;
					string key = current.Key;
					if (!string.IsNullOrEmpty(key))
					{
						DestinationLink linkNode = new DestinationLink(value, key);
						linkWriter.OnCurrentPageChanged(linkNode);
					}
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}
	}

	//add bookmark links and nodes to the link writer
	private void AddLinkNodes(List<Dictionary<string, BookmarkEntry>> bookmarksInPages, DocumentLinkWriter linkWriter, int pageNumber, int shapePageNumber, bool isImage)
	{
		if (bookmarksInPages != null && bookmarksInPages.Count > 0)
		{
			for (int i = 0; i < bookmarksInPages.Count; i++)
			{
				IEnumerator<KeyValuePair<string, BookmarkEntry>> enumerator = bookmarksInPages[i].GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, BookmarkEntry> current = enumerator.Current;
						BookmarkEntry value = current.Value;
						// Only entries whose shape flag matches isImage are handled in this pass,
						// so callers run it once with false and once with true.
						if (value.ContainsShape != isImage)
						{
							continue;
						}
						// Page numbers on entries are 1-based and shapePageNumber is 0-based. A
						// link on page 3 is written while page index 2 is visited, and its target
						// page is converted back to 0-based.
						if (value.SourcePageNumber == shapePageNumber + 1)
						{
							string key = current.Key;
							if (!string.IsNullOrEmpty(key))
							{
								linkWriter.OnCurrentPageChanged(value.SourceName, value.SourceBounds, value.TargetPageNumber - 1, value.TargetBounds);
							}
						}
						// Adds a bold SaddleBrown node on the page index whose 1-based number
						// equals the target. Zero targets and targets beyond the page count are
						// skipped.
						if (isImage && pageNumber >= value.TargetPageNumber && value.TargetPageNumber != 0 && shapePageNumber + 1 == value.TargetPageNumber)
						{
							RectangleF targetBounds = value.TargetBounds;
							BookmarkNode localLinkNode = new BookmarkNode(targetBounds.Location, value.Level, value.Name);
							localLinkNode.ForegroundColor = new ArgbColor(Color.SaddleBrown.ToArgb());
							localLinkNode.FontStyle = FontStyle.Bold;
							linkWriter.OnCurrentPageChanged(localLinkNode, shapePageNumber);
						}
					}
				}
				finally
				{
					enumerator.Dispose();
				}
			}
		}
	}

	//add word bookmark nodes into the page of the pdf result
	private void AddLinkNodes(List<WelriTec.Documents.Rendering.BookmarkLevel> bookmarks, DocumentLinkWriter linkWriter, int pageNumber, int shapePageNumber)
	{
		if (bookmarks != null && bookmarks.Count > 0)
		{
			if (!bookmarkAdded)
			{
				bookmarkAdded = true;
				BookmarkNode localLinkNode = new BookmarkNode(new PointF(0, 0), 0, this.Params.WordBookmarksTitle);
				localLinkNode.Italic = true;
				localLinkNode.ForegroundColor = new ArgbColor(this.Params.WordBookmarksColor.ToArgb());
				localLinkNode.FontStyle = this.ToFontStyle(this.Params.WordBookmarksTextStyle);
				linkWriter.OnCurrentPageChanged(localLinkNode, shapePageNumber);
			}

			for (int i = 0; i < bookmarks.Count; i++)
			{
				WelriTec.Documents.Rendering.BookmarkLevel bookmarkLevel = bookmarks[i];
				// Skipping here also skips the level's children, because the recursion below is
				// never reached for that entry.
				if (pageNumber < bookmarkLevel.TargetPageNumber || bookmarkLevel.TargetPageNumber == 0)
				{
					continue;
				}
				if (shapePageNumber + 1 == bookmarkLevel.TargetPageNumber)
				{
					RectangleF targetBounds = bookmarkLevel.TargetBounds;
					BookmarkNode localLinkNode = new BookmarkNode(targetBounds.Location, bookmarkLevel.Level, bookmarkLevel.Name);
					// SaddleBrown counts as the default colour. A level in SaddleBrown takes the
					// configured colour when that differs, so a configured Blue turns it Blue,
					// while a level in Red stays Red. Bold and the configured style are handled
					// the same way.
					localLinkNode.ForegroundColor = new ArgbColor((((bookmarkLevel.Color == Color.SaddleBrown) && (this.Params.WordBookmarksColor != Color.SaddleBrown)) ? this.Params.WordBookmarksColor : bookmarkLevel.Color).ToArgb());
					localLinkNode.FontStyle = ((bookmarkLevel.Style == BookmarkTextStyle.Bold && this.Params.WordBookmarksTextStyle != BookmarkTextStyle.Bold) ? this.ToFontStyle(this.Params.WordBookmarksTextStyle) : this.ToFontStyle(bookmarkLevel.Style));
					linkWriter.OnCurrentPageChanged(localLinkNode, shapePageNumber);
				}
				if (bookmarkLevel.ChildObjects.Count > 0)
				{
					this.AddLinkNodes(bookmarkLevel.ChildObjects, linkWriter, pageNumber, shapePageNumber);
				}
			}
		}
	}

	/// <summary>
	/// Bold together with Italic maps to the combined style; any unlisted value falls back to
	/// Regular.
	/// </summary>
	private PdfTextStyle ToPdfTextStyle(BookmarkTextStyle A_0)
	{
		switch (A_0)
		{
			case BookmarkTextStyle.Regular:
			default:
				{
					return PdfTextStyle.Regular;
				}
			case BookmarkTextStyle.Italic:
				{
					return PdfTextStyle.Italic;
				}
			case BookmarkTextStyle.Bold:
				{
					return PdfTextStyle.Bold;
				}
			case BookmarkTextStyle.Bold | BookmarkTextStyle.Italic:
				{
					return PdfTextStyle.Bold | PdfTextStyle.Italic;
				}
		}
	}
	/// <summary>
	/// Same mapping as ToPdfTextStyle, but to System.Drawing font styles for nodes written by the
	/// link writer.
	/// </summary>
	private FontStyle ToFontStyle(BookmarkTextStyle A_0)
	{
		switch (A_0)
		{
			case BookmarkTextStyle.Regular:
			default:
				{
					return FontStyle.Regular;
				}
			case BookmarkTextStyle.Italic:
				{
					return FontStyle.Italic;
				}
			case BookmarkTextStyle.Bold:
				{
					return FontStyle.Bold;
				}
			case BookmarkTextStyle.Bold | BookmarkTextStyle.Italic:
				{
					return FontStyle.Bold | FontStyle.Italic;
				}
		}
	}

	//core conversion precedure
	private PdfNewDocument ConvertPages(DocumentLayouter pageSequence)
	{
		// Page setups must be collected before the loop, because each section is sized from
		// PageSetups[i].
		this.DocumentPageSetup(pageSequence);
		int count = pageSequence.GetPageLayouts().Count;
		int batchSize = (count > 90) ? 3 : ((count > 60) ? 5 : ((count > 30) ? 10 : count));
		this.newDoc = this.getNewDoc();
		for (int i = 0; i < count; i++)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// Renders only page i as a metafile. The drawn image is then read back from the
				// page renderer, not from the memory stream.
				pageSequence.RenderPageRange(i, 1, WelriTec.Documents.ImageType.Metafile, memoryStream, false, false, true);
				PdfSection pdfSection = this.GeneratePdfDocSection(this.PageSetups[i]);
				PdfNewPage page = pdfSection.Pages.Add();
				this._currentPage = page;
				using (PdfMetafile metafile = (PdfMetafile)PdfImage.FromImage(pageSequence.GetPageRenderer().Pages[i].Image))
				{
					metafile.Quality = this.pdfMetafileQuality;
					metafile.DrawWithFonts(page, new RectangleF(PointF.Empty, page.Size), true, this.Params.EmbeddedFontNameList, this.Params.IsEmbeddedAllFonts, this.FontsScreenMapping);
				}
				this.AddLinkNodes(pageSequence.GetPageRenderer().Pages[i].Links);
				// Disposing and clearing each page image right after it is drawn keeps only one
				// rendered page alive at a time.
				pageSequence.GetPageRenderer().Pages[i].Image.Dispose();
				pageSequence.GetPageRenderer().Pages[i].Image = null;
			}
			if (i % batchSize == 0)
			{
				GC.Collect();
			}
		}
		// Non-image page bookmarks are always added; image bookmarks are added only when word
		// bookmarks are not requested.
		this.AddPageBookmarks(pageSequence, count, false);
		if (this.Params.CreateWordBookmarks)
		{
			if (pageSequence.GetBookmarkLevels().Count > 0)
			{
				// A top-level bookmark with the configured title, colour and style groups all word
				// bookmarks beneath it.
				PdfBookmark bookmark = this.newDoc.Bookmarks.Add(this.Params.WordBookmarksTitle);
				bookmark.Color = (PdfRGBColor)this.Params.WordBookmarksColor;
				bookmark.DisplayStyle = this.ToPdfTextStyle(this.Params.WordBookmarksTextStyle);
				this.AddPdfBookmarks(pageSequence.GetBookmarkLevels(), bookmark);
			}
		}
		else
		{
			this.AddPageBookmarks(pageSequence, count, true);
		}
		this.setDocMetaData(pageSequence.GetDocument().BuiltinDocumentProperties);
		pageSequence.ResetState2();
		return this.newDoc;
	}

	//add the bookmarks of every page into the pdf document
	private void AddPageBookmarks(DocumentLayouter pageSequence, int pageCount, bool isImage)
	{
		// A single dictionary is shared across all pages, and the current page is set before each
		// call. The PDF document must already hold at least pageCount pages.
		if (pageSequence == null)
		{
			return;
		}
		if (pageSequence.GetBookmarksInPages().Count > 0)
		{
			Dictionary<string, PdfBookmark> bookmarks = new Dictionary<string, PdfBookmark>();
			for (int i = 0; i < pageCount; i++)
			{
				this._currentPage = this.newDoc.Pages[i];
				this.AddPdfBookmarks(pageSequence.GetBookmarksInPages(), bookmarks, isImage);
			}
		}
	}

	/// <summary>
	/// Serves as the builder's save callback, serializing the source with the given properties into
	/// the output stream.
	/// </summary>
	private void SerializeDocument(SourceDocument source, DocumentProperties properties, Stream outputStream)
	{
		PdfSerializer serializer = new PdfSerializer();
		DocumentProperties copy = new DocumentProperties();
		copy.SetValues(properties.GetName(), (object[])properties.GetValues());
		copy.SetVersion(properties.GetVersion());
		copy.SetFlags(properties.GetFlags());
		serializer.Serialize(source, properties, outputStream);
	}

	//core conversion precedure, writing the pages straight into the output stream
	private void WritePages(DocumentLayouter pageSequence, Stream outputStream)
	{
		DocumentInfoBuilder infoBuilder = new DocumentInfoBuilder();
		// The builder is fully configured, including metadata, before the session starts writing.
		infoBuilder.SaveHandler = new DocumentInfoBuilder.SaveCallback(this.SerializeDocument);
		infoBuilder.SetImageQuality(this.pdfMetafileQuality);
		this.setBuilderMetaData(pageSequence.GetDocument().BuiltinDocumentProperties, infoBuilder);
		WriteSession session = new WriteSession(outputStream, infoBuilder);
		// Each visited page raises OnPageWritten, which adds that page's links and bookmarks while
		// the layout is still reachable through _drr.
		session.SetProgressCallback(new ProgressCallback(this.OnPageWritten));
		session.Begin();
		this.DocumentPageSetup(pageSequence);
		int count = pageSequence.GetPageLayouts().Count;
		// Same batching rule as ConvertPages: with 45 pages, collection runs at indices 0, 10, 20,
		// 30 and 40.
		int batchSize = (count > 90) ? 3 : ((count > 60) ? 5 : ((count > 30) ? 10 : count));
		List<PageImage> pageImages = new List<PageImage>();
		for (int i = 0; i < count; i++)
		{
			pageImages.Add(pageSequence.CollectPageSlices(i, 1)[i]);
		}
		for (int i = 0; i < pageImages.Count; i++)
		{
			session.Visit(pageImages[i]);
			if (i % batchSize == 0)
			{
				GC.Collect();
			}
		}
		// The session is ended before the stream is flushed, and layout state is reset only after
		// both.
		session.End();
		outputStream.Flush();
		pageSequence.ResetState2();
	}

	//add the links and bookmarks of a written page
	private void OnPageWritten(object sender, BookmarkSource source)
	{
		if (this.DocumentRenderingResult == null)
		{
			return;
		}
		DocumentLayouter layouter = this.DocumentRenderingResult;
		DocumentLinkWriter linkWriter = source.GetLinkWriter();
		// Prepares the source before its page index and link writer are used.
		source.Prepare();
		int shapePageNumber = source.GetPageIndex();
		// Total rendered page count, used as the upper bound for bookmark targets; shapePageNumber
		// is the 0-based index of the page just written.
		int pageNumber = layouter.GetPageRenderer().Pages.Count;
		this.AddLinkNodes(layouter.GetPageRenderer().Pages[shapePageNumber].Links, linkWriter);
		this.AddLinkNodes(layouter.GetBookmarksInPages(), linkWriter, pageNumber, shapePageNumber, false);
		if (this.Params.CreateWordBookmarks)
		{
			this.AddLinkNodes(layouter.GetBookmarkLevels(), linkWriter, pageNumber, shapePageNumber);
		}
		else
		{
			this.AddLinkNodes(layouter.GetBookmarksInPages(), linkWriter, pageNumber, shapePageNumber, true);
		}
	}

	//map the fonts used by the document to their pdf font settings
	private Dictionary<string, PdfFontSetting> MapUsedFonts(Dictionary<string, CachedFont> usedFonts)
	{
		Dictionary<string, PdfFontSetting> result = new Dictionary<string, PdfFontSetting>();
		foreach (KeyValuePair<string, CachedFont> current in usedFonts)
		{
			string key = current.Key;
			// Each key is split at a fixed marker into a base name and a suffix that starts at the
			// marker; a key without the marker has an empty suffix.
			string suffix = key.Contains(BookmarkStart.b("", 6)) ? key.Substring(key.IndexOf(BookmarkStart.b("", 6))) : string.Empty;
			string baseName = key.Contains(BookmarkStart.b("", 6)) ? key.Substring(0, key.IndexOf(BookmarkStart.b("", 6))) : key;
			CachedFont font = current.Value;
			// Fonts whose collection has no families are left out of the mapping.
			if (font.FontCollection.Families.Length <= 0)
			{
				continue;
			}
			string familyName = font.FontCollection.Families[0].Name.ToLowerInvariant();
			string fontKey = familyName + suffix;
			// The family name is lowercased but the base name is not, and Equals is
			// case-sensitive. Base "Arial" with family "arial" therefore counts as different, and
			// the key becomes "Arial" plus the suffix.
			if (result.ContainsKey(fontKey) && familyName.Equals(baseName))
			{
				continue;
			}
			if (!familyName.Equals(baseName))
			{
				fontKey = baseName + suffix;
			}
			// Collection, info and data are copied from the cached font into the setting stored
			// under the chosen key.
			PdfFontSetting fontSetting = default(PdfFontSetting);
			fontSetting.SetFontCollection(font.FontCollection);
			fontSetting.SetFontInfo(font.FontInfo);
			fontSetting.SetFontData(font.FontData);
			result.Add(fontKey, fontSetting);
		}
		return result;
	}

	//add a page carrying the warning text
	private void AddWarningPage(int pageIndex)
	{
		// The section is sized from the page setup at this index, so DocumentPageSetup must have
		// run first.
		PdfSection pdfSection = this.GeneratePdfDocSection(this.PageSetups[pageIndex]);
		PdfNewPage page = pdfSection.Pages.Add();
		this._currentPage = page;
		PdfCanvas canvas = page.Canvas;
		// Three red lines are drawn from the top-left: a 16-point bold one at y 10, then two
		// 10-point ones at y 30 and 42.
		canvas.DrawString(BookmarkStart.b("", 7), new PdfFont(PdfFontFamily.TimesRoman, 16f, PdfFontStyle.Bold), PdfBrushes.Red, new PointF(10f, 10f));
		canvas.DrawString(BookmarkStart.b("", 7), new PdfFont(PdfFontFamily.TimesRoman, 10f), PdfBrushes.Red, new PointF(10f, 30f));
		canvas.DrawString(BookmarkStart.b("", 7), new PdfFont(PdfFontFamily.TimesRoman, 10f), PdfBrushes.Red, new PointF(10f, 42f));
	}
}

#pragma warning restore 1591
