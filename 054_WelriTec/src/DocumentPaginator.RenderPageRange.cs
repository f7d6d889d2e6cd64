using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentPaginator : IDisposable
{
    private Image CreatePageBitmap(int width, int height)
    {
        const int key = 14;
        MemoryStream stream = new MemoryStream();
        Image image = null;
        using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                IntPtr hdc = graphics.GetHdc();
                RectangleF bounds = new RectangleF(0f, 0f, (float)width, (float)height);
                image = new Metafile(stream, hdc, bounds, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
            }
        }

        Graphics canvas = Graphics.FromImage(image);
        try
        {
            canvas.Clear(Color.WhiteSmoke);
            canvas.DrawString(BookmarkStart.b("", key), new Font(BookmarkStart.b("", key), 16f, FontStyle.Bold), Brushes.Red, new PointF(10f, 10f));
            canvas.DrawString(BookmarkStart.b("", key), new Font(BookmarkStart.b("", key), 10f), Brushes.Red, new PointF(10f, 35f));
            canvas.DrawString(BookmarkStart.b("", key), new Font(BookmarkStart.b("", key), 10f), Brushes.Red, new PointF(10f, 48f));
            canvas.Dispose();
        }
        finally
        {
            if (null != canvas)
                canvas.Dispose();
        }

        return image;
    }

    internal Image[] RenderPageRange(int startIndex, int pageCount, ImageType imageType, MemoryStream stream, bool imageMode, bool reserved, GraphicsUnit unit)
    {
        if (Pages.Count < startIndex)
            return null;
        if (startIndex < 0)
            return null;
        if (Pages.Count < startIndex + pageCount)
            pageCount = Pages.Count - startIndex;

        int count = pageCount == -1 ? Pages.Count : startIndex + pageCount;
        Image[] images = new Image[count];
        for (int i = startIndex; i < count; i++)
        {
            Pages[i].ApplyLineNumbering();
            Image image = CreatePageImage(Pages[i].GetPageSetup(), imageType, stream, ImageDpi, unit);
            SetDepth(i + 1);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.PageUnit = unit;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                SizeF pageSize = Pages[i].GetPageSetup().PageSize;
                graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)pageSize.Width, (int)pageSize.Height));
                using (FontResolver resolver = new FontResolver(graphics, unit, Pages[i].GetPageSetup().PageSize))
                {
                    if (imageMode)
                        resolver.SetImageMode(true);
                    resolver.SetBookmarkScopes(GetBookmarkScopes());
                    resolver.SetBookmarkLevels(GetBookmarkLevels());
                    resolver.SetCurrentBookmarkLevel(GetCurrentBookmarkLevel());
                    resolver.SetPageNumber(i + 1);
                    resolver.SetPdfParameters(GetPdfParameters());
                    resolver.SetStyleTable(GetStyleTable());
                    resolver.SetHasHeader(GetHasHeader());
                    resolver.SetIsFirstLine(GetIsFirstLine());
                    Pages[i].DrawPage(resolver);
                    if (IsPaused)
                        resolver.Pause();
                    Context.Pages.Add(new PageLayout(image, resolver.GetPageItems(), resolver.GetBookmarkScopes()));
                    SetBookmarkScopes(resolver.GetBookmarkScopes());
                    SetBookmarkLevels(resolver.GetBookmarkLevels());
                    SetCurrentBookmarkLevel(resolver.GetCurrentBookmarkLevel());
                }
            }

            images[i] = image;
        }

        return images;
    }

    internal Stream RenderPagesToStream(int startIndex, int pageCount, ImageType imageType, MemoryStream stream)
    {
        if (Pages.Count < startIndex)
            return null;
        if (startIndex < 0)
            return null;
        if (Pages.Count < startIndex + pageCount)
            pageCount = Pages.Count - startIndex;

        int count = pageCount == -1 ? Pages.Count : startIndex + pageCount;
        Image[] images = new Image[count];
        for (int i = startIndex; i < count; i++)
        {
            stream = new MemoryStream();
            Image image = CreatePageImage(Pages[i].GetPageSetup(), imageType, stream, ImageDpi);
            SetDepth(i + 1);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                SizeF pageSize = Pages[i].GetPageSetup().PageSize;
                graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)pageSize.Width, (int)pageSize.Height));
                using (FontResolver resolver = new FontResolver(graphics, GraphicsUnit.Point, Pages[i].GetPageSetup().PageSize))
                {
                    Pages[i].DrawPage(resolver);
                    if (IsPaused)
                        resolver.Pause();
                    Context.Pages.Add(new PageLayout(image, resolver.GetPageItems(), resolver.GetBookmarkEntries()));
                }
            }

            images[i] = image;
        }

        return stream;
    }

    private void ApplyPageBorders(int pageIndex, FontResolver resolver)
    {
        bool apply = false;
        PageBordersApplyType applyType = Pages[pageIndex].GetPageSetup().PageBordersApplyType;
        switch (applyType)
        {
            case PageBordersApplyType.AllPages:
                apply = true;
                break;
            case PageBordersApplyType.FirstPage:
                if (pageIndex == 0)
                    apply = true;
                else if (pageIndex > 0 && (object)Pages[pageIndex].GetPageSetup().OwnerBase != (object)Pages[pageIndex - 1].GetPageSetup().OwnerBase)
                    apply = true;
                break;
            case PageBordersApplyType.AllExceptFirstPage:
                if (pageIndex > 0 && (object)Pages[pageIndex].GetPageSetup().OwnerBase == (object)Pages[pageIndex - 1].GetPageSetup().OwnerBase)
                    apply = true;
                break;
        }

        if (!apply)
            return;

        if (Pages[pageIndex].GetLayoutItems().Count == 0)
            return;

        resolver.DrawSectionBorders(GetSection() as Section, Pages[pageIndex].GetLayoutItems().GetItem(0).GetBounds());
    }

