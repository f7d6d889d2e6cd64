/*
 * Builds a new PDF document from a word-processing document (given directly, as a path or as a
 * stream) or from a list of images, with one PDF section and page for each source page or image.
 * Document input is laid out through a LayoutContext2 under the current parameters, each page's
 * setup is recorded, and each page's metafile is then drawn to fill a page sized from that setup.
 * Bookmarks and built-in document properties are added afterwards. Parameters, the private font
 * table, image quality, pdfDocument and currentPage are instance state shared by every conversion,
 * and CreateSection needs pdfDocument already set by CreatePdfDocument. Memory is kept down by
 * disposing each page image once drawn and by forcing garbage collection more often as the page
 * count grows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WelriTec;
using WelriTec.Documents;

[ToolboxItem(false)]
internal partial class DocToZalviTraer : Component
{
    /// <summary>
    /// Format requested for every page render in ConvertLayout and ConvertLayoutUnchecked.
    /// </summary>
    private const ImageType PageImageType = ImageType.Metafile;
    /// <summary>
    /// Filled by CollectPageSetups in page order, so PageSetups[i] gives the size and orientation
    /// of page i.
    /// </summary>
    private List<PageSetup> pageSetups;
    private LanvoDex.PdfNewDocument pdfDocument;
    /// <summary>
    /// Set to each page as it is added, and in the bookmark pass to each existing page in turn
    /// before ᜀ is called.
    /// </summary>
    private LanvoDex.PdfPageBase currentPage;
    private ToPdfParameterList parameters;
    /// <summary>
    /// Built once on first use and then cached; assigning new parameters later does not rebuild it.
    /// </summary>
    private Dictionary<string, FontEntry> privateFonts;
    /// <summary>
    /// Default metafile quality of 80, copied onto every metafile drawn by the conversions.
    /// </summary>
    private int imageQuality = 0x50;

    private List<PageSetup> PageSetups
    {
        get
        {
            return this.pageSetups;
        }
    }

    /// <summary>
    /// Creates a default parameter list on first use when none was supplied, and replaces a null
    /// bookmark title with string.Empty so the bookmark code always receives a non-null title.
    /// </summary>
    private ToPdfParameterList Parameters
    {
        get
        {
            if (this.parameters == null)
            {
                this.parameters = new ToPdfParameterList();
                this.parameters.EmbeddedFontNameList.Add("");
            }
            if (this.parameters.WordBookmarksTitle == null)
            {
                this.parameters.WordBookmarksTitle = string.Empty;
            }
            return this.parameters;
        }
    }

    private Dictionary<string, FontEntry> PrivateFonts
    {
        get
        {
            if (this.privateFonts == null)
            {
                this.privateFonts = CreateFontEntries(Parameters.PrivateFontList);
            }
            return this.privateFonts;
        }
    }

    /// <summary>
    /// Sets the quality of the metafiles drawn into the PDF pages.
    /// </summary>
    internal void SetImageQuality(int value)
    {
        // Stored without range checking; takes effect on the next conversion, since each metafile
        // reads the field when it is drawn.
        this.imageQuality = value;
    }

    public DocToZalviTraer()
    {
        this.pageSetups = new List<PageSetup>();
    }

    /// <summary>
    /// Base disposal runs first; the page setups are then cleared and every reference dropped, so
    /// the instance holds no document after disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (this.pageSetups != null)
        {
            this.pageSetups.Clear();
            this.pageSetups = null;
        }

        this.pdfDocument = null;
        this.currentPage = null;
        parameters = null;
    }

    public LanvoDex.PdfNewDocument ConvertToPdf(Document A_0)
    {
        LanvoDex.PdfNewDocument functionReturnValue;
        using (LayoutContext2 a = new LayoutContext2())
        {
            // The operation type is Layout only while the context reads the parameters and the
            // document, and is reset to None before the pages are converted.
            A_0.OperationType = DocumentOperationType.Layout;
            a.ᜀ(Parameters);
            a.ᜁ(A_0);
            A_0.OperationType = DocumentOperationType.None;
            // Conversion runs inside the using block because it reads pages and images from the
            // context, which is disposed as soon as the block ends.
            functionReturnValue = ConvertLayout(a);
        }
        return functionReturnValue;
    }

    public LanvoDex.PdfNewDocument ConvertToPdf(Document A_0, ToPdfParameterList A_1)
    {
        // The caller's parameter object is stored and its EmbeddedFontNameList is appended to, so
        // the caller sees that change after the call.
        parameters = A_1;
        parameters.EmbeddedFontNameList.Add("");
        return ConvertToPdf(A_0);
    }

    /// <summary>
    /// Wraps the font name list in fresh parameters; the overload above appends to this same list,
    /// so the caller's list grows by one entry.
    /// </summary>
    public LanvoDex.PdfNewDocument ConvertToPdf(Document A_0, List<string> A_1)
    {
        ToPdfParameterList a = new ToPdfParameterList();
        a.EmbeddedFontNameList = A_1;
        return ConvertToPdf(A_0, a);
    }

    /// <summary>
    /// The format is detected from the file; the current parameters are used, or defaults if none
    /// were set.
    /// </summary>
    public LanvoDex.PdfNewDocument ConvertToPdf(string A_0)
    {
        Document a = new Document(A_0, FileFormat.Auto);
        return ConvertToPdf(a);
    }

    public LanvoDex.PdfNewDocument ConvertToPdf(System.IO.Stream A_0)
    {
        Document a = new Document(A_0, FileFormat.Auto);
        return ConvertToPdf(a);
    }

    /// <summary>
    /// Returns null for a null list; otherwise gives each image its own section and single page,
    /// sized from the image, and disposes each image after drawing it.
    /// </summary>
    internal LanvoDex.PdfNewDocument ConvertImages(List<System.Drawing.Image> A_0)
    {
        if (A_0 == null)
        {
            return null;
        }
        // Garbage collection runs at every index divisible by the interval: 100 images give
        // interval 3 and collections at 0, 3, …, 99; 45 give interval 10 and collections at 0, 10,
        // 20, 30, 40; 20 give interval 20 and a collection only at 0. With 0 images the loop does
        // not run.
        int v = A_0.Count;
        int collectInterval;
        if (v > 90)
        {
            collectInterval = 3;
        }
        else if (v > 60)
        {
            collectInterval = 5;
        }
        else if (v > 30)
        {
            collectInterval = 10;
        }
        else
        {
            collectInterval = v;
        }
        int i = 0;
        pdfDocument = CreatePdfDocument();
        i = 0;
        while (i <= v - 1)
        {
            System.Drawing.Image img = A_0[i];
            try
            {
                // Pixel sizes are scaled by 0.75, so an 800×600 image gets a 600×450 page.
                LanvoDex.PdfSection x = this.CreateSection(new System.Drawing.SizeF(img.Width * 0.75f, img.Height * 0.75f));
                LanvoDex.PdfNewPage n = (LanvoDex.PdfNewPage)x.Pages.Add();
                currentPage = n;
                // The cast needs FromImage to return a PdfMetafile, otherwise it throws
                // InvalidCastException; unlike page conversion, no private font table is passed
                // here.
                using (LanvoDex.Graphics.PdfMetafile metaf = (LanvoDex.Graphics.PdfMetafile)LanvoDex.Graphics.PdfImage.FromImage(img))
                {
                    metaf.Quality = this.imageQuality;
                    metaf.ᜀ((LanvoDex.PdfPageBase)n, new System.Drawing.RectangleF(System.Drawing.PointF.Empty, n.Size), true, Parameters.EmbeddedFontNameList, Parameters.IsEmbeddedAllFonts);
                }
                img.Dispose();
            }
            finally
            {
                if (img != null) img.Dispose();
            }
            if (i % collectInterval == 0)
            {
                GC.Collect();
            }

            i += 1;
        }
        return pdfDocument;
    }

    /// <summary>
    /// Without a conformance level the document uses a cross-reference stream and PDF version 1.5.
    /// With one, a second document created for that level replaces the first, and the first is not
    /// returned.
    /// </summary>
    private LanvoDex.PdfNewDocument CreatePdfDocument()
    {
        LanvoDex.PdfNewDocument functionReturnValue;
        functionReturnValue = new LanvoDex.PdfNewDocument();
        functionReturnValue.ᜊ();
        if (Parameters.PdfConformanceLevel == LanvoDex.PdfConformanceLevel.None)
        {
            functionReturnValue.FileStructure.CrossReferenceType = LanvoDex.PdfCrossReferenceType.CrossReferenceStream;
            functionReturnValue.FileStructure.Version = LanvoDex.PdfVersion.Version1_5;
        }
        else
        {
            functionReturnValue = new LanvoDex.PdfNewDocument(Parameters.PdfConformanceLevel);
            functionReturnValue.ᜀ(false);
        }
        // Document margins are zeroed here and section margins in CreateSection, so the drawn page
        // fills the whole sheet.
        functionReturnValue.PageSettings.Margins.All = 0;
        return functionReturnValue;
    }

    /// <summary>
    /// Adds a new section to pdfDocument whose page size and orientation come from a page setup of
    /// the source document.
    /// </summary>
    private LanvoDex.PdfSection CreateSection(PageSetup A_0)
    {
        LanvoDex.PdfSection functionReturnValue;
        functionReturnValue = ((LanvoDex.PdfDocumentBase)pdfDocument).Sections.Add();
        functionReturnValue.PageSettings.Margins.All = 0;
        // A Portrait setup whose width does not exceed its height becomes portrait; a Portrait
        // setup of 842×595 becomes landscape, as does any other orientation.
        if ((A_0.Orientation == PageOrientation.Portrait && A_0.PageSize.Width <= A_0.PageSize.Height) || ((object)A_0.Orientation).ToString() == "")
        {
            functionReturnValue.PageSettings.Orientation = LanvoDex.PdfPageOrientation.Portrait;
        }
        else
        {
            functionReturnValue.PageSettings.Orientation = LanvoDex.PdfPageOrientation.Landscape;
        }
        functionReturnValue.PageSettings.Size = A_0.PageSize;
        return functionReturnValue;
    }

    /// <summary>
    /// Section for an image page: zero margins and the given size, with no orientation set.
    /// </summary>
    private LanvoDex.PdfSection CreateSection(System.Drawing.SizeF A_0)
    {
        var functionReturnValue = ((LanvoDex.PdfDocumentBase)pdfDocument).Sections.Add();
        functionReturnValue.PageSettings.Margins.All = 0;
        functionReturnValue.PageSettings.Size = A_0;
        return functionReturnValue;
    }

    /// <summary>
    /// Appends the setup of each ExportPage from dyq in list order. Pages are never cleared here,
    /// so the list only grows.
    /// </summary>
    private void CollectPageSetups(LayoutContext2 A_0)
    {

        int i = 0;
        while (i <= A_0.dyq().Count - 1)
        {
            ExportPage bi = A_0.dyq()[i];
            PageSetups.Add(bi.gyo());
            i += 1;
        }

    }

    /// <summary>
    /// Copies the built-in properties into the PDF information; the Company value is used for both
    /// Creator and Producer.
    /// </summary>
    private void ApplyDocumentProperties(BuiltinDocumentProperties A_0)
    {
        ((LanvoDex.PdfDocumentBase)pdfDocument).DocumentInformation.Author = A_0.Author;
        ((LanvoDex.PdfDocumentBase)pdfDocument).DocumentInformation.CreationDate = A_0.CreateDate;
        ((LanvoDex.PdfDocumentBase)pdfDocument).DocumentInformation.Creator = A_0.Company;
        ((LanvoDex.PdfDocumentBase)pdfDocument).DocumentInformation.Keywords = A_0.Keywords;
        ((LanvoDex.PdfDocumentBase)pdfDocument).DocumentInformation.Producer = A_0.Company;
        ((LanvoDex.PdfDocumentBase)pdfDocument).DocumentInformation.Subject = A_0.Subject;
        ((LanvoDex.PdfDocumentBase)pdfDocument).DocumentInformation.Title = A_0.Title;
    }

    /// <summary>
    /// Maps bookmark styles one to one, including the combined Italic|Bold value to Bold|Italic;
    /// any other value, such as none, stays Regular.
    /// </summary>
    private LanvoDex.Bookmarks.PdfTextStyle ToPdfTextStyle(BookmarkTextStyle A_0)
    {
        var functionReturnValue = LanvoDex.Bookmarks.PdfTextStyle.Regular;
        switch (A_0)
        {
            case BookmarkTextStyle.Italic:
                functionReturnValue = LanvoDex.Bookmarks.PdfTextStyle.Italic;
                break;
            case BookmarkTextStyle.Bold:
                functionReturnValue = LanvoDex.Bookmarks.PdfTextStyle.Bold;
                break;
            case BookmarkTextStyle.Italic | BookmarkTextStyle.Bold:
                functionReturnValue = LanvoDex.Bookmarks.PdfTextStyle.Bold | LanvoDex.Bookmarks.PdfTextStyle.Italic;
                break;
        }
        return functionReturnValue;
    }

    /// <summary>
    /// Records the page setups first, because the loop indexes PageSetups with the same page number
    /// it uses for the context's pages and images.
    /// </summary>
    private LanvoDex.PdfNewDocument ConvertLayout(LayoutContext2 A_0)
    {
        CollectPageSetups(A_0);
        int v28 = A_0.dyq().Count;
        int collectInterval;
        if (v28 > 90)
        {
            collectInterval = 3;
        }
        else if (v28 > 60)
        {
            collectInterval = 5;
        }
        else if (v28 > 30)
        {
            collectInterval = 10;
        }
        else
        {
            collectInterval = v28;
        }
        int i = 0;
        pdfDocument = CreatePdfDocument();
        i = 0;
        while (i <= v28 - 1)
        {
            System.IO.MemoryStream mems = null;
            try
            {
                mems = new System.IO.MemoryStream();
                A_0.ᜀ(i, 1, PageImageType, mems, false, false, true);
                LanvoDex.PdfSection n;
                // Each page gets its own section, so pages of different sizes or orientations can
                // sit side by side in one PDF.
                n = this.CreateSection(PageSetups[i]);
                LanvoDex.PdfNewPage t;
                t = (LanvoDex.PdfNewPage)n.Pages.Add();
                currentPage = t;
                // The metafile is drawn to fill the new page, with the embedded font settings and
                // the cached private fonts.
                using (LanvoDex.Graphics.PdfMetafile metaf = (LanvoDex.Graphics.PdfMetafile)LanvoDex.Graphics.PdfImage.FromImage(A_0.ᜢ().ᜁ()[i].ᜀ()))
                {
                    metaf.Quality = imageQuality;
                    metaf.ᜀ((LanvoDex.PdfPageBase)t, new System.Drawing.RectangleF(System.Drawing.PointF.Empty, t.Size), true, Parameters.EmbeddedFontNameList, Parameters.IsEmbeddedAllFonts, this.PrivateFonts);
                }
                this.ᜀ(A_0.ᜢ().ᜁ()[i].ᜃ());
                // The entry's image is disposed and replaced with null right after drawing, so at
                // most one page image stays alive across iterations.
                A_0.ᜢ().ᜁ()[i].ᜀ().Dispose();
                A_0.ᜢ().ᜁ()[i].ᜀ((System.Drawing.Image)null);
            }
            finally
            {
                if (mems != null) mems.Dispose();
            }
            if (i % collectInterval == 0)
            {
                GC.Collect();
            }

            i += 1;
        }
        // The dictionary is shared by every ᜀ call below, so entries added for one page remain
        // visible while later pages are processed.
        Dictionary<string, LanvoDex.Bookmarks.PdfBookmark> dt = null;
        // With CreateWordBookmarks, one top-level bookmark carrying the configured title, colour
        // and style is added, but only when dys has entries. Otherwise, when dyr has entries,
        // every PDF page is made current in turn.
        if (Parameters.CreateWordBookmarks)
        {
            if (A_0.dys().Count > 0)
            {
                LanvoDex.Bookmarks.PdfBookmark a;
                a = ((LanvoDex.PdfDocumentBase)pdfDocument).Bookmarks.Add(Parameters.WordBookmarksTitle);
                a.Color = Parameters.WordBookmarksColor;
                a.DisplayStyle = ToPdfTextStyle(Parameters.WordBookmarksTextStyle);
                ᜀ(A_0.dys(), a);
            }
        }
        else if (A_0.dyr().Count > 0)
        {
            dt = new Dictionary<string, LanvoDex.Bookmarks.PdfBookmark>();
            for (int x = 0; x <= v28 - 1; x += 1)
            {
                this.currentPage = ((LanvoDex.PdfDocumentBase)pdfDocument).Pages[x];
                this.ᜀ(A_0.dyr(), dt);
            }
        }
        // Properties are applied only after all pages and bookmarks exist; the three calls that
        // follow on the context then finish with it before the document is returned.
        this.ApplyDocumentProperties(A_0.dyw().BuiltinDocumentProperties);
        A_0.ᜨ();
        A_0.ᜫ();
        A_0.ᜟ();
        return pdfDocument;
    }

    /// <summary>
    /// Same sequence as ConvertLayout, except the bookmark branches do not check whether dys or dyr
    /// has entries.
    /// </summary>
    private LanvoDex.PdfNewDocument ConvertLayoutUnchecked(LayoutContext2 A_0)
    {
        CollectPageSetups(A_0);
        int v28 = A_0.dyq().Count;
        int collectInterval;
        if (v28 > 90)
        {
            collectInterval = 3;
        }
        else if (v28 > 60)
        {
            collectInterval = 5;
        }
        else if (v28 > 30)
        {
            collectInterval = 10;
        }
        else
        {
            collectInterval = v28;
        }
        int i = 0;
        pdfDocument = CreatePdfDocument();
        i = 0;
        while (i <= v28 - 1)
        {
            System.IO.MemoryStream mems = default(System.IO.MemoryStream);
            try
            {
                mems = new System.IO.MemoryStream();
                A_0.ᜀ(i, 1, PageImageType, mems, false, false, true);
                var n = this.CreateSection(PageSetups[i]);
                LanvoDex.PdfNewPage t;
                t = (LanvoDex.PdfNewPage)n.Pages.Add();
                currentPage = t;
                using (LanvoDex.Graphics.PdfMetafile metaf = (LanvoDex.Graphics.PdfMetafile)LanvoDex.Graphics.PdfImage.FromImage(A_0.ᜢ().ᜁ()[i].ᜀ()))
                {
                    metaf.Quality = imageQuality;
                    metaf.ᜀ((LanvoDex.PdfPageBase)t, new System.Drawing.RectangleF(System.Drawing.PointF.Empty, t.Size), true, Parameters.EmbeddedFontNameList, Parameters.IsEmbeddedAllFonts, this.PrivateFonts);
                }
                this.ᜀ(A_0.ᜢ().ᜁ()[i].ᜃ());
                A_0.ᜢ().ᜁ()[i].ᜀ().Dispose();
                A_0.ᜢ().ᜁ()[i].ᜀ((System.Drawing.Image)null);
            }
            finally
            {
                if (mems != null) mems.Dispose();
            }
            if (i % collectInterval == 0)
            {
                GC.Collect();
            }

            i += 1;
        }
        Dictionary<string, LanvoDex.Bookmarks.PdfBookmark> dt = null;
        // The top-level bookmark is added even when dys is empty.
        if (Parameters.CreateWordBookmarks)
        {
            LanvoDex.Bookmarks.PdfBookmark a;
            a = ((LanvoDex.PdfDocumentBase)pdfDocument).Bookmarks.Add(Parameters.WordBookmarksTitle);
            a.Color = Parameters.WordBookmarksColor;
            a.DisplayStyle = ToPdfTextStyle(Parameters.WordBookmarksTextStyle);
            ᜀ(A_0.dys(), a);
        }
        else
        {
            // This per-page pass runs whenever CreateWordBookmarks is false, whatever dyr holds.
            dt = new Dictionary<string, LanvoDex.Bookmarks.PdfBookmark>();
            int ip = 0;
            while (ip <= v28 - 1)
            {
                this.currentPage = ((LanvoDex.PdfDocumentBase)pdfDocument).Pages[ip];
                this.ᜀ(A_0.dyr(), dt);
                ip += 1;
            }
        }
        this.ApplyDocumentProperties(A_0.dyw().BuiltinDocumentProperties);
        A_0.ᜨ();
        A_0.ᜫ();
        A_0.ᜟ();
        return pdfDocument;
    }

    /// <summary>
    /// Produces one entry per distinct key; fonts whose collection has no families are skipped.
    /// </summary>
    private Dictionary<string, FontEntry> CreateFontEntries(Dictionary<string, spr᷁> A_0)
    {
        Dictionary<string, FontEntry> dictionaryFonts = new Dictionary<string, FontEntry>();
        foreach (KeyValuePair<string, spr᷁> font in A_0)
        {
            string name = string.Empty;
            if (font.Key.Contains(""))
            {
                name = font.Key.Substring(font.Key.IndexOf(""));
            }
            if (font.Value.ᜀ().Families.Length > 0)
            {
                // Key is the first family name in lower case plus the suffix taken above, so
                // "Arial" starts the key "arial". A repeated key keeps only the first font met.
                string familyName = font.Value.ᜀ().Families[0].Name.ToLowerInvariant() + name;
                if (dictionaryFonts.ContainsKey(familyName))
                {
                    continue;
                }
                FontEntry entry = default(FontEntry);
                entry.ᜀ(font.Value.ᜀ());
                entry.ᜀ(font.Value.ᜁ());
                entry.ᜀ(font.Value.ᜂ());
                dictionaryFonts.Add(familyName, entry);
            }
        }
        return dictionaryFonts;
    }

    /// <summary>
    /// Adds a page sized and oriented from the setup at the given index and makes it current.
    /// </summary>
    private void DrawWarningPage(int A_0)
    {
        LanvoDex.PdfSection n;
        n = CreateSection(PageSetups[A_0]);
        LanvoDex.PdfNewPage t;
        t = (LanvoDex.PdfNewPage)n.Pages.Add();
        currentPage = t;
        LanvoDex.Graphics.PdfCanvas c;
        c = t.Canvas;
        // Three red Times Roman lines: bold 16 pt at (10, 10), then 10 pt at y 30 and y 42, one
        // 12-point step apart.
        c.DrawString(("").ToString(), new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.TimesRoman, 16, LanvoDex.Graphics.PdfFontStyle.Bold), LanvoDex.Graphics.PdfBrushes.Red, new System.Drawing.PointF(10, 10));
        c.DrawString(("").ToString(), new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.TimesRoman, 10), LanvoDex.Graphics.PdfBrushes.Red, new System.Drawing.PointF(10, 30));
        c.DrawString(("").ToString(), new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.TimesRoman, 10), LanvoDex.Graphics.PdfBrushes.Red, new System.Drawing.PointF(10, 30 + 12));
    }
}
