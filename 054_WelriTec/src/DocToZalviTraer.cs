/*
 * Converts a word-processing document (given as an object, file path or stream), or a list of
 * images, into a PDF by drawing each page as a metafile onto its own zero-margin PDF section. The
 * document overloads lay the document out with DocumentLayouter and hand it to ConvertPages.
 * ConvertPages first records each block's page setup in Sections, then renders and draws at most
 * three pages. Both paths stop after three inputs and then append a red notice page. Parameters
 * and FontVariantsMap are created lazily and shared by every drawing call, while pdfDocument and
 * currentPage are replaced as each conversion proceeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;

[ToolboxItem(false)]
internal partial class DocToZalviTraer : Component
{
    private const WelriTec.Documents.ImageType AutoQuality = WelriTec.Documents.ImageType.Metafile;
    /// <summary>
    /// Page setups appended in block order by CollectSections and read by page index in
    /// ConvertPages and AddMessagePage.
    /// </summary>
    private List<PageSetup> sections;
    private PdfNewDocument pdfDocument;
    private PdfPageBase currentPage;
    private ToPdfParameterList parameters;
    private Dictionary<String, FontVariants> fontVariants;
    private List<PageSetup> Sections
    {
        get
        {
            return (this.sections);
        }
    }
    /// <summary>
    /// When no options were supplied, default options are created on first use and kept for later
    /// calls.
    /// </summary>
    private ToPdfParameterList Parameters
    {
        get
        {
            if (parameters == null)
            {
                parameters = new ToPdfParameterList();
                parameters.EmbeddedFontNameList.Add("");
            }
            return parameters;
        }
    }
    /// <summary>
    /// Built from PrivateFontList on first access and then cached, so later changes to the
    /// parameters do not rebuild it.
    /// </summary>
    private Dictionary<String, FontVariants> FontVariantsMap
    {
        get
        {
            if (fontVariants == null)
            {
                fontVariants = BuildFontVariants(Parameters.PrivateFontList);
            }
            return fontVariants;
        }
    }
    /// <summary>
    /// Copied into each metafile's Quality before it is drawn; the default is 80.
    /// </summary>
    private int imageQuality = 80;
    internal void SetImageQuality(int value)
    {
        imageQuality = value;
    }

    public DocToZalviTraer()
	{
        sections = new List<PageSetup>();
	}

	/// <summary>
	/// Clears and drops the page setups and releases the references to the document, page and
	/// options; the PDF document itself is not disposed here.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		if (this.sections != null)
		{
			this.sections.Clear();
			this.sections = null;
		}
        this.pdfDocument = null;
        this.currentPage = null;
        this.parameters = null;
	}

	/// <summary>
	/// OperationType is Layout only while the layouter runs and is reset to None before the pages
	/// are turned into PDF.
	/// </summary>
	public PdfNewDocument Convert(Document doc)
	{
        using (DocumentLayouter Converter = new DocumentLayouter())
        {
            doc.OperationType = DocumentOperationType.Layout;
            Converter.SetPdfParameters(Parameters);
            Converter.Layout((IDocument)doc);
            doc.OperationType = DocumentOperationType.None;
            return ConvertPages(Converter);
        }
	}

	/// <summary>
	/// The caller's options object becomes the stored parameters, and one entry is appended to its
	/// EmbeddedFontNameList on every call, so reusing the same object makes the list grow.
	/// </summary>
	public PdfNewDocument Convert(Document doc, ToPdfParameterList options)
	{
		this.parameters = options;
        this.parameters.EmbeddedFontNameList.Add("");
        return Convert(doc);
	}

	/// <summary>
	/// The caller's list is assigned directly, so the entry added by the next overload lands in
	/// that same list.
	/// </summary>
	public PdfNewDocument Convert(Document doc, List<String> embededFontNameList)
	{
		ToPdfParameterList options = new ToPdfParameterList();
		options.EmbeddedFontNameList = embededFontNameList;
		return Convert(doc, options);
	}

	public PdfNewDocument Convert(String path)
	{
		Document doc = new Document(path, WelriTec.FileFormat.Auto);
		return Convert(doc);
	}

	public PdfNewDocument Convert(Stream stream)
	{
		Document doc = new Document(stream, WelriTec.FileFormat.Auto);
		return Convert(doc);
	}

	/// <summary>
	/// Returns null for a null list. Otherwise it draws at most the first three images, one per
	/// page, and sizes each page at 0.75 of the image's pixel size; for example, an 800x600 image
	/// gives an 600x450 page. Each drawn image is disposed.
	/// </summary>
	internal PdfNewDocument Convert(List<Image> imageList)
	{
		int pagesCount;
		int nums;
		if (imageList == null)
		{
			return null;
		}
		else
		{

			pagesCount = imageList.Count;
			if (pagesCount > 3)
			{
				pagesCount = 3;
			}
			nums = pagesCount;
			this.pdfDocument = CreatePdfDocument();
			for (int i = 0; i < pagesCount; i++)
			{
				Image image = imageList[i];
				try
				{
					PdfSection section = AddSection(new SizeF(image.Width * 0.75f, image.Height * 0.75f));
					PdfNewPage page = section.Pages.Add();
                    this.currentPage = page;
					try
					{
						PdfMetafile metafile = (PdfMetafile)PdfImage.FromImage(image);
						try
						{
                            metafile.Quality = imageQuality;
                            metafile.Draw(page, new RectangleF(PointF.Empty, page.Size), true, Parameters.EmbeddedFontNameList, Parameters.IsEmbeddedAllFonts);
							metafile.Dispose();
						}
						finally
						{
							if (metafile != null)
							{
								((IDisposable)metafile).Dispose();
							}
						}
					}
					finally
					{
                        image.Dispose();
					}
				}
				finally
				{
                    image.Dispose();
				}
				if (i % nums == 0)
				{
					GC.Collect();
				}
			}
			// Compares against the original count, so a notice page follows only when images were
			// left out; it reuses the setup at index pagesCount - 1.
			if (imageList.Count > 3)
			{
				AddMessagePage(pagesCount - 1);
			}
			return this.pdfDocument;
		}
	}

	/// <summary>
	/// With a conformance level set, the returned document is one built for that level. Otherwise a
	/// cross-reference table and PDF version 1.5 are used. Default margins are zero in both cases.
	/// </summary>
	private PdfNewDocument CreatePdfDocument()
	{
		PdfNewDocument doc = new PdfNewDocument();
		doc.Initialize();
		if (Parameters.PdfConformanceLevel != LanvoDex.PdfConformanceLevel.None)
		{
			doc = new PdfNewDocument(Parameters.PdfConformanceLevel);
			doc.Configure(false);
		}
		else
		{
			doc.FileStructure.CrossReferenceType = PdfCrossReferenceType.CrossReferenceTable;
			doc.FileStructure.Version = PdfVersion.Version1_5;
		}
		doc.PageSettings.Margins.All = 0;
		return doc;
	}

	/// <summary>
	/// Margins are zero and the page size is copied from the setup after the orientation has been
	/// chosen.
	/// </summary>
	private PdfSection AddSection(PageSetup setting)
	{
		PdfSection sect = this.pdfDocument.Sections.Add();
		sect.PageSettings.Margins.All = 0f;
		PdfPageSettings settings = sect.PageSettings;
		if (setting.Orientation == PageOrientation.Portrait && setting.PageSize.Width <= setting.PageSize.Height)
		{
            settings.Orientation = PdfPageOrientation.Portrait;
		}
		else
		{
			if (setting.Orientation.ToString() == "Landscape")
			{
                settings.Orientation = PdfPageOrientation.Portrait;
			}
			else
			{
                settings.Orientation = PdfPageOrientation.Landscape;
			}
		}
		sect.PageSettings.Size = setting.PageSize;
		
		return sect;
	}

	/// <summary>
	/// Used for image pages, which have no PageSetup, only a size in points.
	/// </summary>
	private PdfSection AddSection(SizeF pageSize)
	{
		PdfSection sect = this.pdfDocument.Sections.Add();
		sect.PageSettings.Margins.All = 0f;
		sect.PageSettings.Size = pageSize;
		return sect;
	}

	/// <summary>
	/// Appends one PageSetup per layout block without clearing the list first, so indexes line up
	/// with block order only on a fresh instance.
	/// </summary>
	private void CollectSections(DocumentLayouter converter)
	{
		for (int i = 0; i < converter.GetBlocks().Count; i++)
		{
			SectionPager sect = converter.GetBlocks()[i];
			this.Sections.Add(sect.GetPageSetup());
		}
	}

	/// <summary>
	/// Creator and Producer are both filled from the Company property.
	/// </summary>
	private void SetDocumentInformation(BuiltinDocumentProperties properties)
	{
		this.pdfDocument.DocumentInformation.Author = properties.Author;
		this.pdfDocument.DocumentInformation.CreationDate = properties.CreateDate;
		this.pdfDocument.DocumentInformation.Creator = properties.Company;
		this.pdfDocument.DocumentInformation.Keywords = properties.Keywords;
		this.pdfDocument.DocumentInformation.Producer = properties.Company;
		this.pdfDocument.DocumentInformation.Subject = properties.Subject;
		this.pdfDocument.DocumentInformation.Title = properties.Title;
	}

	/// <summary>
	/// Example: with 5 blocks, pages 0 to 2 are drawn, and then a notice page using Sections[2] is
	/// added. After that come metadata, then bookmarks or style maps, and finally the layouter
	/// cleanup.
	/// </summary>
	private PdfNewDocument ConvertPages(DocumentLayouter converter)
	{
        this.CollectSections(converter);
        int pageCount = converter.GetBlocks().Count;
		if (pageCount > 3)
		{
			pageCount = 3;
		}
        int nums = pageCount;

        //Create a Pdf document
        this.pdfDocument = CreatePdfDocument();
        for (int j = 0; j < pageCount; j++)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Renders page j as a metafile. The image actually drawn is taken from the text
                // layout's EmfPages entry for j, not read back from the stream.
                converter.RenderPageRange(j, 1, WelriTec.Documents.ImageType.Metafile, ms, false, false, true);
                PdfSection section = AddSection(this.Sections[j]);
                PdfNewPage page = section.Pages.Add();
                this.currentPage = page;
                
                using (PdfMetafile mf = (PdfMetafile)PdfImage.FromImage(converter.GetTextLayout().EmfPages[j].MetafileImage))
                {
                    mf.Quality = imageQuality;
                    mf.Draw(page, new RectangleF(PointF.Empty, page.Size), true, Parameters.EmbeddedFontNameList, Parameters.IsEmbeddedAllFonts, FontVariantsMap);
                }

                // Each page's metafile is disposed and cleared right after drawing, so only one
                // page image is held at a time.
                ProcessPreMetafile(converter.GetTextLayout().EmfPages[j].PreMetafileImage);
                converter.GetTextLayout().EmfPages[j].MetafileImage.Dispose();
                converter.GetTextLayout().EmfPages[j].MetafileImage = null;
            }

            if (j % nums == 0)
            {
                GC.Collect();
            }
        }

		//Create bookmarks if need
		if (Parameters.CreateWordBookmarks)
		{
            PdfBookmark root = this.pdfDocument.Bookmarks.Add("Bookmarks");
			root.Color = (PdfRGBColor)Color.SaddleBrown;
			root.DisplayStyle = PdfTextStyle.Bold;
            this.AddBookmarks(converter.GetPages(), root);
		}
		else
		{
			// ProcessStyleMaps is called once per drawn page, with currentPage pointing at that
			// page.
			for (int i = 0; i < pageCount; i++)
			{
				this.currentPage = this.pdfDocument.Pages[i];
				this.ProcessStyleMaps(converter.GetStyleMaps());
			}
		}

		//Embed word internal property
		this.SetDocumentInformation(converter.GetDocument().BuiltinDocumentProperties);
		if (converter.GetBlocks().Count > 3)
		{
			this.AddMessagePage(pageCount - 1);
		}
		// These two cleanup calls run on the layouter only after the PDF is complete.
		converter.DetachFloatingTextBoxes();
		converter.RemoveIfFieldParagraphs();
        return this.pdfDocument;
	}

    /// <summary>
    /// Keys the result by the first font family's lowercase name plus any suffix starting at " - "
    /// in the source key. For example, a key "X - Bold" whose collection's first family is "Arial"
    /// gives "arial - Bold". Entries with no families are skipped, and on duplicate keys the first
    /// entry wins.
    /// </summary>
    private Dictionary<String, FontVariants> BuildFontVariants(Dictionary<String, EmbeddedFontSource> hashtable)
    {
        Dictionary<String, FontVariants> returnHashtable = new Dictionary<String, FontVariants>();
        String processString = String.Empty;
        String keyString = String.Empty;

        foreach (KeyValuePair<String, EmbeddedFontSource> element in hashtable)
        {
            processString = element.Key;
            keyString = String.Empty;
            if (processString.Contains(" - "))
            {
                keyString = processString.Substring(processString.IndexOf(" - "));
            }
            EmbeddedFontSource currentStruct = element.Value;
            if (currentStruct.FontCollection.Families.Length > 0)
            {
                String newKeyString = currentStruct.FontCollection.Families[0].Name.ToLowerInvariant() + keyString;
                if (!returnHashtable.ContainsKey(newKeyString))
                {
                    FontVariants currentFontResult = new FontVariants();
                    currentFontResult.Add(currentStruct.FontCollection);
                    currentFontResult.Add(currentStruct.FontStream);
                    currentFontResult.Add(currentStruct.FileName);

                    returnHashtable.Add(newKeyString, currentFontResult);
                }
            }
        }

        return returnHashtable;
    }

	/// <summary>
	/// Appends a page with the same setup as the page at index and writes three red lines at y =
	/// 10, 30 and 42 points, the first in 16-point bold and the others in 10-point.
	/// </summary>
	private void AddMessagePage(int index)
	{
        PdfSection section = AddSection(this.Sections[index]);
        PdfNewPage page = section.Pages.Add();
        this.currentPage = page;

        PdfCanvas canvas = page.Canvas;
        canvas.DrawString("Missing EMF file."
            , new PdfFont(PdfFontFamily.TimesRoman, 16f, PdfFontStyle.Bold)
            , PdfBrushes.Red
            , new PointF(10, 10));
        canvas.DrawString("Disable EMF Spool"
            , new PdfFont(PdfFontFamily.TimesRoman, 10f)
            , PdfBrushes.Red
            , new PointF(10, 30));
        canvas.DrawString("(for detail information, see the log)"
            , new PdfFont(PdfFontFamily.TimesRoman, 10f)
            , PdfBrushes.Red
            , new PointF(10, 42));
	}
}
