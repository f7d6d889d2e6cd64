/*
 * Converts a PDF document into the format produced by DocumentWriter, copies the PDF's metadata
 * into it, and writes the result to a caller-supplied stream. WritePageRange chooses between two
 * paths based on ConvertOptions.UsePsMode: when it is false, each page is rendered to image bytes
 * and replayed through EmfPagePlayer into shapes; when it is true, each page's content is fetched
 * directly. Both paths wrap page work in BeginUpdate/EndUpdate on the document's font cache and
 * replace each cached font's data with bytes from FontSubsetWriter. Both then copy the writer's
 * output into the target stream in 4 KB chunks.
 */
using System;
using System.IO;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Word.Doc;

class PdfDocumentRewriter
{
    PdfDocumentBase m_Doc;
    int m_ImageResolution = 80;
    bool m_TextNeedsToBeClipped;
    /// <summary>
    /// Backed by m_TextNeedsToBeClipped. It must be set before WritePageRange runs: it is passed to
    /// ConversionSettings.SetRasterized, and its negation is passed to PreparePage.
    /// </summary>
    internal bool IsRasterized
    {
        get
        {
            return m_TextNeedsToBeClipped;
        }
        set
        {
            m_TextNeedsToBeClipped = value;
        }
    }
    internal int Resolution
    {
        set
        {
            m_ImageResolution = value;
        }
    }
    /// <summary>
    /// A_2 and A_3 are the inclusive first and last zero-based page indices, since both paths loop
    /// while the index is &lt;= A_3; for example, 2 and 4 write three pages. The document is kept
    /// in m_Doc.
    /// </summary>
    internal void WritePageRange(PdfDocumentBase A_0, System.IO.Stream A_1, int A_2, int A_3)
    {
        m_Doc = A_0;
        if (A_0.ConvertOptions.UsePsMode == false)
        {
            WriteImagePages(A_0, A_1, A_2, A_3);
        }
        else
        {
            WriteContentPages(A_0, A_1, A_2, A_3);
        }
    }
    public void WriteDocument(PdfDocumentBase A_0, System.IO.Stream A_1)
    {
        // Covers every page. For a document with no pages the range is 0 to -1, so neither path's
        // page loop runs.
        WritePageRange(A_0, A_1, 0, A_0.Pages.Count - 1);
    }
    /// <summary>
    /// A_1 switches vector mode: the image path passes false and the content path passes true. The
    /// other options are fixed: textbox recognition, factor 1.5, primary flag on and secondary flag
    /// off.
    /// </summary>
    private DocumentWriter CreateWriter(DocumentProperties A_0, bool A_1)
    {
        ConversionSettings docConjalleTroarams = new ConversionSettings();
        docConjalleTroarams.GetDocOptions().SetRecognitionMode(DocRecognitionMode.Textbox);
        docConjalleTroarams.GetDocOptions().SetFactor(1.5f);
        docConjalleTroarams.GetDocOptions().SetSecondaryFlag(false);
        docConjalleTroarams.GetDocOptions().SetPrimaryFlag(true);
        docConjalleTroarams.SetRasterized(IsRasterized);
        docConjalleTroarams.GetDocOptions().Advanced.SetVectorMode(A_1);
        DocumentWriter exporter = new DocumentWriter();
        exporter.SetSettings(docConjalleTroarams);
        return exporter;
    }
    /// <summary>
    /// Copies the author, creation date, creator, keywords, subject and title from the PDF
    /// information into a new properties object.
    /// </summary>
    private DocumentProperties CreateProperties(PdfDocumentInformation A_0)
    {
        DocumentProperties info = new DocumentProperties();
        info.SetAuthor(A_0.Author);
        info.SetCreationDate(A_0.CreationDate);
        info.SetCreator(A_0.Creator);
        info.SetKeywords(A_0.Keywords);
        info.SetSubject(A_0.Subject);
        info.SetTitle(A_0.Title);

        return info;
    }
    /// <summary>
    /// Works in three passes. It renders every page in the range while the font cache is in update
    /// mode, then stores subset data for each cached font and ends the update, and only then
    /// replays the saved images.
    /// </summary>
    private void WriteImagePages(PdfDocumentBase A_0, System.IO.Stream A_1, int A_2, int A_3)
    {
        int count = A_0.Pages.Count;
        DocumentProperties docProperty = CreateProperties(A_0.DocumentInformation);
        DocumentWriter exporter = CreateWriter(docProperty, false);
        System.Collections.Generic.List<byte[]> pageImages = new System.Collections.Generic.List<byte[]>();

        FontCache fontsCache = A_0.DocumentFontCache;
        fontsCache.BeginUpdate();

        for (int index = A_2; index <= A_3; ++index)
        {
            // ToArray copies the rendered bytes before the finally block disposes the stream. The
            // returned Image is disposed separately.
            System.IO.MemoryStream tempImageStream = new System.IO.MemoryStream();
            try
            {
                System.Drawing.Image pageImage = A_0.RenderPageImage(tempImageStream, index);
                pageImages.Add(tempImageStream.ToArray());
                pageImage.Dispose();
                pageImage = null;
            }
            finally
            {
                tempImageStream.Dispose();
            }
        }
        // Keys whose font is null are skipped. Every other font's stored data is replaced with the
        // subset bytes.
        foreach (string key in fontsCache.GetFontKeys().Values)
        {
            if (fontsCache.GetFont(key) != null)
            {
                CachedFont font = (CachedFont)fontsCache.GetFont(key);
                System.IO.MemoryStream fontStream = new System.IO.MemoryStream();
                FontSubsetWriter fontConverter = FontSubsetWriter.Create((Brush2)font, fontStream);
                fontConverter.Write();
                fontStream.Close();
                fontsCache.SetFontData(key, fontStream.ToArray(), true);
            }
        }
        fontsCache.EndUpdate();

        PdfUnitConvertor unitConvertor = new PdfUnitConvertor();
        // pageImages holds pages A_2 through A_3 in order, so starting at A_2 and incrementing
        // once per image pairs each image with its own page's bounds.
        int pageIndex = A_2;
        foreach (byte[] imageData in pageImages)
        {
            System.Drawing.Rectangle widthBounds = A_0.Pages[pageIndex].RenderPage.GetBounds();
            // The page's pixel width and height are converted to points to size the replayed page.
            float width = unitConvertor.ConvertFromPixels(widthBounds.Width, PdfGraphicsUnit.Point);
            System.Drawing.Rectangle heightBounds = A_0.Pages[pageIndex].RenderPage.GetBounds();
            float height = unitConvertor.ConvertFromPixels(heightBounds.Height, PdfGraphicsUnit.Point);
            System.Drawing.SizeF pageSize = new System.Drawing.SizeF(width, height);
            Bounds3 pageSource = new Bounds3(imageData);
            pageSource.SetFontCache(A_0.DocumentFontCache);
            PageTextState textState = new PageTextState();
            EmfPagePlayer player = new EmfPagePlayer(pageSource, textState);
            // Each replayed page becomes its own RenderContext, which is wrapped in a one-item
            // list and added to the writer separately.
            ShapeGroup2 shapes = player.Play(pageSize, false);
            RenderContext pageContext = new RenderContext(pageSize.Width, pageSize.Height);
            pageContext.AddElement((ContentElement)shapes);
            System.Collections.ArrayList pages = new System.Collections.ArrayList();
            pages.Add(pageContext);
            exporter.AddPages(pages);
            pageIndex++;
        }

        // Rewinds so the copy starts at the first byte wherever the writer left the position. Read
        // returning 0 ends the loop. A_1 is flushed but not closed.
        System.IO.Stream pdfInRead = exporter.GetOutputStream();
        pdfInRead.Seek(0, System.IO.SeekOrigin.Begin);
        int bufferSize = 1024 * 4;
        byte[] buffer = new byte[bufferSize];

        int readLength = pdfInRead.Read(buffer, 0, buffer.Length);
        while (readLength > 0)
        {
            A_1.Write(buffer, 0, readLength);
            readLength = pdfInRead.Read(buffer, 0, buffer.Length);
        }
        A_1.Flush();
    }
    /// <summary>
    /// Prepares pages 0 through A_1-1. WriteContentPages passes the full page count, so every page
    /// is prepared even when the written range is narrower. The font stream is disposed in a
    /// finally block, so it is released even if subsetting throws.
    /// </summary>
    private void PreparePagesAndFonts(PdfDocumentBase A_0, int A_1)
    {
        FontCache fCache = A_0.DocumentFontCache;
        fCache.BeginUpdate();
        for (int i = 0; i < A_1; i++)
        {
            A_0.PreparePage(i, IsRasterized == false);
        }
        foreach (string key in fCache.GetFontKeys().Values)
        {
            if (fCache.GetFont(key) != null)
            {
                CachedFont font = (CachedFont)fCache.GetFont(key);
                System.IO.MemoryStream fontStream = new System.IO.MemoryStream();
                try
                {
                    FontSubsetWriter fontConverter = FontSubsetWriter.Create((Brush2)font, fontStream);
                    fontConverter.Write();
                    fCache.SetFontData(key, fontStream.ToArray(), true);
                }
                finally
                {
                    if (fontStream != null)
                    {
                        ((IDisposable)fontStream).Dispose();
                    }
                }
            }
        }
        fCache.EndUpdate();
    }
    /// <summary>
    /// Fetches the range's content only after all pages and fonts are prepared, then adds every
    /// page to the writer in a single AddPages call. The document's warning handler is attached
    /// before the output stream is read.
    /// </summary>
    private void WriteContentPages(PdfDocumentBase A_0, System.IO.Stream A_1, int A_2, int A_3)
    {
        int count = A_0.Pages.Count;
        DocumentProperties docProperty = CreateProperties(A_0.DocumentInformation);
        DocumentWriter exporter = CreateWriter(docProperty, true);
        System.Collections.ArrayList doc = new System.Collections.ArrayList();
        PreparePagesAndFonts(A_0, count);
        int t = A_2;
        while (t <= A_3)
        {
            doc.Add(A_0.GetPageContent(t, true));
            t++;
        }

        exporter.AddPages(doc);
        exporter.GetContext().SetWarningHandler(A_0.WriteWarning);

        System.IO.Stream pdfInRead1 = exporter.GetOutputStream();
        pdfInRead1.Seek(0, System.IO.SeekOrigin.Begin);
        int bufferSize = 1024 * 4;
        byte[] buffer = new byte[bufferSize];

        int readLength = pdfInRead1.Read(buffer, 0, buffer.Length);
        while (readLength > 0)
        {
            A_1.Write(buffer, 0, readLength);
            readLength = pdfInRead1.Read(buffer, 0, buffer.Length);
        }
        A_1.Flush();
        doc.Clear();
    }
}
