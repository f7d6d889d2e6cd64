/*
 * Renders laid-out pages into images, streams or page blocks, and drives the full layout pass that
 * builds those pages. LayoutDocument clears the document and layouter state, picks a measuring
 * engine that draws either on a page frame or on a GDI+ page image, and runs RunLayoutPass, which
 * registers LayoutPageBorders as a per-page callback. The three render methods all take a start
 * index and count and clamp the range the same way. Each page gets a fresh TextMeasurer2, and its
 * line, shape or link data is appended to imageStore.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentLayouter : IHasSource, IDisposable
{
    /// <summary>
    /// Builds an EMF+ dual metafile sized width by height in pixels, backed by an in-memory stream.
    /// It uses the device context of a temporary 32bpp bitmap as the reference device. It then
    /// clears the metafile to WhiteSmoke and writes three red text lines at fixed offsets before
    /// returning it.
    /// </summary>
    private Image CreatePageImage(int width, int height)
    {
        MemoryStream memoryStream = new MemoryStream();
        Metafile metafile = null;
        using (Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
        {
            IntPtr intPtr;
            using (Graphics graphics = Graphics.FromImage((Image)image))
            {
                intPtr = graphics.GetHdc();
                RectangleF rectangleF = new RectangleF(0.0F, 0.0F, (Single)width, (Single)height);
                // The metafile is created while the bitmap's HDC is still valid, because it takes
                // its reference resolution from that device.
                metafile = new Metafile(memoryStream, intPtr, rectangleF, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
            }
        }
        // Drawing is done through a separate Graphics on the metafile after the bitmap and its
        // Graphics are disposed. Disposing graphics1 finishes the recorded content.
        Graphics graphics1 = Graphics.FromImage(metafile);
        graphics1.Clear(Color.WhiteSmoke);
        graphics1.DrawString("", new Font("", 16, FontStyle.Bold), Brushes.Red, new PointF(10, 10));
        graphics1.DrawString("", new Font("", 10), Brushes.Red, new PointF(10, 35));
        graphics1.DrawString("", new Font("", 10), Brushes.Red, new PointF(10, 48));
        graphics1.Dispose();
        return metafile;
    }

    /// <summary>
    /// Renders pages from startIndex onward into images using the given GraphicsUnit. The result is
    /// indexed by absolute page index, so slots below startIndex stay null. It returns null when
    /// startIndex is negative or beyond the page count.
    /// </summary>
    internal Image[] RenderPageImages(int startIndex, int pageCount, WelriTec.Documents.ImageType imageType, MemoryStream stream, bool convertToImage, bool unusedOption, GraphicsUnit unit)
    {
        if (startIndex < 0)
        {
            return null;
        }
        if (this.pages.Count < startIndex)
        {
            return null;
        }
        // Clamps the range to the pages that exist. With 5 pages, startIndex 3 and pageCount 4, 7
        // exceeds 5, so pageCount becomes 2 and endIndex is 5.
        if (this.pages.Count < startIndex + pageCount)
        {
            pageCount = this.pages.Count - startIndex;
        }

        // A pageCount of -1 means render to the last page. It slips past the clamp above whenever
        // startIndex - 1 is below the page count.
        int endIndex = pageCount == -1 ? this.pages.Count : startIndex + pageCount;
        var images = new Image[endIndex];
        for (int pageIndex = startIndex; pageIndex < endIndex; pageIndex++)
        {
            Image pageImage = CreatePageImage(this.pages[pageIndex].GetPageSetup(), imageType, stream, this.dpi, unit);
            // The current page number is set before rendering, so fields that show a page number
            // see this page's 1-based number.
            SetCurrentPageNumber(pageIndex + 1);

            using (Graphics pageGraphics = Graphics.FromImage(pageImage))
            {
                pageGraphics.PageUnit = unit;
                pageGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                // White fill covers the page size from the page setup, measured in the chosen
                // unit, before any content is drawn.
                pageGraphics.FillRectangle(
                    Brushes.White,
                    new Rectangle(
                        0,
                        0,
                        (int)this.pages[pageIndex].GetPageSetup().PageSize.Width,
                        (int)this.pages[pageIndex].GetPageSetup().PageSize.Height));

                using (TextMeasurer2 renderer = new TextMeasurer2(pageGraphics, unit, this.pages[pageIndex].GetPageSetup().PageSize))
                {
                    if (convertToImage)
                    {
                        renderer.ConvertToImage(true);
                    }

                    // The three bodies are laid out and the page number, layout options and note
                    // states are set before the page renders into the measurer.
                    renderer.Layout(GetLeadingBody());
                    renderer.Layout(GetMainBody());
                    renderer.Layout(GetTrailingBody());
                    renderer.SetPageNumber(pageIndex + 1);
                    renderer.SetLayoutOptions(GetLayoutOptions());
                    renderer.SetNoteState(GetNoteState());
                    renderer.SetEndNoteState(GetEndNoteState());
                    this.pages[pageIndex].Render(renderer);

                    // Cancellation is checked only after the page has rendered, so the current
                    // page finishes before the measurer is told to cancel.
                    if (this.IsCancelled)
                    {
                        renderer.Cancel();
                    }

                    // Each rendered page appends one record holding its image plus line and shape
                    // data. Calling this repeatedly keeps growing imageStore's record list.
                    this.imageStore.GetRecords().Add(
                        new ImageRecord2(pageImage, renderer.GetLineStruct(), renderer.GetShapeStruct()));
                    // Row heights, picture clips and floating pictures are taken from this page's
                    // measurer while it is still alive inside the using block.
                    CollectRowHeights(renderer.GetShapeStruct());
                    ApplyPictureClips(renderer.GetPictureClips());
                    KeepPicturesOnPage(renderer.GetFloatingPictures());
                }
            }

            images[pageIndex] = pageImage;
        }

        return images;
    }

    /// <summary>
    /// Works like RenderPageImages but always uses points and skips the body, page-number and note
    /// setup. It stores link data instead of shape data in each record.
    /// </summary>
    internal Stream RenderPageStream(int startIndex, int pageCount, WelriTec.Documents.ImageType imageType, MemoryStream stream)
    {
        if (startIndex < 0)
        {
            return null;
        }
        if (this.pages.Count < startIndex)
        {
            return null;
        }
        if (this.pages.Count < startIndex + pageCount)
        {
            pageCount = this.pages.Count - startIndex;
        }

        int endIndex = pageCount == -1 ? this.pages.Count : startIndex + pageCount;
        var images = new Image[endIndex];
        for (int pageIndex = startIndex; pageIndex < endIndex; pageIndex++)
        {
            // A new MemoryStream replaces the argument for every page. The value returned is the
            // stream of the last page rendered, or the caller's stream if no page was rendered.
            stream = new MemoryStream();
            Image pageImage = CreatePageImage(this.pages[pageIndex].GetPageSetup(), imageType, stream, this.dpi);
            SetCurrentPageNumber(pageIndex + 1);

            using (Graphics pageGraphics = Graphics.FromImage(pageImage))
            {
                pageGraphics.PageUnit = GraphicsUnit.Point;
                pageGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                pageGraphics.FillRectangle(
                    Brushes.White,
                    new Rectangle(
                        0,
                        0,
                        (int)this.pages[pageIndex].GetPageSetup().PageSize.Width,
                        (int)this.pages[pageIndex].GetPageSetup().PageSize.Height));

                using (TextMeasurer2 renderer = new TextMeasurer2(pageGraphics, GraphicsUnit.Point, this.pages[pageIndex].GetPageSetup().PageSize))
                {
                    this.pages[pageIndex].Render(renderer);

                    if (this.IsCancelled)
                    {
                        renderer.Cancel();
                    }

                    this.imageStore.GetRecords().Add(
                        new ImageRecord2(pageImage, renderer.GetLineStruct(), renderer.GetLinkStruct()));
                }
            }

            images[pageIndex] = pageImage;
        }

        return stream;
    }

    /// <summary>
    /// Layout callback that decides, from the page's PageBordersApplyType, whether this page gets
    /// borders. If so, it lays out the current section against the page's first body.
    /// </summary>
    private void LayoutPageBorders(int pageIndex, TextMeasurer2 renderer)
    {
        bool applyBorders = false;
        PageBordersApplyType applyType = this.pages[pageIndex].GetPageSetup().PageBordersApplyType;
        switch (applyType)
        {
            case PageBordersApplyType.AllPages:
                applyBorders = true;
                break;
            // A page counts as a first page when it is page 0 or when its page-setup owner differs
            // from the previous page's. With pages 0–2 under owner A and page 3 under owner B,
            // pages 0 and 3 qualify.
            case PageBordersApplyType.FirstPage:
                if (pageIndex == 0
                    || (pageIndex > 0
                        && this.pages[pageIndex].GetPageSetup().OwnerBase != this.pages[pageIndex - 1].GetPageSetup().OwnerBase))
                {
                    applyBorders = true;
                }
                break;
            // This is the complement of the first-page test. It is true only when a previous page
            // exists and shares this page's owner. Enum values not listed leave borders off.
            case PageBordersApplyType.AllExceptFirstPage:
                if (pageIndex > 0
                    && this.pages[pageIndex].GetPageSetup().OwnerBase == this.pages[pageIndex - 1].GetPageSetup().OwnerBase)
                {
                    applyBorders = true;
                }
                break;
        }

        if (!applyBorders)
        {
            return;
        }
        // A page with no bodies has nothing to lay borders against, so it is skipped.
        if (this.pages[pageIndex].GetBodies().Count == 0)
        {
            return;
        }

        renderer.Layout(GetCurrentSection() as WelriTec.Section,
                        this.pages[pageIndex].GetBodies()[0].GetBody());
    }

    /// <summary>
    /// Produces page blocks rather than images. Each page renders into a PageFrame instead of a
    /// Graphics, with the same range clamping, body layout and post-render steps as
    /// RenderPageImages.
    /// </summary>
    internal PageBlock[] BuildPageBlocks(int startIndex, int pageCount)
    {
        if (startIndex < 0)
        {
            return null;
        }
        if (this.pages.Count < startIndex)
        {
            return null;
        }
        if (this.pages.Count < startIndex + pageCount)
        {
            pageCount = this.pages.Count - startIndex;
        }

        int endIndex = pageCount == -1 ? this.pages.Count : startIndex + pageCount;
        var blocks = new PageBlock[endIndex];
        for (int pageIndex = startIndex; pageIndex < endIndex; pageIndex++)
        {
            ElementItem page = this.pages[pageIndex];
            SetCurrentPageNumber(pageIndex + 1);

            using (PageFrame frame = new PageFrame(page, true))
            {
                using (TextMeasurer2 renderer = new TextMeasurer2(frame, this.pages[pageIndex].GetPageSetup().PageSize))
                {
                    renderer.Layout(GetLeadingBody());
                    renderer.Layout(GetMainBody());
                    renderer.Layout(GetTrailingBody());
                    renderer.SetPageNumber(pageIndex + 1);
                    renderer.SetLayoutOptions(GetLayoutOptions());
                    this.pages[pageIndex].Render(renderer);

                    if (this.IsCancelled)
                    {
                        renderer.Cancel();
                    }

                    this.imageStore.GetRecords().Add(
                        new ImageRecord2(renderer.GetLineStruct(), renderer.GetShapeStruct()));
                    CollectRowHeights(renderer.GetShapeStruct());
                    ApplyPictureClips(renderer.GetPictureClips());
                    KeepPicturesOnPage(renderer.GetFloatingPictures());
                }

                // The block is read from the frame host's content before the frame is disposed.
                // The code assumes that content is a ChildBlockProvider whose first child is a
                // PageBlock, and the cast throws if it is not.
                blocks[pageIndex] = (PageBlock)(((ComponentHost)frame.GetHost()).GetContent() as ChildBlockProvider).GetChildBlocks()[0];
            }
        }

        return blocks;
    }

    /// <summary>
    /// Removes text boxes marked as in a shape from every paragraph in the document's DocObject
    /// list. It clears each paragraph's HasRelayout flag along the way. Objects in the list that
    /// are not paragraphs are skipped.
    /// </summary>
    internal void ExtractEmbeddedTextboxes()
    {
        WelriTec.DocumentObject item;
        IList<WelriTec.DocumentObject> list = null;
        int i = 0;
        WelriTec.DocumentObject textboxObj;
        if (this.document is WelriTec.Document && (this.document as WelriTec.Document).DocObject.Count > 0)
        {
            foreach (WelriTec.DocumentObject item2 in (this.document as WelriTec.Document).DocObject)
            {
                item = item2;
                if (!(item is WelriTec.Documents.Paragraph))
                {
                    continue;
                }
                if ((item as WelriTec.Documents.Paragraph).HasRelayout)
                {
                    (item as WelriTec.Documents.Paragraph).HasRelayout = false;
                }
                // Matches are collected first and removed in a second loop. Removing them during
                // the indexed scan would shift later items and skip some of them.
                list = new List<WelriTec.DocumentObject>();
                int count = (item as WelriTec.Documents.Paragraph).Items.Count;
                for (i = 0; i < count; i++)
                {
                    textboxObj = (item as WelriTec.Documents.Paragraph).Items[i];
                    if (textboxObj is WelriTec.Fields.TextBox && (textboxObj as WelriTec.Fields.TextBox).Format.IsInShape)
                    {
                        (textboxObj as WelriTec.Fields.TextBox).ShapeInfo.CompleteExtractionOfEmbeddedTextbox = false;
                        list.Add(textboxObj);
                    }
                }
                foreach (WelriTec.DocumentObject item3 in list)
                {
                    (item as WelriTec.Documents.Paragraph).Items.Remove(item3);
                }
            }
        }
    }

    /// <summary>
    /// Footnote options and headers and footers are prepared before firstPass is cleared and the
    /// main layout runs. LayoutPageBorders is hooked in only for the duration of this Layout call.
    /// </summary>
    private void RunLayoutPass()
    {
        ApplyFootnoteOptions(false, 0);
        LayoutHeadersAndFooters();
        this.firstPass = false;
        LayoutContext layoutContext = new LayoutContext();
        layoutContext.AddCallback(new LayoutContext.BatchCallback(LayoutPageBorders));
        layoutContext.Layout(this.document, this, this.engine);
        layoutContext.RemoveCallback(new LayoutContext.BatchCallback(LayoutPageBorders));
    }

    /// <summary>
    /// Rebuilds the whole layout from scratch. Document collections, floatings, pages, section
    /// style maps and the page base number are all reset before PrepareLayout and CreatePageLayouts
    /// run.
    /// </summary>
    private bool LayoutDocument()
    {
        (this.document as WelriTec.Document).DocObject.Clear();
        (this.document as WelriTec.Document).IfFieldResult.Clear();
        (this.document as WelriTec.Document).ResetFloatings();
        // isFirstPage starts false, and the return value is its negation. The method therefore
        // reports true unless the later steps set isFirstPage.
        this.isFirstPage = false;
        this.pages.Clear();
        this.sectionStyleMaps.Clear();
        this.pageBaseNumber = 0;
        LayoutContext.Reset();
        (this.document as WelriTec.Document).PrepareLayout();
        this.CreatePageLayouts();
        // The engine either measures against a PageFrame or against GDI+ drawing on a page image
        // in points. In both cases it shares currentPage and the pages list with the layouter
        // before the pass runs.
        if (UsesPageFrame())
        {
            PageFrame frame = new PageFrame(this.currentPage.GetPageSetup().PageSize, true);
            TextMeasurer2 frameMeasurer = new TextMeasurer2(frame, this.currentPage.GetPageSetup().PageSize);
            frameMeasurer.SetLayoutOptions(this.GetLayoutOptions());
            this.engine = frameMeasurer;
            this.engine.currentPage = this.currentPage;
            this.engine.pages = this.pages;
            this.RunLayoutPass();
        }
        else
        {
            // The page image here serves only as a measuring surface for the layout pass, so no
            // stream is passed.
            Image image = CreatePageImage(this.currentPage.GetPageSetup(), this.imageKind, (System.IO.MemoryStream)null, this.dpi);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)this.currentPage.GetPageSetup().PageSize.Width, (int)this.currentPage.GetPageSetup().PageSize.Height));
                TextMeasurer2 measurer = new TextMeasurer2(graphics, GraphicsUnit.Point, this.currentPage.GetPageSetup().PageSize);
                measurer.SetLayoutOptions(this.GetLayoutOptions());
                this.engine = measurer;
                this.engine.currentPage = this.currentPage;
                this.engine.pages = this.pages;
                this.RunLayoutPass();
                graphics.Dispose();
            }
        }
        // This loop runs at most once because of the break. It fires only when the current section
        // is the document's last child object.
        while (this.currentSection == this.currentSection.Document.ChildObjects.LastItem)
        {
            // The value passed is the total page count minus the section's SectionCountPages. With
            // 12 pages and SectionCountPages of 4, it passes 8.
            ApplySectionCountPages(this.pages.Count - (this.currentSection as WelriTec.Section).SectionCountPages);
            break;
        }
        // Footnotes, vertical alignment and section layout are finalized in this order, after all
        // pages exist.
        AdjustFootnotes();
        AlignVerticalContent();
        LayoutSections();
        return !this.isFirstPage;
    }
}
