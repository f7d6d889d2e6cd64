/*
 * Turns a loaded document, or a list of images, into a PDF with one section and one page per input
 * page, drawing each page as a metafile stretched over the whole page. Every Convert overload ends
 * in Convert(Document), which prepares an ap object from the document and the lazily created
 * parameter list and passes it to ConvertLayout. ConvertLayout collects page setups, creates
 * pdfDoc, then draws each page in turn and releases its image, forcing a garbage collection at
 * intervals. It then adds either a bookmark tree or per-page content, and copies the document
 * properties. pdfDoc, currentPage and the page setup list are instance state that these steps
 * share and that each conversion overwrites.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using WelriTec;
using LanvoDex;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;

[System.ComponentModel.ToolboxItem(false)]
internal partial class DocumentZalviTraer : System.ComponentModel.Component
{
    /// <summary>
    /// Copied onto each PdfMetafile's Quality before it is drawn; 80 unless MetafileQuality sets
    /// another value first.
    /// </summary>
    private int metafileQuality = 80;
    /// <summary>
    /// Filled by CollectPageSetups and read by index, so PageSetups[j] is the setup used for output
    /// page j; entries are removed only in Dispose.
    /// </summary>
    private List<PageSetup> secSizeList;
    /// <summary>
    /// Created by CreatePdfDocument at the start of each conversion; AddSection and
    /// SetDocumentInformation write into it, so it must exist before they run.
    /// </summary>
    private PdfNewDocument pdfDoc;
    /// <summary>
    /// Set to the page being produced before it is drawn, and to each finished page in turn before
    /// the per-page calls in ConvertLayout.
    /// </summary>
    private PdfPageBase currentPage;
    private ToPdfParameterList paramList;
    private const WelriTec.Documents.ImageType metafileImageType = WelriTec.Documents.ImageType.Metafile;
    /// <summary>
    /// Cache for PdfFonts, keyed by lowercased family name plus style suffix; null until first
    /// read.
    /// </summary>
    private Dictionary<string, sprᨴ> Fonts;

    private List<PageSetup> PageSetups
    {
        get
        {
            return secSizeList;
        }
    }

    /// <summary>
    /// Creates the parameter list on first use and adds one entry to its embedded font names; later
    /// reads return the same object.
    /// </summary>
    private ToPdfParameterList ToPdfParameters
    {
        get
        {
            if (this.paramList == null)
            {
                this.paramList = new ToPdfParameterList();
                this.paramList.EmbeddedFontNameList.Add(BookmarkStart.b("", 18));
            }
            return this.paramList;
        }
    }

    /// <summary>
    /// Built once from the private fonts of the current parameters; replacing the parameters
    /// afterwards does not rebuild it.
    /// </summary>
    private Dictionary<string, sprᨴ> PdfFonts
    {
        get
        {
            if (this.Fonts == null)
            {
                Dictionary<string, sprᶚ> dic1 = this.ToPdfParameters.PrivateFontList;
                this.Fonts = CreatePdfFonts(dic1);
            }
            return this.Fonts;
        }
    }

    /// <summary>
    /// Sets the quality of the rendered metafiles.
    /// </summary>
    internal int MetafileQuality
    {
        set
        {
            this.metafileQuality = value;
        }
    }

    public DocumentZalviTraer()
    {
        secSizeList = new List<PageSetup>();
    }

    /// <summary>
    /// Drops references to the page setups, the output document, the current page and the
    /// parameters after the base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (secSizeList != null)
        {
            secSizeList.Clear();
            secSizeList = null;
        }
        pdfDoc = null;
        currentPage = null;
        paramList = null;
    }

    /// <summary>
    /// OperationType is Layout only while param is being prepared and is set back to None before
    /// pages are drawn; param is disposed in the finally block even if conversion throws.
    /// </summary>
    public PdfNewDocument Convert(Document doc)
    {
        ap param = new ap();
        try
        {
            doc.OperationType = DocumentOperationType.Layout;
            param.ᜀ(ToPdfParameters);
            param.ᜁ(doc);
            doc.OperationType = DocumentOperationType.None;
            return ConvertLayout(param);
        }
        finally
        {
            if (param != null)
                ((IDisposable)param).Dispose();
        }
    }

    /// <summary>
    /// Adopts the caller's list and appends one more embedded font name to it, so the caller's
    /// object gains an entry on every call.
    /// </summary>
    public PdfNewDocument Convert(Document doc, ToPdfParameterList parameters)
    {
        this.paramList = parameters;
        this.paramList.EmbeddedFontNameList.Add(BookmarkStart.b("", 1));
        return Convert(doc);
    }

    /// <summary>
    /// The given list is assigned, not copied, and the next overload appends to it.
    /// </summary>
    public PdfNewDocument Convert(Document doc, List<string> fontNameList)
    {
        ToPdfParameterList paramList = new ToPdfParameterList();
        paramList.EmbeddedFontNameList = fontNameList;
        return Convert(doc, paramList);
    }

    public PdfNewDocument Convert(string filePath)
    {
        Document doc = new Document(filePath, WelriTec.FileFormat.Auto);
        return Convert(doc);
    }

    public PdfNewDocument Convert(Stream stream)
    {
        Document doc = new Document(stream, WelriTec.FileFormat.Auto);
        return Convert(doc);
    }

    /// <summary>
    /// Returns null for a null list; an empty list yields an empty PDF. The cast below throws
    /// InvalidCastException if FromImage does not return a PdfMetafile.
    /// </summary>
    internal PdfNewDocument ConvertImages(List<Image> imageList)
    {
        if (imageList == null)
        {
            return null;
        }
        int count = imageList.Count;
        int size;
        // Sets the garbage collection interval: 100 images collect every 3rd (o = 0, 3, 6…), 45
        // images every 10th (0, 10, 20, 30, 40), and 30 or fewer only after the first, since size
        // equals count; count zero never reaches the modulo.
        if (count > 90)
        {
            size = 3;
        }
        else if (count > 60)
        {
            size = 5;
        }
        else if (count > 30)
        {
            size = 10;
        }
        else
        {
            size = count;
        }

        pdfDoc = CreatePdfDocument();
        for (int o = 0; o < count; o++)
        {
            Image i = imageList[o];
            using (i)
            {
                // 0.75 turns pixels into points at 96 pixels per inch: an 800 by 600 image gives a
                // 600 by 450 point page.
                var size1 = new SizeF(i.Width * 0.75f, i.Height * 0.75f);
                PdfSection section = AddSection(size1);
                PdfNewPage page = section.Pages.Add();
                currentPage = page;
                using (PdfMetafile met = (PdfMetafile)PdfImage.FromImage(i))
                {
                    met.Quality = metafileQuality;
                    met.ᜀ(page, new RectangleF(PointF.Empty, page.Size), true, ToPdfParameters.EmbeddedFontNameList, ToPdfParameters.IsEmbeddedAllFonts);
                    met.Dispose();
                }
                i.Dispose();
            }
            if (o % size == 0)
            {
                System.GC.Collect();
            }
        }
        return pdfDoc;
    }

    /// <summary>
    /// With no conformance level the file uses cross-reference streams and version 1.5; otherwise
    /// the first document is replaced by one built for that level. Zero margins let each metafile
    /// cover the full page.
    /// </summary>
    private PdfNewDocument CreatePdfDocument()
    {
        PdfNewDocument doc = new PdfNewDocument();
        doc.ᜈ();
        if (this.ToPdfParameters.PdfConformanceLevel != LanvoDex.PdfConformanceLevel.None)
        {
            doc = new PdfNewDocument(this.ToPdfParameters.PdfConformanceLevel);
            doc.ᜀ(false);
        }
        else
        {
            doc.FileStructure.CrossReferenceType = PdfCrossReferenceType.CrossReferenceStream;
            doc.FileStructure.Version = PdfVersion.Version1_5;
        }
        doc.PageSettings.Margins.All = 0f;
        return doc;
    }

    /// <summary>
    /// create new PdfSection by PageSetup object.
    /// </summary>
    /// <param name="pageSetup">PageSetup object</param>
    /// <returns>PdfSection object</returns>
    private PdfSection AddSection(PageSetup pageSetup)
    {
        PdfSection section = pdfDoc.Sections.Add();
        section.PageSettings.Margins.All = 0f;
        PdfPageSettings s = section.PageSettings;
        PdfPageOrientation orientation;
        // Portrait is kept only when width does not exceed height; a Portrait setup 842 wide and
        // 595 high falls through to the name comparison and, unless its orientation name equals
        // that string, becomes Landscape.
        if (pageSetup.Orientation == WelriTec.Documents.PageOrientation.Portrait && pageSetup.PageSize.Width <= pageSetup.PageSize.Height)
        {
            orientation = PdfPageOrientation.Portrait;
        }
        else if (pageSetup.Orientation.ToString() != BookmarkStart.b("", 8))
        {
            orientation = PdfPageOrientation.Landscape;
        }
        else
        {
            orientation = PdfPageOrientation.Portrait;
        }
        s.Orientation = orientation;
        section.PageSettings.Size = pageSetup.PageSize;
        return section;
    }

    /// <summary>
    /// create new PdfSection by page size.
    /// </summary>
    private PdfSection AddSection(SizeF size)
    {
        PdfSection section = pdfDoc.Sections.Add();
        section.PageSettings.Margins.All = 0f;
        section.PageSettings.Size = size;
        return section;
    }

    /// <summary>
    /// Appends one setup per entry of param.bmz(), in order, so indices match page indices in
    /// ConvertLayout.
    /// </summary>
    private void CollectPageSetups(ap param)
    {
        for (int i = 0; i < param.bmz().Count; i++)
        {
            ec s = param.bmz()[i];
            PageSetups.Add(s.dsj());
        }
    }

    private void SetDocumentInformation(BuiltinDocumentProperties dp)
    {
        pdfDoc.DocumentInformation.Author = dp.Author;
        pdfDoc.DocumentInformation.CreationDate = dp.CreateDate;
        // Creator and Producer both take the company property.
        pdfDoc.DocumentInformation.Creator = dp.Company;
        pdfDoc.DocumentInformation.Keywords = dp.Keywords;
        pdfDoc.DocumentInformation.Producer = dp.Company;
        pdfDoc.DocumentInformation.Subject = dp.Subject;
        pdfDoc.DocumentInformation.Title = dp.Title;
    }

    /// <summary>
    /// Page setups must be collected first, because each loop pass reads PageSetups[j] for its
    /// section size and orientation.
    /// </summary>
    private PdfNewDocument ConvertLayout(ap param)
    {
        CollectPageSetups(param);
        int count = param.bmz().Count;
        int size;
        if (count > 90)
        {
            size = 3;
        }
        else if (count > 60)
        {
            size = 5;
        }
        else if (count > 30)
        {
            size = 10;
        }
        else
        {
            size = count;
        }

        pdfDoc = CreatePdfDocument();
        for (int j = 0; j < count; j++)
        {
            MemoryStream metafileStream = new MemoryStream();
            try
            {
                // Runs for page j with a fresh stream before the image for index j is read from
                // param.bng(); the stream is disposed in the finally block whatever happens.
                param.ᜀ(j, 1, WelriTec.Documents.ImageType.Metafile, metafileStream, false, false, true);
                PdfSection section = AddSection(PageSetups[j]);
                PdfNewPage page = section.Pages.Add();

                //draw
                this.currentPage = page;
                using (PdfMetafile met = (PdfMetafile)PdfImage.FromImage(param.bng().ᜁ()[j].ᜀ()))
                {
                    met.Quality = metafileQuality;
                    met.ᜀ(page, new RectangleF(PointF.Empty, page.Size), true, ToPdfParameters.EmbeddedFontNameList, ToPdfParameters.IsEmbeddedAllFonts, PdfFonts);
                }
                this.ᜀ(param.bng().ᜁ()[j].ᜃ());

                // Disposes the page image and clears the slot, so the entry no longer holds the
                // disposed image and memory is freed page by page.
                param.bng().ᜁ()[j].ᜀ().Dispose();
                param.bng().ᜁ()[j].ᜀ((Image)null);
            }
            finally
            {
                if (metafileStream != null)
                    metafileStream.Dispose();
            }
            if (j % size == 0)
            {
                System.GC.Collect();
            }
        }

        if (ToPdfParameters.CreateWordBookmarks)
        {
            // The root bookmark is drawn bold in saddle brown, and the tree built from param.bnb()
            // is placed under it.
            PdfBookmark bookmark = pdfDoc.Bookmarks.Add(BookmarkStart.b("", 3));
            bookmark.Color = (PdfRGBColor)Color.SaddleBrown;
            bookmark.DisplayStyle = PdfTextStyle.Bold;
            this.ᜀ(param.bnb(), bookmark);
        }
        else
        {
            // Calls this.ᜀ with the same param.bna() value once per page, with currentPage set to
            // that page first.
            for (int pageIndex = 0; pageIndex < count; pageIndex++)
            {
                currentPage = pdfDoc.Pages[pageIndex];
                this.ᜀ(param.bna());
            }
        }

        // Properties are copied after all pages exist; param.ᜣ and param.ᜧ run last, after the
        // output no longer needs param.
        SetDocumentInformation(param.bnh().BuiltinDocumentProperties);
        param.ᜣ();
        param.ᜧ();
        return pdfDoc;
    }

    private Dictionary<string, sprᨴ> CreatePdfFonts(Dictionary<string, sprᶚ> dic)
    {
        string key, baseFontkey = null;
        sprᶚ font;
        sprᨴ fInfo;
        var pdfFonts = new Dictionary<string, sprᨴ>();
        foreach (KeyValuePair<string, sprᶚ> kv in dic)
        {
            key = kv.Key;
            // The suffix keeps the key from its first space on, leading space included: key "Serif
            // Bold" gives " Bold", and a first family named "Serif" gives the name "serif Bold".
            if (key.Contains(" "))
            {
                baseFontkey = key.Substring(key.IndexOf(" "));
            }
            else
            {
                baseFontkey = string.Empty;
            }
            font = kv.Value;
            // Fonts with no family are skipped; when two keys map to the same name, the first one
            // kept wins.
            if (font.ᜀ().Families.Length > 0)
            {
                string fontName = font.ᜀ().Families[0].Name.ToLowerInvariant() + baseFontkey;
                if (pdfFonts.ContainsKey(fontName))
                {
                    //if font exists, continue
                    continue;
                }
                fInfo = new sprᨴ();
                fInfo.ᜀ(font.ᜀ());
                fInfo.ᜀ(font.ᜁ());
                fInfo.ᜀ(font.ᜂ());
                pdfFonts.Add(fontName, fInfo);
            }
        }
        return pdfFonts;
    }

    /// <summary>
    /// Adds a section sized by the given page setup and writes three red Times Roman lines at x 10:
    /// 16 point bold at y 10, then 10 point at y 30 and y 42.
    /// </summary>
    private void AddNoticePage(int pageIndex)
    {
        PdfSection section = AddSection(PageSetups[pageIndex]);
        PdfNewPage s2 = section.Pages.Add();
        this.currentPage = s2;
        PdfCanvas canvas = s2.Canvas;
        canvas.DrawString(BookmarkStart.b("", 10), new PdfFont(PdfFontFamily.TimesRoman, 16f, PdfFontStyle.Bold), PdfBrushes.Red, new PointF(10f, 10f));
        canvas.DrawString(BookmarkStart.b("", 10), new PdfFont(PdfFontFamily.TimesRoman, 10f), PdfBrushes.Red, new PointF(10f, 30f));
        canvas.DrawString(BookmarkStart.b("", 10), new PdfFont(PdfFontFamily.TimesRoman, 10f), PdfBrushes.Red, new PointF(10f, 42f));
    }
}
