/*
 * Converts a PDF document into an HTML file. Export first loads every page so the shared
 * FontProvider singleton fills its font cache, then re-serializes each cached font into bytes.
 * After that it collects the pages and hands them to WriteOutput, which picks a writer by document
 * type and renders all pages in one pass. Because FontProvider state is process-wide, Reset runs
 * before any page is loaded and Complete runs after the font pass.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.Implementation.Exporting.PdfToHtml;

internal class PageExporter
{

    private const int CACHE_SIZE_LIMITATION = 60;
    private int maxCachedPages = 80;

    internal void SetBatchSize(int value)
    {
        maxCachedPages = value;
    }

    public PageExporter()
    {
    }

    /// <summary>
    /// Start converting to html
    /// </summary>
    /// <param name="doc">pdf document</param>
    /// <param name="htmlPath">html save path.</param>
    public void Export(PdfDocumentBase doc, string htmlPath)
    {
        // The public entry point always chooses the XHTML document with images embedded; the HTML5
        // branch is reached only through the private overload's flags.
        Export(doc, htmlPath, true, true);
    }

    private void Export(PdfDocumentBase doc, string htmlPath, bool xhtml, bool imageEmbedded)
    {
        int pageCount = doc.Pages.Count;
        ArrayList pageList = new ArrayList();
        // This must run before the pages are collected, because it resets the FontProvider and
        // fills its font cache through LoadPage.
        InitFontAndImageCaches(doc, pageCount);
        // let's serialize doc pages sequentially - to fill images and fonts caches.
        for (int i = 0; i < pageCount; i++)
            pageList.Add(doc.GetPage(i));

        FontProvider.GetInstance().Complete();

        HtmlDocumentBase document;

        // When xhtml is true the document is an XhtmlDocument, otherwise an Html5ListStyleNames.
        // That object's DocumentType later decides which writer CreateWriter returns.
        if (xhtml)
            document = new XhtmlDocument();
        else
            document = new Html5ListStyleNames();

        document.SetImageEmbedded(imageEmbedded);

        if (document.IsVisible)
            document.SetEnabled(true);

        WriteOutput(htmlPath, document, pageList);

        pageList.Clear();
    }

    private static void InitFontAndImageCaches(PdfDocumentBase doc, int pageCount)
    {
        string key;
        EmbeddedFont font;
        MemoryStream memStream;
        FontStreamBuilder builder;

        FontProvider.GetInstance().Reset();

        int count = 0;
        while (count < pageCount)
        {
            // forces serializing of fonts cache
            doc.LoadPage(count);
            count++;
        }

        // serialize fonts
        foreach (String keyFont in FontProvider.GetInstance().GetFontCache().Values)
        {
            key = keyFont;
            // Keys whose font lookup returns null are skipped. Each remaining font is cast to
            // EmbeddedFont, parsed into a memory stream, and its bytes are stored back under the
            // same key.
            if (FontProvider.GetInstance().GetFont(key) != null)
            {
                font = (EmbeddedFont)FontProvider.GetInstance().GetFont(key);
                memStream = new MemoryStream();
                try
                {
                    builder = FontStreamBuilder.Create(font, memStream);
                    builder.Parse();
                    memStream.Close();
                    // ToArray still returns the buffer after Close, because a closed MemoryStream
                    // keeps its contents.
                    FontProvider.GetInstance().SetFont(key, memStream.ToArray(), true);
                }
                finally
                {
                    if (memStream != null)
                        ((IDisposable)memStream).Dispose();
                }
            }
        }

        FontProvider.GetInstance().Complete();
    }

    /// <summary>
    /// Convert pdf document to html
    /// </summary>
    public static void WriteOutput(string htmlPath, HtmlDocumentBase document, ArrayList pageList)
    {
        HtmlWriter html = null;

        if (document.IsVisible)
            document.SetEnabled(true);

        html = CreateWriter(document, htmlPath, Path.GetFileNameWithoutExtension(htmlPath));

        try
        {
            PageRenderer renderer = new PageRenderer();
            ConversionOptions options = new ConversionOptions();
            // A visible document is rendered with Absolute recognition; any other document uses
            // Flow recognition.
            options.SetRecognitionMode(document.IsVisible ? RecognitionMode.Absolute : RecognitionMode.Flow);
            options.SetKeepImages(true);
            options.SetKeepFonts(true);
            renderer.RenderElements(pageList, html, options);
        }
        finally
        {
            // The writer is disposed even when rendering throws.
            if (html != null)
                ((IDisposable)html).Dispose();
        }
    }

    /// <summary>
    /// Serializer html file (.html or .htm)
    /// </summary>
    public static HtmlWriter CreateWriter(HtmlDocumentBase document, string htmlPath, string fileName)
    {
        // Only the Xhtml and Html5 types have writers; any other DocumentType throws an Exception
        // built from the not-found message.
        switch (document.DocumentType)
        {
            case HtmlDocumentType.Xhtml:
                return new XhtmlDocumentWriter(document, htmlPath, fileName);

            case HtmlDocumentType.Html5:
                return new Html5DocumentWriter(document, htmlPath, fileName);

            default:
                throw new Exception(string.Format(PdfString.ErrHtmlSerializerNotFound, document.DocumentType));
        }
    }

}
