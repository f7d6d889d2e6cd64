/*
 * Lays out document pages and draws them to images. Fonts are first registered in the document's
 * private font list. Each page is then painted through a TextMeasurer2 bound to a Graphics
 * measured in points, and afterwards the strings, hotspots and picture clips the device collected
 * are applied. RenderPageRange returns images and stores a record of each in imageStore, while
 * RenderAllPages draws only metafile pages and reports each one through SavePageState.
 * FinishRendering does the final clean-up. Callers that render piece by piece, using RenderPage or
 * RenderPageRange with isAppend set, must end with FinishRendering or CompleteRendering.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using System.Windows.Forms;
using System.Drawing.Printing;
using drawing = System.Drawing;


internal partial class DocumentLayouter : IHasSource, IDisposable
{   
    #region Init

    /// <summary>
    /// Create a private font collection.
    /// </summary>
    internal void LoadPrivateFonts()
    {
        // The list is rebuilt from scratch on every call, so fonts from an earlier call do not
        // survive.
        GetDocument().PrivateFontList.Clear();
        foreach (PrivateFontPath fPath in GetDocument().PrivateFontPaths)
        {
            // Font paths whose file is missing are skipped silently.
            if (!File.Exists(fPath.FontPath))
            {
                continue;
            }
            // A separate collection is made per font file, so each FontResource owns exactly one
            // file's families.
            PrivateFontCollection pfc = new PrivateFontCollection();
            pfc.AddFontFile(fPath.FontPath);
            // A file that yields no font family is skipped.
            if (pfc.Families.Length <= 0)
            {
                continue;
            }
            // A file can load correctly and still be dropped when no name is given, because the
            // name is the lookup key.
            if (string.IsNullOrEmpty(fPath.FontName))
            {
                continue;
            }
            FontResource fi = new FontResource();
            fi.HtmlPath = fPath.FontPath;
            fi.PrivateFC = pfc;
            // The key is the lowercased name plus the style suffix. For example, "Arial" with Bold
            // and Italic becomes "arial" followed by "Times_New_Roman_Bold_Italic", and a regular
            // style adds nothing.
            GetDocument().PrivateFontList.Add(fPath.FontName.ToLower() + GetFontStyleSuffix(fPath.FontStyle), fi);
        }
        // Embedded fonts exist only on a Document, so other sources stop after the file-based
        // fonts.
        if (!(document is Document))
        {
            return;
        }
        FontInfoCollection fontInfoList = (document as Document).FontInfoList;
        foreach (EmbeddedFont info in fontInfoList)
        {
            // Each embedded font can carry several parts, one per style, and a null array or null
            // entry is skipped.
            DocumentPart[] pairFontStyles = info.EmbeddedFonts;
            if (pairFontStyles == null)
            {
                continue;
            }

            foreach (DocumentPart pairFontStyle in pairFontStyles)
            {
                if (pairFontStyle == null)
                {
                    continue;
                }
                PrivateFontCollection pfc = new PrivateFontCollection();
                // The part adds its own font data to the new collection, and a part that produces
                // no family is ignored.
                pairFontStyle.AddTo(pfc);
                if (pfc.Families.Length <= 0)
                {
                    continue;
                }
                string fontName = info.FontName.ToLower();
                // This key scheme differs from the file-based one. A zero style adds no suffix,
                // and any other style adds "_" and its lowercased string form, so a style whose
                // text is "Bold" on font "Arial" gives "arial_bold".
                string stylestr = (pairFontStyle.FontStyle == 0) ? string.Empty : "_" + pairFontStyle.FontStyle.ToString().ToLower();
                string fName = fontName + stylestr;
                FontResource fi = new FontResource();
                fi.PrivateFC = pfc;
                // The raw font bytes are also kept as a stream, whereas file-based fonts keep
                // their path in HtmlPath.
                fi.FontStream = new MemoryStream(pairFontStyle.FontData);
                GetDocument().PrivateFontList.Add(fName, fi);
            }
        }
    }

    #endregion

    #region Helper

    /// <summary>
    /// Bold is tested first, so Bold with Italic gives the combined suffix, Italic alone gives the
    /// italic one, and any other style gives an empty string.
    /// </summary>
    string GetFontStyleSuffix(FontStyle style)
    {
        if ((style & FontStyle.Bold) == FontStyle.Bold)
        {
            if ((style & FontStyle.Italic) == FontStyle.Italic)
            {
                return "Times_New_Roman_Bold_Italic";
            }

            return "Times_New_Roman_Bold";
        }
        else if ((style & FontStyle.Italic) == FontStyle.Italic)
        {
            return "Times_New_Roman_Italic";
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion

    #region ImageConvert
    
    /// <summary>
    /// Converts pages of a doc to images, without decoraters.
    /// </summary>
    /// <param name="pageIndex">The zero-based index of the first page to convert to an image.</param>
    /// <param name="pageCount">The number of pages to convert.</param>
    /// <param name="type">The output image type (e.g. TIFF, Bitmap.etc.).</param>
    /// <returns>The images of the rendered pages.</returns>
    public Image[] RenderPageImages(int pageIndex, int pageCount, ImageType type, MemoryStream ms, bool forceUseGDI)
    {
        // Always passes isAppend as false, so the final clean-up runs after this range is drawn.
        return RenderPageRange(pageIndex, pageCount, type, ms, forceUseGDI, true, false);
    }

    /// <summary>
    /// Renders every page of the document.
    /// </summary>
    /// <param name="type">render type</param>
    internal void RenderAllPages(ImageType type)
    {
        List<Dictionary<string, RectangleF>> destinationList = new List<Dictionary<string, RectangleF>>();
        List<Dictionary<string, PageHotspot>> bookmarkList = new List<Dictionary<string, PageHotspot>>();

        Image img = null;
        Graphics g = null;

        int pageCount = pages.Count;
        SizeF[] sizes = GetPageSizes();
        float width = 0;
        float height = 0;
        ImageType imageType = type;
        // Every page updates CurrentPage, but only metafile output is drawn, so for any other type
        // nothing is painted or reported and the loop just advances.
        for (int i = 0; i < pageCount; i++)
        {
            destinationList = new List<Dictionary<string, RectangleF>>();
            bookmarkList = new List<Dictionary<string, PageHotspot>>();
            CurrentPage = i + 1;
            SizeF pageSize = pages[i].PageSetup.PageSize;
            width = pageSize.Width;
            height = pageSize.Height;
            imageType = type;
            if (imageType != ImageType.Metafile)
            {
                continue;
            }

            // Each page gets its own stream for its metafile image.
            MemoryStream imageStream = new MemoryStream();
            img = CreatePageImage(pages[i].PageSetup, type, imageStream, dpi);                    
            g = Graphics.FromImage(img);
            try
            {
                g.PageUnit = GraphicsUnit.Point;
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                // The page is cleared to white over its size truncated to whole points before
                // painting.
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)width, (int)height));

                using (TextMeasurer2 pgDevice = new TextMeasurer2(g, GraphicsUnit.Point, new SizeF(width, height)))
                {
                    pgDevice.IsSinglePage = true;
                    pgDevice.CurrentPage = i + 1;
                    pgDevice.IsPreview = IsPreview;
                    pgDevice.LaTeXContexts = LaTeXContexts;
                    pgDevice.CharacterSpacingFormat = CharacterSpacingFormat;
                    pgDevice.Document = GetDocument();

                    pages[i].Paint(pgDevice);
                    // Cancellation is checked only after the page has been painted, and the loop
                    // still goes on to later pages.
                    if (IsCancelled)
                    {
                        pgDevice.Cancel();
                    }

                    // The device's destinations and bookmarks are read before it is disposed, so
                    // they can be sent with the page event.
                    destinationList = pgDevice.Destinations;
                    bookmarkList = pgDevice.BookmarkList;
                    PaintStringOnPage(pgDevice.PageStringList);
                    RegisterHotspots(pgDevice.BookmarkList);
                    ApplyPictureClips(pgDevice.PageImageList);
                }
            }
            finally
            {
                g.Dispose();
            }
            // Reporting happens after the Graphics is disposed, so listeners get a finished image.
            SavePageState(i, sizes, img, destinationList, bookmarkList, pageCount, pages);
        }
        FinishRendering();
    }

    /// <summary>
    /// Runs the three document-wide finishing steps in a fixed order: embedded text boxes are
    /// extracted, IF-field paragraphs are removed, and then pages are finalised.
    /// </summary>
    internal void FinishRendering()
    {
        ExtractEmbeddedTextboxes();
        RemoveIfFieldParagraphs();
        FinalizePages();
    }

    /// <summary>
    /// Reports every page to the document without drawing it.
    /// </summary>
    internal void LayoutPages()
    {
        // Sizes for all pages are collected once and shared by every per-page report.
        int pageCount = pages.Count;
        SizeF[] sizes = GetPageSizes();
        for (int i = 0; i < pageCount; i++)
        {
            CurrentPage = i + 1;
            // No image, hotspots or destinations are passed, so listeners receive only index,
            // sizes, count and the page list.
            SavePageState(i, sizes, null, null, null, pageCount, pages);
        }
    }

    /// <summary>
    /// Draws a single page onto the given graphics.
    /// </summary>
    internal void RenderPage(ElementItem page, Graphics g, int pageNumber)
    {
        SizeF pageSize = page.PageSetup.PageSize;
        float width = pageSize.Width;
        float height = pageSize.Height;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)width, (int)height));

        using (TextMeasurer2 pgDevice = new TextMeasurer2(g, GraphicsUnit.Point, new SizeF(width, height)))
        {
            pgDevice.IsSinglePage = true;
            // Marks the device as drawing straight onto the caller's surface rather than onto a
            // page image made here.
            pgDevice.IsDirectRendering = true;
            pgDevice.CurrentPage = pageNumber;
            pgDevice.IsPreview = IsPreview;
            pgDevice.LaTeXContexts = LaTeXContexts;
            pgDevice.CharacterSpacingFormat = CharacterSpacingFormat;
            pgDevice.Document = GetDocument();

            page.Paint(pgDevice);
            if (IsCancelled)
            {
                pgDevice.Cancel();
            }

            PaintStringOnPage(pgDevice.PageStringList);
            RegisterHotspots(pgDevice.BookmarkList);
            ApplyPictureClips(pgDevice.PageImageList);
        }
    }

    /// <summary>
    /// Lets callers that drew pages with RenderPage run the same finishing steps as a full render.
    /// </summary>
    internal void CompleteRendering()
    {
        FinishRendering();
    }

    private SizeF[] GetPageSizes()
    {
        int pageCount = pages.Count;
        SizeF[] sizes = new SizeF[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            sizes[i] = pages[i].PageSetup.PageSize;
        }
        return sizes;
    }

    /// <summary>
    /// Reports only when the source is a Document, and does nothing otherwise.
    /// </summary>
    private void SavePageState(int pageIndex, SizeF[] sizes, Image img, List<Dictionary<string, RectangleF>> destinationList, List<Dictionary<string, PageHotspot>> bookmarkList, int pageCount, ElementList pageList)
    {
        if (document is Document)
        {
            Document doc = document as Document;
            ItemEventArgs args = new ItemEventArgs();
            args.PageIndex = pageIndex;
            args.PageSizes = sizes;
            args.Image = img;
            args.Hotspots = bookmarkList;
            args.Destinations = destinationList;
            args.PageCount = pageCount;
            args.Pages = pageList;
            doc.OnPageRendered(args);
        }
    }

    /// <summary>
    /// Produces the images of all or part of a document.
    /// </summary>
    /// <param name="type">The output image type (e.g. TIFF, Bitmap.etc.).</param>
    /// <param name="isAppend">more pages follow, so the final clean-up is skipped.</param>
    internal Image[] RenderPageRange(int pageIndex, int pageCount, ImageType type, MemoryStream ms, bool forceUseGDI, bool isAutoCalculate, bool isAppend)
    {
        // An index equal to the page count passes this check. pageCount is then clamped to zero,
        // and an array of that many nulls is returned.
        if (pages.Count < pageIndex)
        {
            return null;
        }
        if (pageIndex < 0)
        {
            return null;
        }
        // An oversized count is clamped to the pages that remain. For example, with 10 pages,
        // index 3 and count 20, the count becomes 7.
        if (pages.Count < pageIndex + pageCount)
        {
            pageCount = pages.Count - pageIndex;
        }

        int length = 0;
        // A count of -1 means render through the last page.
        if (pageCount == -1)
        {
            length = pages.Count;
        }
        else
        {
            length = pageIndex + pageCount;
        }

        // The array is indexed by absolute page number, not by position in the range. With index 3
        // and count 4 it has 7 slots, slots 0 to 2 stay null, and pages fill slots 3 to 6.
        Image[] images = new Image[length];

        Image img = null;
        int i = pageIndex;

        Graphics g = null;

        while (i < length)
        {
            // The same caller stream is passed for every page in the range.
            img = CreatePageImage(pages[i].PageSetup, type, ms, dpi);
            CurrentPage = i + 1;
            g = Graphics.FromImage(img);
            try
            {
                g.PageUnit = GraphicsUnit.Point;
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)pages[i].PageSetup.PageSize.Width, (int)pages[i].PageSetup.PageSize.Height));

                using (TextMeasurer2 pgDevice = new TextMeasurer2(g, GraphicsUnit.Point, pages[i].PageSetup.PageSize))
                {
                    // The device's ForceUseGdi is only ever set to true here, never cleared.
                    if (forceUseGDI)
                    {
                        pgDevice.ForceUseGdi = true;
                    }
                    pgDevice.IsPreview = IsPreview;
                    pgDevice.LaTeXContexts = LaTeXContexts;
                    pgDevice.CharacterSpacingFormat = CharacterSpacingFormat;
                    pgDevice.CurrentPage = i + 1;
                    pgDevice.Document = GetDocument();
                    pgDevice.RenderComments = RenderComments;
                    pgDevice.RenderRevisions = RenderRevisions;

                    pages[i].Paint(pgDevice);
                    if (IsCancelled)
                    {
                        pgDevice.Cancel();
                    }

                    // A record is added to imageStore before the page's strings and clips are
                    // applied to the same image.
                    imageStore.Records.Add(new ImageRecord2(img, pgDevice.Destinations, pgDevice.BookmarkList));
                    RegisterHotspots(pgDevice.BookmarkList);
                    PaintStringOnPage(pgDevice.PageStringList);
                    ApplyPictureClips(pgDevice.PageImageList);
                }
            }
            finally
            {
                g.Dispose();
            }

            images[i] = img;
            i++;
        }

        // When more pages will follow, the finishing steps are skipped so that they run once after
        // the last batch.
        if (!isAppend)
        {
            ExtractEmbeddedTextboxes();
            RemoveIfFieldParagraphs();
            FinalizePages();
        }
        return images;
    }

    /// <summary>
    /// Draws marker text on a blank image of the given image's size.
    /// </summary>
    /// <param name="image">Image whose size is used</param>
    /// <returns>Rendering image</returns>
    private Image DrawWatermark(Image image)
    {
        // The new bitmap copies only the source image's size, and none of its pixels.
        Image img = new Bitmap(image.Width, image.Height);
        Graphics g = Graphics.FromImage(img);
        try
        {
            // Draws three red lines of text at fixed offsets from the top-left corner, with the
            // first larger and bold.
            g.DrawString("A", new Font("A", 16, FontStyle.Bold), Brushes.Red, new PointF(10, 10));
            g.DrawString("A", new Font("A", 10), Brushes.Red, new PointF(10, 35));
            g.DrawString("A", new Font("A", 10), Brushes.Red, new PointF(10, 48));
            g.Dispose();
        }
        finally
        {
            g.Dispose();
        }
        return img;
    }        

    #endregion
}