#if WELRITEC_PAGINATOR_PS_FRAGMENTS // the PDF converters' page-fragment piece (twin DocumentLayouter.2 CollectPageSlices, called by the Doc-to-PDF converters, which are out); named by nothing built; its GraphicsCanvas/GraphicsContext/PageFragment are LanvoDex's internal PS view layer
    internal PageFragment[] RenderFragments(int startIndex, int pageCount)
    {
        if (Pages.Count < startIndex)
            return null;
        if (startIndex < 0)
            return null;
        if (Pages.Count < startIndex + pageCount)
            pageCount = Pages.Count - startIndex;

        int count = pageCount == -1 ? Pages.Count : startIndex + pageCount;
        PageFragment[] fragments = new PageFragment[count];
        for (int i = startIndex; i < count; i++)
        {
            PageLayoutCalculator page = Pages[i];
            page.ApplyLineNumbering();
            SetDepth(i + 1);
            using (GraphicsCanvas canvas = new GraphicsCanvas(page, true))
            {
                using (FontResolver resolver = new FontResolver(canvas, Pages[i].GetPageSetup().PageSize))
                {
                    resolver.SetBookmarkScopes(GetBookmarkScopes());
                    resolver.SetBookmarkLevels(GetBookmarkLevels());
                    resolver.SetCurrentBookmarkLevel(GetCurrentBookmarkLevel());
                    resolver.SetPageNumber(i + 1);
                    resolver.SetPdfParameters(GetPdfParameters());
                    resolver.SetStyleTable(GetStyleTable());
                    Pages[i].DrawPage(resolver);
                    if (IsPaused)
                        resolver.Pause();
                    Context.Pages.Add(new PageLayout(resolver.GetPageItems(), resolver.GetBookmarkScopes()));
                    SetBookmarkScopes(resolver.GetBookmarkScopes());
                    SetBookmarkLevels(resolver.GetBookmarkLevels());
                    SetCurrentBookmarkLevel(resolver.GetCurrentBookmarkLevel());
                }

                fragments[i] = (PageFragment)(((GraphicsContext)canvas.GetContext()).GetRoot() as ObjectCollection).GetItems()[0];
            }
        }

        return fragments;
    }
#endif

    private bool TryRender()
    {
        fieldUpdatePending = false;
        Pages.Clear();
        bookmarkScopes.Clear();
        PageIndex = 0;
        (document as Document).LayoutVariables.Reset();
        SectionLayouter.ResetLayoutState();
#if WELRITEC_UNSETTLED_PREPARELAYOUT // Document.PrepareLayout is held nowhere (twins DocumentLayouter.2:212, PageLayouter.3:197 PrepareLayout, DocumentLayouter.3.2:55 azo; no body in any rendering)
        (document as Document).PrepareLayout();
#endif
        StartNewPage();

        if (GetUsePsConversion())
        {
#if WELRITEC_UNSETTLED_GRAPHICSCANVAS // the PostScript canvas GraphicsCanvas is LanvoDex-internal (024) and FontResolver has no canvas constructor; twins DocumentLayouter.2 (Canvas), PageLayouter.3 (PageCanvas) name it as nothing built
            GraphicsCanvas canvas = new GraphicsCanvas(CurrentPage.GetPageSetup().PageSize, true);
            FontResolver resolver = new FontResolver(canvas, CurrentPage.GetPageSetup().PageSize);
            resolver.SetPdfParameters(GetPdfParameters());
            PendingPage = resolver;
            PendingPage.CurrentPage = CurrentPage;
            PendingPage.Pages = Pages;
            FinishRendering();
#else
            throw new NotSupportedException("PostScript conversion (UsePSCoversion) is not supported.");
#endif
        }
        else
        {
            Image image = CreatePageImage(CurrentPage.GetPageSetup(), imageType, null, ImageDpi);
            Graphics graphics = Graphics.FromImage(image);
            try
            {
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                SizeF pageSize = CurrentPage.GetPageSetup().PageSize;
                graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)pageSize.Width, (int)pageSize.Height));
                FontResolver resolver = new FontResolver(graphics, GraphicsUnit.Point, CurrentPage.GetPageSetup().PageSize);
                resolver.SetPdfParameters(GetPdfParameters());
                resolver.SetStyleTable(GetStyleTable());
                PendingPage = resolver;
                PendingPage.CurrentPage = CurrentPage;
                PendingPage.Pages = Pages;
                PendingPage.SetHasHeader(GetHasHeader());
                PendingPage.SetIsLastLine(GetIsLastLine());
                PendingPage.SetIsFirstLine(GetIsFirstLine());
                FinishRendering();
                graphics.Dispose();
            }
            finally
            {
                if (null != graphics)
                    graphics.Dispose();
            }
        }

        if ((object)currentSection == (object)currentSection.Document.ChildObjects.LastItem)
            ApplyItems(Pages.Count - (currentSection as IHasIdentity).Identity().GetCount());

        PositionFootnotes();
        ApplyVerticalAlignment();
        LayoutLastSectionColumns();
        return !fieldUpdatePending;
    }

    private void FinishRendering()
    {
        ApplyNoteOptions(false, 0);
        BuildHeaderFooters();
        PageNumberRestarted = false;
        SectionLayouter context = new SectionLayouter();
        context.AddLayoutHandler(new SectionLayouter.LayoutEventHandler(UpdateField));
        context.LayoutContent(document, this, PendingPage);
        context.RemoveLayoutHandler(new SectionLayouter.LayoutEventHandler(UpdateField));
    }

    internal void DetachShapeTextboxes()
    {
        if (document == null)
            return;
        if (!(document is Document))
            return;
        if ((document as Document).DocObject.Count <= 0)
            return;

        foreach (DocumentObject obj in (document as Document).DocObject)
        {
            if (!(obj is Paragraph))
                continue;

            Paragraph paragraph = obj as Paragraph;
            if (paragraph.HasRelayout)
                paragraph.HasRelayout = false;

            List<DocumentObject> textBoxes = new List<DocumentObject>();
            int count = paragraph.Items.Count;
            for (int i = 0; i < count; i++)
            {
                DocumentObject item = paragraph.Items[i];
                if (item is TextBox && (item as TextBox).Format.IsInShape)
                {
                    (item as TextBox).ShapeInfo.CompleteExtractionOfEmbeddedTextbox = false;
                    textBoxes.Add(item);
                }
            }

            foreach (DocumentObject textBox in textBoxes)
                paragraph.Items.Remove(textBox);
        }
    }
}
